// Part of the stand-in for WoutWare CadLib, written from the callers in src/.
namespace WW.Collections.Generic
{
    /// <summary>An item was added at, or removed from, index.</summary>
    public delegate void ItemEventHandler<T>(object sender, int index, T item);

    /// <summary>The item at index was replaced: oldItem by newItem.</summary>
    public delegate void ItemSetEventHandler<T>(object sender, int index, T oldItem, T newItem);
}
