/*
 * Holds a customer referral or testimonial: the related job, contact details, building address,
 * preferred contact method and time, comment and testimonial texts, an optional picture, a status
 * and the submitting IP address. Every property is a plain field with a default. A fresh object
 * therefore starts as a New referral marked as both reference and testimonial, with Either as
 * contact preference and Any as contact time.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Marketing
{
	[Serializable()]
	public class Referral : IIdentifiable
	{
		#region properties

		Guid id = Guid.Empty;
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		Job job = null;
		public Job Job
		{
			get { return job; }
			set { job = value; }
		}

		/// <summary>
		/// ContactInfo has no initializer and is null until assigned, as are Job, BuildingLocation
		/// and Picture.
		/// </summary>
		Person contactInfo;
		public Person ContactInfo
		{
			get { return contactInfo; }
			set { contactInfo = value; }
		}

		Address buildingLocation = null;
		public Address BuildingLocation
		{
			get { return buildingLocation; }
			set { buildingLocation = value; }
		}

		ContactPreference contactPreference = ContactPreference.Either;
		public ContactPreference ContactPreference
		{
			get { return contactPreference; }
			set { contactPreference = value; }
		}

		ContactTime contactTime = ContactTime.Any;
		public ContactTime ContactTime
		{
			get { return contactTime; }
			set { contactTime = value; }
		}

		DateTime createDate = DateTime.UtcNow;
		public DateTime CreateDate
		{
			get { return createDate; }
			set { createDate = value; }
		}

		string customerComment = String.Empty;
		public string CustomerComment
		{
			get { return customerComment; }
			set { customerComment = value; }
		}

		string customerTestimonial = String.Empty;
		public string CustomerTestimonial
		{
			get { return customerTestimonial; }
			set { customerTestimonial = value; }
		}

		FileNode picture = null;
		public FileNode Picture
		{
			get { return picture; }
			set { picture = value; }
		}

		/// <summary>
		/// Both flags default to true; a caller that wants either one off must set it to false.
		/// </summary>
		bool isReference = true;
		public bool IsReference
		{
			get { return isReference; }
			set { isReference = value; }
		}

		bool isTestimonial = true;
		public bool IsTestimonial
		{
			get { return isTestimonial; }
			set { isTestimonial = value; }
		}

		ReferralStatus referralStatus = ReferralStatus.New;
		public ReferralStatus ReferralStatus
		{
			get { return referralStatus; }
			set { referralStatus = value; }
		}

		/// <summary>
		/// Stored as a plain string with no format check.
		/// </summary>
		String ipAddress = String.Empty;
		public String IpAddress
		{
			get { return ipAddress; }
			set { ipAddress = value; }
		}

		#endregion properties
		public override string ToString()
		{ return String.Format("{0} id = {1}, comment = {2}", GetType().Name, id, customerComment); }
		}

	}
