/*
 * A Mezzanine list that can be locked: with the flag on, every add, remove or replace throws
 * NotSupportedException before reaching the base list hook.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using WW.Collections.Generic;

namespace ALTENOR.Data
{
  [Serializable]
  public class MezzanineCollection : ActiveList<Mezzanine>
  {
    private bool isReadOnly;

    /// <summary>
    /// Updates this list's own flag before touching any item. The cascade with the same two
    /// arguments runs only if applyToChildren is true. The old flag is returned so a caller can put
    /// it back afterwards.
    /// </summary>
    public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
    {
      bool oldIsReadOnly = this.isReadOnly;
      this.isReadOnly = isReadOnly;
      if (applyToChildren)
      {
        using (IEnumerator<Mezzanine> enumerator = GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            Mezzanine item = enumerator.Current;
            item.SetIsReadOnly(isReadOnly, applyToChildren);
          }
        }
      }
      return oldIsReadOnly;
    }

    protected override void OnAdding(int index, Mezzanine item)
    {
      AssertWritable();
      base.OnAdding(index, item);
    }

    protected override void OnRemoving(int index, Mezzanine item)
    {
      AssertWritable();
      base.OnRemoving(index, item);
    }

    protected override void OnSetting(int index, Mezzanine oldItem, Mezzanine newItem)
    {
      AssertWritable();
      base.OnSetting(index, oldItem, newItem);
    }

    /// <summary>
    /// Shared guard for add, remove and replace; enumeration and indexing reads stay open.
    /// </summary>
    protected void AssertWritable()
    {
      if (isReadOnly)
        throw new NotSupportedException("The object is readonly");
    }
  }
}
