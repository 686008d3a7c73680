/*
 * A PartitionWall list with a lock flag: once set, adding, removing or replacing a wall throws
 * NotSupportedException before the base list hook is called.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using WW.Collections.Generic;

namespace ALTENOR.Data
{
  [Serializable]
  public class PartitionWallCollection : ActiveList<PartitionWall>
  {
    private bool isReadOnly;

    /// <summary>
    /// Changes this list's flag first, then, only if applyToChildren is true, forwards both
    /// arguments to every wall. The result is the previous flag; on a new list SetIsReadOnly(true,
    /// true) returns false.
    /// </summary>
    public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
    {
      bool oldIsReadOnly = this.isReadOnly;
      this.isReadOnly = isReadOnly;
      if (applyToChildren)
      {
        using (IEnumerator<PartitionWall> enumerator = GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            PartitionWall item = enumerator.Current;
            item.SetIsReadOnly(isReadOnly, applyToChildren);
          }
        }
      }
      return oldIsReadOnly;
    }

    protected override void OnAdding(int index, PartitionWall item)
    {
      AssertWritable();
      base.OnAdding(index, item);
    }

    protected override void OnRemoving(int index, PartitionWall item)
    {
      AssertWritable();
      base.OnRemoving(index, item);
    }

    protected override void OnSetting(int index, PartitionWall oldItem, PartitionWall newItem)
    {
      AssertWritable();
      base.OnSetting(index, oldItem, newItem);
    }

    /// <summary>
    /// Guards only the three change hooks; reading walls is never blocked.
    /// </summary>
    protected void AssertWritable()
    {
      if (isReadOnly)
        throw new NotSupportedException("The object is readonly");
    }
  }
}
