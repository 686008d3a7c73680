/*
 * Extends Person with a salesperson, two authentication records, a lead, a rating and a company
 * opinion. Copying runs through GraphClone and CopyFrom, which copy the Person fields through the
 * base class and then clone the extra references through the same GraphCloneContext. When the
 * read-only flag is applied to children, it is passed on to the authentication record.
 */
using System;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class Customer: Person
	{
		/// <summary>
		/// Starts with a fresh salesperson and lead, so neither is null on a new customer; CopyFrom
		/// replaces both when cloning.
		/// </summary>
		public Customer()
		{
			this.salesPerson = new PersonnelT();
			this.lead = new Lead();
		}

		private PersonnelT salesPerson;
		private Authentication authentication;
		private TokenAuthentication tokenAuthentication;
		private Lead lead;
		private int rating;
		private int companyOpinion;

		public PersonnelT SalesPerson
		{
			get { return salesPerson; }
			set { salesPerson = value; }
		}

		public Lead Lead
		{
			get { return lead; }
			set { lead = value; }
		}

		public int Rating
		{
			get { return rating; }
			set { rating = value; }
		}

		public Authentication Authentication
		{
			get { return authentication; }
			set { authentication = value; }
		}

		public TokenAuthentication TokenAuthentication
		{
			get { return tokenAuthentication; }
			set { tokenAuthentication = value; }
		}

		public int CompanyOpinion
		{
			get { return companyOpinion; }
			set { companyOpinion = value; }
		}

		#region IAcceptor Members

		/// <summary>
		/// Overridden so the visitor receives an argument of static type Customer, and overload
		/// resolution picks the most specific Visit for it.
		/// </summary>
		public override void Accept(IPersonVisitor visitor)
		{
			visitor.Visit(this);
		}

		#endregion

		public static bool AreValuesEqual(Customer a, Customer b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			// Builds on Person.AreValuesEqual; the authentication records and salesperson match by
			// Id only, while rating and company opinion compare by value.
			return Person.AreValuesEqual(a, b) &&
				Authentication.AreReferencesEqual(a.Authentication, b.Authentication) &&
				TokenAuthentication.AreReferencesEqual(a.TokenAuthentication, b.TokenAuthentication) &&
				a.Rating == b.Rating &&
				a.CompanyOpinion == b.CompanyOpinion &&
				Person.AreReferencesEqual(a.SalesPerson, b.SalesPerson); 
		}

		public static bool AreReferencesEqual(Customer a, Customer b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return a.Id == b.Id;
		}

		#region IClonable Members

		public override object Clone()
		{
			Customer clone = new Customer();
			clone.CopyFrom(this);
			return clone;
		}

		#endregion

		#region ICopyable Members

		public void CopyFrom(Customer from)
		{
			CopyFrom(new GraphCloneContext(), from);
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates a Customer where Person.GraphClone would create a plain Person; registering
		/// before CopyFrom lets GetClone return this clone if the copy reaches this customer again.
		/// </summary>
		public override IGraphCloneable GraphClone(GraphCloneContext context)
		{
			Customer clone = (Customer) context.GetClone(this);
			if (clone == null)
			{
				clone = new Customer();
				context.RegisterClone(this, clone);
				clone.CopyFrom(context, this);
			}
			return clone;
		}

		#endregion

		#region ILogicalObject Members

		public void CopyFrom(GraphCloneContext context, Customer from)
		{
			base.CopyFrom(context, from);
			this.salesPerson = (PersonnelT) context.GraphClone(from.salesPerson);
			this.authentication = (Authentication) context.GraphClone(from.authentication);
			this.tokenAuthentication = (TokenAuthentication) context.GraphClone(from.tokenAuthentication);
			// Not cloned: clone and source share one Lead instance, so editing it through either
			// customer shows in both.
			this.lead = from.lead;
			this.rating = from.rating;
			this.companyOpinion = from.companyOpinion;
		}

		#endregion

		#region IRevisionable Members

		/// <summary>
		/// The Person version runs first and sets this object's flag and its address; the value
		/// returned is this customer's previous flag.
		/// </summary>
		public override bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool oldIsReadOnly = base.SetIsReadOnly(isReadOnly, applyToChildren);

			if (applyToChildren)
			{
				if(this.authentication != null)
				{
					this.authentication.SetIsReadOnly(isReadOnly, applyToChildren);
				}
			}

			return oldIsReadOnly;
		}

		public override IRevisionable CreateNewRevision()
		{
			Customer clone = new Customer();
			clone.CopyFrom(this);
			clone.SetIsReadOnly(false, true);
			return clone;
		}

		#endregion
	}
}
