/*
 * Models a priced line item whose setters all throw once it is read-only, and computes markup
 * factors by finding a company's node in its LineItemMarkup tree. GetTotalMarkupFactor takes the
 * dealer path, which uses only outgoing fractions up the tree, when a dealer is given, and
 * otherwise the customer path, which also applies that node's personnel fractions. Equals and
 * GetHashCode rest on Id alone, while the AreValues methods compare fields. Clone,
 * CreateNewRevision and GraphClone all end in CopyFrom with a GraphCloneContext, and GraphClone
 * registers each copy so an item met twice in one graph maps to a single clone.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using WW.Collections.Generic;

namespace ALTENOR.Data.Business
{
	[ Serializable ]
	public class LineItem : IAccessory, IIdentifiable, ICloneable, IGraphCloneable, IRevisionable
	{
		/// <summary>
		/// Identity used by Equals, GetHashCode and AreReferencesEqual; two items with the same Id
		/// count as equal even when every other field differs.
		/// </summary>
		private Guid id;
		private Guid logicalId;
		/// <summary>
		/// Set to the UTC time of construction; CopyFrom overwrites it with the source's date, so
		/// clones keep the original date.
		/// </summary>
		private DateTime createDate = DateTime.UtcNow;
		private string code = string.Empty;
		private string name = string.Empty;
		private string description = string.Empty;
		private decimal cost;
		private Company supplier;
		private LineItemMarkup markup;
		/// <summary>
		/// While true, every setter throws NotSupportedException through AssertWritable; only
		/// SetIsReadOnly and CopyFrom change this flag.
		/// </summary>
		private bool isReadOnly;

		public Guid Id
		{
			get { return id; }
			set
			{
				AssertWritable();
				id = value;
			}
		}

		public Guid LogicalId
		{
			get
			{
				return logicalId;
			}
			set
			{
				AssertWritable();
				logicalId = value;
			}
		}

		public DateTime CreateDate
		{
			get { return createDate; }
			set
			{
				AssertWritable();
				createDate = value;
			}
		}

		public string Code
		{
			get { return code; }
			set
			{
				AssertWritable();
				code = value;
			}
		}

		public string Name
		{
			get { return name; }
			set
			{
				AssertWritable();
				name = value;
			}
		}

		public string Description
		{
			get { return description; }
			set
			{
				AssertWritable();
				description = value;
			}
		}

		public Decimal Cost
		{
			get { return cost; }
			set
			{
				AssertWritable();
				cost = value;
			}
		}

		public Company Supplier
		{
			get { return supplier; }
			set
			{
				AssertWritable();
				supplier = value;
			}
		}

		public LineItemMarkup Markup
		{
			get { return markup; }
			set
			{
				AssertWritable();
				markup = value;
			}
		}

		/// <summary>
		/// When a dealer is given, supplierCompany is not used at all.
		/// </summary>
		public double GetTotalMarkupFactor( Company supplierCompany, Company dealerCompany )
		{
			return dealerCompany != null
				? GetDealerTotalMarkupFactor( dealerCompany )
				: GetTotalCustomerMarkupFactor( supplierCompany );
		}

		/// <summary>
		/// Requires Markup to be set, since there is no fallback to a factor of 1 here; throws
		/// ArgumentException when no node in the tree has this dealer. Example: a dealer node with
		/// outgoing fraction 0.1 directly under the root gives 1.1, because the root's own fraction
		/// is not applied.
		/// </summary>
		public double GetDealerTotalMarkupFactor( Company dealerCompany )
		{
			LineItemMarkup dealerMarkup = markup.FindMarkup( dealerCompany );
			if( dealerMarkup == null )
			{
				throw new ArgumentException( "Error in getting line item price for company {" + dealerCompany.ToString() + "}" );
			}
			return dealerMarkup.GetCollapsedOutgoingMarkupFactor();
		}

		/// <summary>
		/// With no markup tree the factor is 1, so the cost passes through unchanged; with a tree,
		/// the company must have a node in it or ArgumentException is thrown. Example: personnel
		/// fractions 0.1 and 0.2 on a node whose outgoing chain gives 1.1 yield 1.1 × 1.2 × 1.1 =
		/// 1.452.
		/// </summary>
		public double GetTotalCustomerMarkupFactor( Company company )
		{
			double factor = 1;
			if( markup != null )
			{
				LineItemMarkup companyMarkup = markup.FindMarkup( company );
				if( companyMarkup == null )
				{
					throw new ArgumentException( "Error in getting line item price for company {" + company.ToString() + "}" );
				}
				factor = companyMarkup.GetCollapsedPersonnelMarkupFactor();
			}
			return factor;
		}

		#region IAccessory Members

		public void Accept( IAccessoryVisitor visitor )
		{
			visitor.Visit( this );
		}

		#endregion

		#region Methods
		/// <summary>
		/// Two nulls count as equal and one null as unequal; otherwise only Id is compared.
		/// </summary>
		public static bool AreReferencesEqual( LineItem a, LineItem b )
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

		/// <summary>
		/// Compares the item's own fields, cost with price comparison and supplier by reference
		/// identity, and leaves out Id, LogicalId and Markup.
		/// </summary>
		public static bool AreValuesEqualIgnoreMarkup( LineItem a, LineItem b )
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
					Comparer.AreEqual( a.CreateDate, b.CreateDate ) &&
					a.Code == b.Code &&
					a.Name == b.Name &&
					a.Description == b.Description &&
					Comparer.ArePricesEqual( a.Cost, b.Cost ) &&
					Company.AreReferencesEqual( a.Supplier, b.Supplier );
			}
			return equal;
		}
		public static bool AreValuesEqual( LineItem a, LineItem b )
		{
			// AreValuesEqualIgnoreMarkup returns true for two nulls, so Markup is only read when
			// both items exist.
			bool equal = AreValuesEqualIgnoreMarkup( a, b ) && ( a == null || LineItemMarkup.AreValuesEqual( a.Markup, b.Markup ) );
			return equal;
		}
		public override string ToString()
		{
			return string.Format( "{0} id = {1}, code = {2}, name = {3}",
				GetType().Name,
				id,
				code,
				name );
		}

		/// <summary>
		/// Delegates to AreReferencesEqual, so any LineItem with the same Id is equal, and null or
		/// a non-LineItem gives false.
		/// </summary>
		public override bool Equals( object obj )
		{
			return AreReferencesEqual( this, obj as LineItem );
		}

		/// <summary>
		/// Hashes Id only, matching Equals; changing Id while the item sits in a hash-based
		/// collection leaves it under its old hash.
		/// </summary>
		public override int GetHashCode()
		{
			return id.GetHashCode();
		}
		#endregion

		#region IRevisionable Members
		protected void AssertWritable()
		{
			if( isReadOnly )
			{
				throw new NotSupportedException( "The object is readonly" );
			}
		}

		/// <summary>
		/// Returns the previous flag so a caller can restore it; with applyToChildren the flag is
		/// pushed into the markup tree but not into the supplier.
		/// </summary>
		public bool SetIsReadOnly( bool isReadOnly, bool applyToChildren )
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			if( applyToChildren && markup != null )
			{
				markup.SetIsReadOnly( isReadOnly, applyToChildren );
			}
			return wasReadOnly;
		}
		#endregion

		#region IRevisionable Members

		public bool IsReadOnly
		{
			get { return isReadOnly;  }
		}

		/// <summary>
		/// Copies the item, read-only flag included, then clears that flag on the copy and, through
		/// applyToChildren, on its markup.
		/// </summary>
		public IRevisionable CreateNewRevision()
		{
			LineItem clone = new LineItem();
			clone.CopyFrom( this );
			clone.SetIsReadOnly( false, true );
			return clone;
		}

		#endregion IRevisionable Members

		#region ICloneable Members
		/// <summary>
		/// Unlike CreateNewRevision, keeps the source's read-only flag on the copy.
		/// </summary>
		public object Clone()
		{
			LineItem clone = new LineItem();
			clone.CopyFrom( this );
			return clone;
		}

		private void CopyFrom( LineItem from )
		{
			CopyFrom( new GraphCloneContext(), from );
		}

		#endregion ICloneable Members

		#region IGraphCloneable Members

		/// <summary>
		/// The empty clone is registered before its fields are copied, so a path that leads back to
		/// this item during the copy finds the registered clone instead of starting another.
		/// </summary>
		public IGraphCloneable GraphClone( GraphCloneContext context )
		{
			LineItem clone = ( LineItem )context.GetClone( this );
			if( clone == null )
			{
				clone = new LineItem();
				context.RegisterClone( this, clone );
				clone.CopyFrom( context, this );
			}
			return clone;
		}

		/// <summary>
		/// Writes fields directly rather than through the setters, so it works even when the target
		/// is read-only, and it carries the source's read-only flag over.
		/// </summary>
		public void CopyFrom( GraphCloneContext context, LineItem from )
		{
			id = from.id;
			logicalId = from.logicalId;
			createDate = from.createDate;
			code = from.code;
			name = from.name;
			description = from.description;
			cost = from.cost;
			supplier = (Company)context.GraphClone( from.supplier );
			markup = (LineItemMarkup)context.GraphClone( from.markup );
			isReadOnly = from.isReadOnly;
		}

		#endregion
	}
}
