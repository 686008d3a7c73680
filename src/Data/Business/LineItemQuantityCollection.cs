/*
 * Keys each line item quantity by its line item, whose Equals and GetHashCode use only Id, and
 * adds an Id, a read-only flag that can be pushed down to every entry, value comparison and
 * cloning. Clone and CreateNewRevision both rebuild the entries through CopyFrom with a
 * GraphCloneContext, and the revision then clears the read-only flag on the collection and each
 * entry.
 */
using System;
using WW.Collections.Generic;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class LineItemQuantityCollection : ActiveKeyedCollection< LineItem, LineItemQuantity >, ICloneable, IGraphCloneable, IRevisionable, IIdentifiable
	{
		private Guid id;
		private bool isReadOnly;

		public Guid Id
		{
			get
			{
				return id;
			}
			set
			{
				AssertWritable();
				id = value;
			}
		}

		/// <summary>
		/// Equal when both hold the same number of entries and every entry of a finds an entry in b
		/// under the same line item key with an equal count; the first missing or differing entry
		/// stops the loop.
		/// </summary>
		public static bool AreValuesEqual( LineItemQuantityCollection a, LineItemQuantityCollection b )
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
				equal = true;
				if( a.Count == b.Count )
				{
					LineItemQuantity b_item;
					foreach( LineItemQuantity a_item in a )
					{
						if( b.TryGetValue( a_item.LineItem, out b_item ) )
						{
							if( !LineItemQuantity.AreValuesEqual( a_item, b_item ) )
							{
								equal = false;
								break;
							}
						}
						else
						{
							equal = false;
							break;
						}
					}
				}
				else
				{
					equal = false;
				}
			}
			return equal;
		}

		#region ICloneable Members
		public object Clone()
		{
			LineItemQuantityCollection clone = new LineItemQuantityCollection();
			clone.CopyFrom( this );
			return clone;
		}
		private void CopyFrom( LineItemQuantityCollection from )
		{
			CopyFrom( new GraphCloneContext(), from );
		}
		#endregion ICloneable Members

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone( GraphCloneContext context )
		{
			LineItemQuantityCollection clone = (LineItemQuantityCollection)context.GetClone( this );
			if( clone == null )
			{
				clone = new LineItemQuantityCollection();
				context.RegisterClone( this, clone );
				clone.CopyFrom( context, this );
			}
			return clone;
		}

		/// <summary>
		/// Copies the entries only; the clone's Id and read-only flag keep their defaults. Each
		/// cloned entry is filed under its cloned line item through GetKeyForItem.
		/// </summary>
		private void CopyFrom( GraphCloneContext context, LineItemQuantityCollection from )
		{
			Clear();
			foreach( LineItemQuantity lineItemQuantity in from )
			{
				Add( (LineItemQuantity)context.GraphClone( lineItemQuantity ) );
			}

		}
		#endregion

		#region IRevisionable Members

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// Forwards the flag to each entry when applyToChildren is set; the entries themselves
		/// ignore that argument.
		/// </summary>
		public bool SetIsReadOnly( bool isReadOnly, bool applyToChildren )
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			if( applyToChildren )
			{
				foreach( LineItemQuantity lineItemQuantity in this )
				{
					lineItemQuantity.SetIsReadOnly( isReadOnly, applyToChildren );
				}
			}
			return wasReadOnly;
		}
		#endregion IRevisionable Members

		public IRevisionable CreateNewRevision()
		{
			LineItemQuantityCollection clone = new LineItemQuantityCollection();
			clone.CopyFrom( this );
			clone.SetIsReadOnly( false, true );
			return clone;
		}

		/// <summary>
		/// Keys each entry by its line item, so a null LineItem gives a null key.
		/// </summary>
		protected override LineItem GetKeyForItem( LineItemQuantity item )
		{
			return item.LineItem;
		}

		protected void AssertWritable()
		{
			if( isReadOnly )
			{
				throw new NotSupportedException( "The object is readonly" );
			}
		}
	}
}
