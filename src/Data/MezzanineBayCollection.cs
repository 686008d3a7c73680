/*
 * A MezzanineBay list with a read-only switch: while the flag is set, adding, removing or
 * replacing an item throws NotSupportedException before the base hook runs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using WW.Collections.Generic;

namespace ALTENOR.Data
{
  [Serializable]
  public class MezzanineBayCollection : ActiveList<MezzanineBay>
  {
    private bool isReadOnly;

    /// <summary>
    /// Sets this list's flag first, then passes both arguments to each bay, but only when
    /// applyToChildren is true. Returns the previous flag, so SetIsReadOnly(true, false) on a new
    /// list returns false.
    /// </summary>
    public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
    {
      bool oldIsReadOnly = this.isReadOnly;
      this.isReadOnly = isReadOnly;
      if (applyToChildren)
      {
        using (IEnumerator<MezzanineBay> enumerator = GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            MezzanineBay item = enumerator.Current;
            item.SetIsReadOnly(isReadOnly, applyToChildren);
          }
        }
      }
      return oldIsReadOnly;
    }

    protected override void OnAdding(int index, MezzanineBay item)
    {
      AssertWritable();
      base.OnAdding(index, item);
    }

    protected override void OnRemoving(int index, MezzanineBay item)
    {
      AssertWritable();
      base.OnRemoving(index, item);
    }

    protected override void OnSetting(int index, MezzanineBay oldItem, MezzanineBay newItem)
    {
      AssertWritable();
      base.OnSetting(index, oldItem, newItem);
    }

    /// <summary>
    /// Only the three change hooks call this, so reading items is never blocked.
    /// </summary>
    protected void AssertWritable()
    {
      if (isReadOnly)
        throw new NotSupportedException("The object is readonly");
    }
  }
}
