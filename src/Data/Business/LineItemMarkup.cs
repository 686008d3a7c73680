/*
 * Holds a tree of per-dealer markup nodes, each with personnel and general incoming and outgoing
 * fractions, along with LineItemMarkupCollection, the list type for a node's children. The Parent
 * setter and the child list's Added, Removed and Set handlers keep each child's parent link and
 * its parent's child list in step; the handlers write the parent field directly, so no setter is
 * re-entered. Lookups search depth-first from a node by id, dealer, dealer code or a Guid matched
 * to the dealer's Id, and the factor methods multiply fractions along the path toward the root.
 * Cloning, revisions and read-only state go through CopyFrom and a GraphCloneContext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using WW.Collections.Generic;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class LineItemMarkup : ICloneable, IGraphCloneable, IIdentifiable, IRevisionable
	{
		private Guid id;
		private LineItemMarkup parent;
		private Company dealer;
		/// <summary>
		/// Created once per node and never replaced, since the constructor subscribes to its
		/// events; CopyFrom clears and refills it instead of assigning a new list.
		/// </summary>
		private LineItemMarkupCollection children = new LineItemMarkupCollection();
		private double personnelIncomingMarkupFraction;
		private double personnelOutgoingMarkupFraction;
		private double incomingMarkupFraction;
		private double outgoingMarkupFraction;
		private bool isReadOnly;
		/// <summary>
		/// Set while this node edits parent links; the Parent setter and the three child-list
		/// handlers skip their work while it is set on the same node.
		/// </summary>
		private bool updating = false;

		public LineItemMarkup()
		{
			children.Added += new ItemEventHandler< LineItemMarkup >( children_Added );
			children.Removed += new ItemEventHandler< LineItemMarkup >( children_Removed );
			children.Set += new ItemSetEventHandler< LineItemMarkup >( children_Set );
		}

		#region Properties

		public Guid Id
		{
			get { return id; }
			set
			{
				AssertWritable();
				id = value;
			}
		}

		/// <summary>
		/// Moves the node: removes it from the old parent's children, assigns the field, then adds
		/// it to the new parent's children, whose Added handler writes the same parent again.
		/// Example: changing Parent from A to B leaves A.Children without this node and B.Children
		/// containing it.
		/// </summary>
		public LineItemMarkup Parent
		{
			get { return parent; }
			set
			{
				AssertWritable();
				if( !updating )
				{
					updating = true;
					if( parent != null )
					{
						parent.Children.Remove( this );
					}
					parent = value;
					if( parent != null )
					{
						parent.Children.Add( this );
					}
					updating = false;
				}
			}
		}

		public Company Dealer
		{
			get { return dealer; }
			set
			{
				AssertWritable();
				dealer = value;
			}
		}

		public double PersonnelIncomingMarkupFraction
		{
			get { return personnelIncomingMarkupFraction; }
			set
			{
				AssertWritable();
				personnelIncomingMarkupFraction = value;
			}
		}

		public double PersonnelOutgoingMarkupFraction
		{
			get { return personnelOutgoingMarkupFraction; }
			set
			{
				AssertWritable();
				personnelOutgoingMarkupFraction = value;
			}
		}

		public double IncomingMarkupFraction
		{
			get { return incomingMarkupFraction; }
			set
			{
				AssertWritable();
				incomingMarkupFraction = value;
			}
		}

		public double OutgoingMarkupFraction
		{
			get { return outgoingMarkupFraction; }
			set
			{
				AssertWritable();
				outgoingMarkupFraction = value;
			}
		}

		public LineItemMarkupCollection Children
		{
			get { return children; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Pre-order depth-first search: checks this node, then each child subtree in list order,
		/// and returns the first match or null.
		/// </summary>
		public LineItemMarkup FindMarkup( Guid id )
		{
			LineItemMarkup markup = null;
			if( this.id == id )
			{
				markup = this;
			}
			else
			{

				foreach( LineItemMarkup m in Children )
				{
					markup = m.FindMarkup( id );
					if( markup != null )
					{
						break;
					}
				}
			}
			return markup;
		}

		/// <summary>
		/// Matches on Dealer.Id, so company and the Dealer of every node visited must be non-null;
		/// if several nodes share a dealer, the first in pre-order wins.
		/// </summary>
		public LineItemMarkup FindMarkup( Company company )
		{
			LineItemMarkup markup = null;
			if( Dealer.Id == company.Id )
			{
				markup = this;
			}
			else
			{
				foreach( LineItemMarkup m in Children )
				{
					markup = m.FindMarkup( company );
					if( markup != null )
					{
						break;
					}
				}
			}
			return markup;
		}

		/// <summary>
		/// Compares the given Guid with each node's Dealer.Id, in the same search order as the
		/// other lookups.
		/// </summary>
		public LineItemMarkup FindMarkupByCompanyLogicalId( Guid companyLogicalId )
		{
			LineItemMarkup markup = null;
			if( Dealer.Id == companyLogicalId )
			{
				markup = this;
			}
			else
			{
				foreach( LineItemMarkup m in Children )
				{
					markup = m.FindMarkupByCompanyLogicalId( companyLogicalId );
					if( markup != null )
					{
						break;
					}
				}
			}
			return markup;
		}

		/// <summary>
		/// Matches on Dealer.Code with ordinal string equality; a null code matches only a dealer
		/// whose Code is null.
		/// </summary>
		public LineItemMarkup FindMarkup( string companyCode )
		{
			LineItemMarkup markup = null;
			if( Dealer.Code == companyCode )
			{
				markup = this;
			}
			else
			{

				foreach( LineItemMarkup m in Children )
				{
					markup = m.FindMarkup( companyCode );
					if( markup != null )
					{
						break;
					}
				}
			}
			return markup;
		}

		/// <summary>
		/// Follows parent links up to the node whose parent is null; on a root it returns the node
		/// itself.
		/// </summary>
		public  LineItemMarkup GetRoot()
		{
			LineItemMarkup current = this;
			while( current.parent != null )
			{
				current = current.parent;
			}
			return current;
		}

		/// <summary>
		/// Uses this node's personnel fractions only, times the outgoing chain. Example: 0.05 and
		/// 0.1 with a chain factor of 1.2 give 1.05 × 1.1 × 1.2 = 1.386.
		/// </summary>
		public double GetCollapsedPersonnelMarkupFactor()
		{
			return (
				( 1.0d + personnelIncomingMarkupFraction ) *
				( 1.0d + personnelOutgoingMarkupFraction ) *
				GetCollapsedOutgoingMarkupFactor()
			);
		}

		/// <summary>
		/// Multiplies (1 + OutgoingMarkupFraction) for this node and for each ancestor that itself
		/// has a parent, so the root's fraction is never included and a root returns 1; incoming
		/// fractions play no part. Example: leaf 0.1 under middle 0.2 under root 0.3 gives 1.1 ×
		/// 1.2 = 1.32.
		/// </summary>
		public double GetCollapsedOutgoingMarkupFactor()
		{
			double factor = 1.0d;
			LineItemMarkup current = this;
			while( current != null && current.Parent != null )
			{
				factor *= ( 1.0d + current.OutgoingMarkupFraction );
				current = current.Parent;
			}
			return factor;
		}

		/// <summary>
		/// Compares this level first, then the children; the a != null check lets two nulls,
		/// already judged equal, skip the child comparison.
		/// </summary>
		public static bool AreValuesEqual( LineItemMarkup a, LineItemMarkup b )
		{
			bool equal = AreValuesEqualIgnoreChildren( a, b );
			if( equal && a != null )
			{
				equal = AreChildrenValuesEqual( a, b );
			}
			return equal;
		}

		/// <summary>
		/// Matches children regardless of order: each child of a takes the first still-unused child
		/// of b that is value-equal, so duplicates pair one to one. Both arguments must be
		/// non-null.
		/// </summary>
		public static bool AreChildrenValuesEqual( LineItemMarkup a, LineItemMarkup b )
		{
			bool equal = true;
			if( a.Children.Count == b.Children.Count )
			{
				List< LineItemMarkup > available = new List< LineItemMarkup >( b.Children );
				foreach( LineItemMarkup ac in a.Children )
				{
					bool found = false;
					for( int i = 0; i < available.Count; i++ )
					{
						LineItemMarkup bc = available[ i ];
						if( AreValuesEqual( ac, bc ) )
						{
							found = true;
							available.RemoveAt( i );
							break;
						}
					}
					if( ! found )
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
			return equal;
		}

		/// <summary>
		/// Parents are compared only by Id, so the comparison never walks back up the tree; Dealer
		/// is compared by reference identity and the fractions approximately.
		/// </summary>
		public static bool AreValuesEqualIgnoreChildren( LineItemMarkup a, LineItemMarkup b )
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
				equal =
					AreReferencesEqual( a.Parent, b.Parent ) &&
					Company.AreReferencesEqual( a.Dealer, b.Dealer ) &&
					Comparer.AreApproxEqual( a.PersonnelIncomingMarkupFraction, b.PersonnelIncomingMarkupFraction ) &&
					Comparer.AreApproxEqual( a.PersonnelOutgoingMarkupFraction, b.PersonnelOutgoingMarkupFraction ) &&
					Comparer.AreApproxEqual( a.IncomingMarkupFraction, b.IncomingMarkupFraction ) &&
					Comparer.AreApproxEqual( a.OutgoingMarkupFraction, b.OutgoingMarkupFraction );
			}
			return equal;
		}

		public static bool AreReferencesEqual( LineItemMarkup a, LineItemMarkup b )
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
				equal = a.Id == b.Id;
			}
			return equal;
		}

		#endregion

		#region ICloneable Members
		public object Clone()
		{
			LineItemMarkup clone = new LineItemMarkup();
			clone.CopyFrom( this );
			return clone;
		}

		private void CopyFrom( LineItemMarkup from )
		{
			CopyFrom( new GraphCloneContext(), from );
		}

		#endregion ICloneable Members

		#region IGraphCloneable Members

		/// <summary>
		/// Registers the clone before copying, so a node reached again while it is being copied
		/// maps to the same clone.
		/// </summary>
		public IGraphCloneable GraphClone( GraphCloneContext context )
		{
			LineItemMarkup clone = (LineItemMarkup) context.GetClone( this );
			if( clone == null )
			{
				clone = new LineItemMarkup();
				context.RegisterClone( this, clone );
				clone.CopyFrom( context, this );
			}
			return clone;
		}

		private void CopyFrom( GraphCloneContext context, LineItemMarkup from )
		{
			id = from.id;
			// Parent is taken as-is from the source, not cloned, so a cloned root keeps a null
			// parent; the Added handler then points each cloned child at this copy as it is added.
			parent = from.parent;
			dealer = (Company)context.GraphClone( from.dealer );
			personnelIncomingMarkupFraction = from.personnelIncomingMarkupFraction;
			personnelOutgoingMarkupFraction = from.personnelOutgoingMarkupFraction;
			incomingMarkupFraction = from.incomingMarkupFraction;
			outgoingMarkupFraction = from.outgoingMarkupFraction;
			children.Clear();
			foreach( LineItemMarkup child in from.Children )
			{
				children.Add( (LineItemMarkup)context.GraphClone( child ) );
			}
		}

		#endregion

		#region IRevisionable Members

		public bool IsReadOnly
		{
			get { return isReadOnly;  }
		}

		/// <summary>
		/// Recurses into every descendant when applyToChildren is set; the dealer company is not
		/// touched.
		/// </summary>
		public bool SetIsReadOnly( bool isReadOnly, bool applyToChildren )
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			if( applyToChildren )
			{
				foreach( LineItemMarkup child in children )
				{
					child.SetIsReadOnly( isReadOnly, applyToChildren );
				}
			}
			return wasReadOnly;
		}

		/// <summary>
		/// The revision keeps the source's Id.
		/// </summary>
		public IRevisionable CreateNewRevision()
		{
			LineItemMarkup clone = new LineItemMarkup();
			clone.CopyFrom( this );
			clone.SetIsReadOnly( false, true );
			return clone;
		}

		#endregion IRevisionable members

		protected void AssertWritable()
		{
			if( isReadOnly )
			{
				throw new NotSupportedException( "The object is readonly" );
			}
		}

		/// <summary>
		/// Writes the field, not the Parent setter, so adding a read-only child does not throw and
		/// the child is not taken out of a former parent's list.
		/// </summary>
		private void children_Added( object sender, int index, LineItemMarkup item )
		{
			if( !updating )
			{
				updating = true;
				item.parent = this;
				updating = false;
			}
		}

		private void children_Removed( object sender, int index, LineItemMarkup item )
		{
			if( !updating )
			{
				updating = true;
				item.parent = null;
				updating = false;
			}
		}

		/// <summary>
		/// Replacing a slot detaches the old child and attaches the new one.
		/// </summary>
		private void children_Set( object sender, int index, LineItemMarkup oldItem, LineItemMarkup newItem )
		{
			if( !updating )
			{
				updating = true;
				oldItem.parent = null;
				newItem.parent = this;
				updating = false;
			}
		}
	}

	/// <summary>
	/// Clones each element through the context; parent links are only set when the list is a node's
	/// Children, whose events that node handles.
	/// </summary>
	[Serializable]
	public class LineItemMarkupCollection : ActiveList< LineItemMarkup >, ICloneable, IGraphCloneable
	{
		#region ICloneable Members
		public object Clone()
		{
			LineItemMarkupCollection clone = new LineItemMarkupCollection();
			clone.CopyFrom( this );
			return clone;
		}
		private void CopyFrom( LineItemMarkupCollection from )
		{
			CopyFrom( new GraphCloneContext(), from );
		}
		#endregion ICloneable Members

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone( GraphCloneContext context )
		{
			LineItemMarkupCollection clone = (LineItemMarkupCollection)context.GetClone( this );
			if( clone == null )
			{
				clone = new LineItemMarkupCollection();
				context.RegisterClone( this, clone );
				clone.CopyFrom( context, this );
			}
			return clone;
		}
		/// <summary>
		/// Clears first so the reused instance keeps no earlier entries.
		/// </summary>
		private void CopyFrom( GraphCloneContext context, LineItemMarkupCollection from )
		{
			Clear();
			foreach( LineItemMarkup markup in from )
			{
				Add( (LineItemMarkup)context.GraphClone( markup ) );
			}
		}

		#endregion
	}
}
