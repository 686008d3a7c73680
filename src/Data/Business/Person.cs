/*
 * Holds a person's contact details behind a read-only switch: every setter calls AssertWritable
 * first, and SetIsReadOnly flips the flag and can pass it to the Address. Changes to the first and
 * last name, phone, phone extension and fax raise events, and the zip-code event is relayed from
 * whichever Address is attached. Clone and CopyFrom(Person) start a fresh GraphCloneContext,
 * GraphClone reuses a clone already registered there, and CreateNewRevision is a copy made
 * writable again.
 */
using System;
using System.Collections;

using ALTENOR.Presentation;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class Person: ICloneable, IGraphCloneable, IIdentifiable, IRevisionable
	{
		/// <summary>
		/// Field initializers run before this body, so address already holds a new Address;
		/// subscribing here relays its zip changes without going through the Address setter.
		/// </summary>
		public Person()
		{
            address.ZipCodeChanged += new EventHandler(address_ZipCodeChanged);
		}

		protected bool isReadOnly;

		/// <summary>
		/// NonSerialized on the backing fields keeps subscribers out of serialization, so a
		/// deserialized Person has no handlers on these events.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler FirstNameChanged;
		[field: NonSerialized]
		public event EventHandler LastNameChanged;
		[field: NonSerialized]
		public event EventHandler PhoneChanged;
		[field: NonSerialized]
		public event EventHandler PhoneExtensionChanged;
		[field: NonSerialized]
		public event EventHandler FaxChanged;
		[field: NonSerialized]
        public event EventHandler ZipCodeChanged;

		private Guid id = Guid.Empty;
		private Guid logicalId = Guid.Empty;
		private DateTime createDate = DateTimeUtil.SqlDateTimeMin;
        private string salutation = string.Empty;
        private string firstName = string.Empty;
		private string lastName = string.Empty;
		private string companyName = string.Empty;
		private string title = string.Empty;
		private string email = string.Empty;
		private bool emailOptOut = false;
		private bool emailInvalid = false;
		private string emailCC = string.Empty;
		private string phone = string.Empty;
		private string phoneExtension = string.Empty;
		private string phoneWork = string.Empty;
		private string phoneWorkExtension = string.Empty;
		private string mobilePhone = string.Empty;
		private string fax = string.Empty;
		private Address address = new Address();
		private MeasurementsSystem measurementsSystem = MeasurementsSystem.Imperial;

		public Guid Id
		{
			get { return id; }
			set { AssertWritable(); id = value; }
		}

		public Guid LogicalId
		{
			get { return logicalId; }
			set { AssertWritable(); logicalId = value; }
		}

		public DateTime CreateDate
		{
			get { return createDate; }
			set { AssertWritable(); createDate = value; }
		}

		public string Salutation
		{
			get { return salutation; }
			set { AssertWritable(); salutation = value; }
		}
		
		public string FirstName
		{
			get { return firstName; }
			// Trimmed before storing, so " abc " becomes "abc"; a null value makes Trim throw
			// NullReferenceException and the old name stays. The event fires after each set, even
			// if the value is unchanged.
			set { AssertWritable();firstName = value.Trim(); OnFirstNameChanged(); }
		}

		public string LastName
		{
			get { return lastName; }
			set { AssertWritable();lastName = value.Trim(); OnLastNameChanged(); }
		}

		public string CompanyName
		{
			get { return companyName; }
			set { AssertWritable();companyName = value; }
		}

		public string Title
		{
			get { return title; }
			set { AssertWritable();title = value; }
		}

		public string Email
		{
			get { return email; }
			set { AssertWritable();email = value.Trim(); }
		}

		public bool EmailOptOut
		{
			get { return emailOptOut; }
			set { AssertWritable();emailOptOut = value; }
		}

		///<summary>
		/// If email validator program encounters errors it can set this flag.
		///</summary>
		public bool EmailInvalid
		{
			get { return emailInvalid; }
			set { AssertWritable();emailInvalid = value; }
		}

		public string EmailCC
		{
			get { return emailCC; }
			set { AssertWritable();emailCC = value.Trim(); }
		}

		public string Phone
		{
			get { return phone; }
			set { AssertWritable();phone = value.Trim(); OnPhoneChanged(); }
		}

		public string PhoneExtension
		{
			get { return phoneExtension; }
			// Stored untrimmed, unlike Phone, so a null value passes through here without an
			// exception.
			set { AssertWritable();phoneExtension = value; OnPhoneExtensionChanged(); }
		}

		public string PhoneWork
		{
			get { return phoneWork; }
			set { AssertWritable();phoneWork = value.Trim(); }
		}

		public string PhoneWorkExtension
		{
			get { return phoneWorkExtension; }
			set { AssertWritable();phoneWorkExtension = value; }
		}

		public string MobilePhone
		{
			get { return mobilePhone; }
			set { AssertWritable();mobilePhone = value.Trim(); }
		}

		public string Fax
		{
			get { return fax; }
			set { AssertWritable();fax = value.Trim(); OnFaxChanged(); }
		}

		public Address Address
		{
			get { return address; }
			// The handler is detached from the old address and attached to the new one, so only
			// the current address raises this person's ZipCodeChanged; after a null value, no zip
			// events are relayed.
			set
			{
				AssertWritable();
				if (this.address != null)
				{
					address.ZipCodeChanged -= new EventHandler(address_ZipCodeChanged);
				}
				this.address = value;
				if (this.address != null)
				{
					address.ZipCodeChanged += new EventHandler(address_ZipCodeChanged);
				}
			}
		}
		
		public MeasurementsSystem MeasurementsSystem
		{
			get { return measurementsSystem; }
			set { AssertWritable(); measurementsSystem = value; }
		}

		public string FullName
		{
			get { return StringUtil.GetFullName(firstName, lastName); }
		}

		public string PhoneText
		{
			get { return StringUtil.GetPhoneText(Phone, PhoneExtension); }
		}

		public string PhoneWorkText
		{
			get { return StringUtil.GetPhoneText(PhoneWork, PhoneWorkExtension); }
		}

		public virtual void Accept(IPersonVisitor visitor)
		{
			visitor.Visit(this);
		}

		/// <summary>
		/// Compares contact data only: Id and LogicalId are left out, so records with different Ids
		/// but identical details are equal; AreReferencesEqual below compares Id alone.
		/// </summary>
		public static bool AreValuesEqual(Person a, Person b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return
				Comparer.AreEqual(a.CreateDate, b.CreateDate) &&
				a.Salutation == b.Salutation &&
				a.FirstName == b.FirstName &&
				a.LastName == b.LastName &&
				a.CompanyName == b.CompanyName &&
				a.Title == b.Title &&
				Address.AreValuesEqual(a.Address, b.Address) &&
				a.Email == b.Email &&
				a.EmailOptOut == b.EmailOptOut &&
				a.EmailInvalid == b.EmailInvalid &&
				a.EmailCC == b.EmailCC &&
				a.Phone == b.Phone &&
				a.PhoneExtension == b.PhoneExtension &&
				a.PhoneWork == b.PhoneWork &&
				a.PhoneWorkExtension == b.PhoneWorkExtension &&
				a.MobilePhone == b.MobilePhone &&
				a.Fax == b.Fax &&
				a.MeasurementsSystem == b.MeasurementsSystem;
		}

		public static bool AreReferencesEqual(Person a, Person b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			return a.Id == b.Id;
		}

		public override string ToString()
		{
			return string.Format("{0} id = {1}, logicalId = {2}, firstName = {3}, lastName = {4}", GetType().Name, id, logicalId, firstName, lastName);
		}

		/// <summary>
		/// Raised with null EventArgs, so a handler that reads e would throw; nothing fires when no
		/// handler is attached.
		/// </summary>
		protected virtual void OnFirstNameChanged()
		{
			if (FirstNameChanged != null)
			{
				FirstNameChanged(this, null);
			}
		}

		protected virtual void OnLastNameChanged()
		{
			if (LastNameChanged != null)
			{
				LastNameChanged(this, null);
			}
		}

		protected virtual void OnPhoneChanged()
		{
			if (PhoneChanged != null)
			{
				PhoneChanged(this, null);
			}
		}

		protected virtual void OnPhoneExtensionChanged()
		{
			if (PhoneExtensionChanged != null)
			{
				PhoneExtensionChanged(this, null);
			}
		}

		protected virtual void OnFaxChanged()
		{
			if (FaxChanged != null)
			{
				FaxChanged(this, null);
			}
		}
        
        protected virtual void OnZipCodeChanged(EventArgs e)
        {
            if (ZipCodeChanged != null)
            {
                ZipCodeChanged(this, e);
            }
        }

		/// <summary>
		/// Each setter calls this before assigning, so a set on a read-only person throws
		/// NotSupportedException and leaves the field unchanged; CopyFrom writes most fields
		/// directly and skips this check.
		/// </summary>
		protected void AssertWritable()
		{
			if (isReadOnly)
				throw new NotSupportedException("The object is readonly");
		}

		private void address_ZipCodeChanged(object sender, EventArgs e)
		{
			OnZipCodeChanged(e);
		}

		#region IClonable Members

		public virtual object Clone()
		{
			Person clone = new Person();
			clone.CopyFrom(this);
			return clone;
		}

		#endregion

		#region ICopyable Members

		public virtual void CopyFrom(Person from)
		{
			CopyFrom(new GraphCloneContext(), from);
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// GetClone returns a copy already made in this context, so an object reached twice is
		/// copied once; registering before CopyFrom lets that lookup find this clone if the copy
		/// comes back here.
		/// </summary>
		public virtual IGraphCloneable GraphClone(GraphCloneContext context)
		{
			Person clone = (Person) context.GetClone(this);
			if (clone == null)
			{
				clone = new Person();
				context.RegisterClone(this, clone);
				clone.CopyFrom(context, this);
			}
			return clone;
		}

		#endregion

		#region ILogicalObject Members

		public void CopyFrom(GraphCloneContext context, Person from)
		{
			this.id = from.id;
			this.logicalId = from.logicalId;
            this.salutation = from.salutation;
            this.createDate = from.createDate;
			this.firstName = from.firstName;
			this.lastName = from.lastName;
			this.companyName = from.companyName;
			this.title = from.title;
			this.email = from.email;
			this.emailOptOut = from.emailOptOut;
			this.emailInvalid = from.emailInvalid;
			this.emailCC = from.emailCC;
			this.phone = from.phone;
			this.phoneExtension = from.phoneExtension;
			this.phoneWork = from.phoneWork;
			this.phoneWorkExtension = from.phoneWorkExtension;
			this.mobilePhone = from.mobilePhone;
			this.fax = from.fax;
			// Assigned through the property so the zip subscription moves from the constructor's
			// address to the cloned one; this setter and the next call AssertWritable, so CopyFrom
			// throws on a read-only target.
			this.Address = (Address) context.GraphClone(from.address);
			this.MeasurementsSystem = from.MeasurementsSystem;
			// Copied last: taken earlier from a read-only source, it would make the two property
			// setters above throw.
			this.isReadOnly = from.isReadOnly;
		}

		#endregion

		#region IRevisionable Members

		public bool IsReadOnly
		{
			get { return isReadOnly; }
		}

		/// <summary>
		/// CopyFrom copies the read-only flag, so a copy of a locked person is locked too;
		/// SetIsReadOnly(false, true) unlocks the copy and its address, giving an editable revision
		/// with the same Id and LogicalId.
		/// </summary>
		public virtual IRevisionable CreateNewRevision()
		{
			Person clone = new Person();
			clone.CopyFrom(this);
			clone.SetIsReadOnly(false, true);
			return clone;
		}

		/// <summary>
		/// Returns the flag as it was before the call: on a writable person, SetIsReadOnly(true,
		/// false) returns false and leaves the address as it was.
		/// </summary>
		public virtual bool SetIsReadOnly(bool isReadOnly, bool applyToChildren)
		{
			bool oldIsReadOnly = this.isReadOnly;
			this.isReadOnly = isReadOnly;

			if (applyToChildren)
			{
				if (this.address != null)
					this.address.SetIsReadOnly(isReadOnly, applyToChildren);
			}

			return oldIsReadOnly;
		}

		#endregion
	}
}
