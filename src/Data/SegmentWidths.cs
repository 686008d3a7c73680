/*
 * Holds an editable list of sub-segment widths and raises one Modified event whenever an item is
 * added, removed or replaced, or any item reports its own Modified. List events move the item
 * subscriptions, so each item in the list stays hooked. Subscriptions are set up in the
 * constructor and rebuilt after binary deserialization, since the event fields are not serialized.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using WW.Collections.Generic;

namespace ALTENOR.Data
{
   [Serializable]
   [TypeConverter(typeof(ExpandableObjectConverter))]
   public class SegmentWidths:
      IDeserializationCallback,
      ICloneable
   {
      [field: NonSerialized]
      public event EventHandler Modified;

      public SegmentWidths()
      {
         SubscribeToEvents();
      }

      /// <summary>
      /// Starts with a single sub-segment spanning the two widths.
      /// </summary>
      public SegmentWidths( double startWidth, double endWidth )
         : this()
      {
         subSegments.Add( new SubSegmentWidths( startWidth, endWidth, null ) );
      }

      /// <summary>
      /// Gets the sub-segments of widths which can be added/removed.
      /// </summary>
      public ActiveList<SubSegmentWidths> SubSegments
      {
         get { return subSegments; }
      }

      protected void OnModified()
      {
         if ( Modified != null )
            Modified( this, null );
      }

      private void subSegments_Added( object sender, int index, SubSegmentWidths item )
      {
         item.Modified += OnSubSegmentModified;
         OnModified();
      }

      private void subSegments_Removed( object sender, int index, SubSegmentWidths item )
      {
         item.Modified -= OnSubSegmentModified;
         OnModified();
      }

      /// <summary>
      /// A replaced item loses the handler and the new one gains it before Modified is raised.
      /// </summary>
      private void subSegments_Set( object sender, int index, SubSegmentWidths oldItem, SubSegmentWidths newItem )
      {
         oldItem.Modified -= OnSubSegmentModified;
         newItem.Modified += OnSubSegmentModified;
         OnModified();
      }

      private void OnSubSegmentModified( object sender, EventArgs e )
      {
         OnModified();
      }

      private void SubscribeToEvents()
      {
         // The loop covers items already in the list after deserialization; in the constructor the
         // list is still empty, since the field initializer has just created it.
         foreach ( SubSegmentWidths subSegment in subSegments )
            subSegment.Modified += OnSubSegmentModified;
         subSegments.Added += subSegments_Added;
         subSegments.Removed += subSegments_Removed;
         subSegments.Set += subSegments_Set;
      }

      #region IDeserializationCallback Members

      public void OnDeserialization( object sender )
      {
         SubscribeToEvents();
      }

      #endregion

      #region ICloneable Members

      public object Clone()
      {
         // The clone starts empty; each copied item goes through Add, so Added hooks the item and
         // raises Modified on the clone.
         SegmentWidths clone = new SegmentWidths();
         clone.CopyFrom( this );
         return clone;
      }

      private void CopyFrom( SegmentWidths from )
      {
         subSegments.Clear();
         foreach ( SubSegmentWidths subSegment in from.subSegments )
            subSegments.Add( (SubSegmentWidths)subSegment.Clone() );
      }

      #endregion

      private ActiveList<SubSegmentWidths> subSegments = new ActiveList<SubSegmentWidths>();
   }
}
