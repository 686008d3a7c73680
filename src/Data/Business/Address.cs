using System;

namespace ALTENOR.Data.Business
{
	/// <summary>
	/// A postal address. State holds the abbreviation ("TX") and Country the country name, both as
	/// plain text. Setters throw NotSupportedException once the address is read-only.
	/// </summary>
	[Serializable]
	public class Address : IGraphCloneable, IIdentifiable
	{
		/// <summary>
		/// Raised when ZipCode takes a different value. Not serialized, so subscribers must attach
		/// again after a round trip.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler ZipCodeChanged;

		private Guid id = Guid.Empty;
		private string addressLine1 = string.Empty;
		private string addressLine2 = string.Empty;
		private string city = string.Empty;
		private string state = string.Empty;
		private string zipCode = string.Empty;
		private string zipCode4 = string.Empty;
		private string county = string.Empty;
		private string country = string.Empty;
		private bool isReadOnly;

		public Address()
		{
		}

		public Guid Id
		{
			get { return id; }
			set { AssertWritable(); id = value; }
		}

		public string AddressLine1
		{
			get { return addressLine1; }
			set { AssertWritable(); addressLine1 = value; }
		}

		public string AddressLine2
		{
			get { return addressLine2; }
			set { AssertWritable(); addressLine2 = value; }
		}

		public string City
		{
			get { return city; }
			set { AssertWritable(); city = value; }
		}

		/// <summary>
		/// The state abbreviation, for example "TX".
		/// </summary>
		public string State
		{
			get { return state; }
			set { AssertWritable(); state = value; }
		}

		public string ZipCode
		{
			get { return zipCode; }
			set
			{
				AssertWritable();
				if (zipCode == value) return;
				zipCode = value;
				OnZipCodeChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// The four-digit extension of a US ZIP code.
		/// </summary>
		public string ZipCode4
		{
			get { return zipCode4; }
			set { AssertWritable(); zipCode4 = value; }
		}

		public string County
		{
			get { return county; }
			set { AssertWritable(); county = value; }
		}

		public string Country
		{
			get { return country; }
			set { AssertWritable(); country = value; }
		}

		/// <summary>
		/// Takes city, state abbreviation, county, country name and ZIP from the zip code record,
		/// as SiteLocation does. A zip code without a county clears County. Goes through the
		/// setters, so ZipCodeChanged is raised when the ZIP differs.
		/// </summary>
		public void SetZipCodeData(ZipCode zipCode)
		{
			City = zipCode.City;
			State = zipCode.State.Abbreviation;
			County = zipCode.County != null ? zipCode.County.Name : string.Empty;
			Country = zipCode.Country.Name;
			ZipCode = zipCode.Zip;
		}

		/// <summary>
		/// Id and the read-only flag are not compared.
		/// </summary>
		public static bool AreValuesEqual(Address a, Address b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return
				a.AddressLine1 == b.AddressLine1 &&
				a.AddressLine2 == b.AddressLine2 &&
				a.City == b.City &&
				a.State == b.State &&
				a.ZipCode == b.ZipCode &&
				a.ZipCode4 == b.ZipCode4 &&
				a.County == b.County &&
				a.Country == b.Country;
		}

		public override string ToString()
		{
			return string.Format("{0} id = {1}, {2}, {3}, {4} {5}", GetType().Name, id, addressLine1, city, state, zipCode);
		}

		protected virtual void OnZipCodeChanged(EventArgs e)
		{
			if (ZipCodeChanged != null) ZipCodeChanged(this, e);
		}

		protected void AssertWritable()
		{
			if (isReadOnly) throw new NotSupportedException("The object is readonly");
		}

		#region IGraphCloneable Members

		public IGraphCloneable GraphClone(GraphCloneContext context)
		{
			Address clone = (Address)context.GetClone(this);
			if (clone == null)
			{
				clone = new Address();
				context.RegisterClone(this, clone);
				clone.CopyFrom(this);
			}
			return clone;
		}

		/// <summary>
		/// Writes the fields directly, so no event fires and the read-only flag goes along with the
		/// data.
		/// </summary>
		private void CopyFrom(Address from)
		{
			id = from.id;
			addressLine1 = from.addressLine1;
			addressLine2 = from.addressLine2;
			city = from.city;
			state = from.state;
			zipCode = from.zipCode;
			zipCode4 = from.zipCode4;
			county = from.county;
			country = from.country;
			isReadOnly = from.isReadOnly;
		}

		#endregion

		#region Read-only state

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// Has no children, so applyToChildren has no effect here.
		/// </summary>
		public bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool wasReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;
			return wasReadOnly;
		}

		#endregion
	}
}
