/*
 * Pairs a line item with a non-negative count and exposes the item as the accessory for the
 * quantity interface. Setters go through AssertWritable, equality compares the item by Id and the
 * count exactly, and cloning goes through CopyFrom with a GraphCloneContext, which clones the
 * referenced line item through the same context.
 */
using System;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class LineItemQuantity : IAccessoryQuantity, ICloneable, IGraphCloneable, IRevisionable, IIdentifiable
	{
		private LineItem lineItem;
		private int quantity;
		private bool isReadOnly;

		public LineItem LineItem
		{
			get { return lineItem; }
			set
			{
				AssertWritable();
				lineItem = value;
			}
		}

		#region IAccessoryQuantity Members

		public IAccessory Accessory
		{
			get { return lineItem; }
		}

		#endregion

		public int Quantity
		{
			get { return quantity; }
			set
			{
				AssertWritable();
				// Negative values are rejected before assignment, so the stored count stays at
				// zero or above; zero is allowed.
				if( value < 0 )
				{
					throw new ArgumentException( "Quantity must be non-negative." );
				}
				quantity = value;
			}
		}

		public static bool AreValuesEqual( LineItemQuantity a, LineItemQuantity b )
		{
			bool equal;
			if( a == null && b == null )
			{
				equal = true;
			}
			else if( a == null || b == null )
			{
				equal = false;
			}
			else
			{
				// Line items match by Id only, so quantities of two items with the same Id but
				// different costs compare equal when their counts match.
				equal = LineItem.AreReferencesEqual( a.LineItem, b.LineItem ) && a.Quantity == b.Quantity;
			}
			return equal;
		}

		#region Object overrides
		public override string ToString()
		{
			return string.Format( "{{{0}}} quantity {1}", lineItem, quantity );
		}

		#endregion

		#region ICloneable Members
		public object Clone()
		{
			LineItemQuantity clone = new LineItemQuantity();
			clone.CopyFrom( this );
			return clone;
		}

		private void CopyFrom( LineItemQuantity from )
		{
			CopyFrom( new GraphCloneContext(), from );
		}
		#endregion ICloneable Members

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone( GraphCloneContext context )
		{
			LineItemQuantity clone = (LineItemQuantity)context.GetClone( this );
			if( clone == null )
			{
				clone = new LineItemQuantity();
				context.RegisterClone( this, clone );
				clone.CopyFrom( context, this );
			}
			return clone;
		}

		private void CopyFrom( GraphCloneContext context, LineItemQuantity from )
		{
			lineItem = (LineItem)context.GraphClone( from.lineItem );
			quantity = from.quantity;
			isReadOnly = from.isReadOnly;
		}

		#endregion

		#region IRevisionable Members

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// Only this object's flag changes; applyToChildren is ignored, so the line item keeps its
		/// own read-only state.
		/// </summary>
		public bool SetIsReadOnly( bool isReadOnly, bool applyToChildren )
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			return wasReadOnly;
		}

		public IRevisionable CreateNewRevision()
		{
			LineItemQuantity clone = new LineItemQuantity();
			clone.CopyFrom( this );
			clone.SetIsReadOnly( false, true );
			return clone;
		}
		#endregion IRevisionable Members

		#region IIdentifiable Members

		public Guid Id
		{
			get { throw new Exception( "The method or operation is not implemented." ); }
			set { throw new Exception( "The method or operation is not implemented." ); }
		}

		#endregion

		protected void AssertWritable()
		{
			if( isReadOnly )
			{
				throw new NotSupportedException( "The object is readonly" );
			}
		}
	}
}
