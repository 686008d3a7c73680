/*
 * Collects filter criteria for a referral search: an optional location with a radius, optional
 * reference, testimonial and status filters, and a result cap of 250 by default.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Marketing
{
	[Serializable()]
	public class ReferralSearchParameters
	{
		#region properties

		ZipCode zipCode = null;
		public ZipCode ZipCode
		{
			get { return zipCode; }
			// Assigning a zip code turns LongLatFilter on and copies the zip code's coordinates.
			// Assigning null clears only the zip code and leaves the filter flag and the previous
			// coordinates as they were. Setting Longitude or Latitude afterwards overrides the
			// copied values.
			set 
			{
				zipCode = value;
				if (zipCode != null)
				{
					longLatFilter = true;
					longitude = zipCode.Longitude;
					latitude = zipCode.Latitude;
				} 
			}
		}

		bool longLatFilter = false;
		public bool LongLatFilter
		{
			get { return longLatFilter; }
			set { longLatFilter = value; }
		}

		Single longitude = 0;
		public Single Longitude
		{
			get { return longitude; }
			set { longitude = value; }
		}

		Single latitude = 0;
		public Single Latitude
		{
			get { return latitude; }
			set { latitude = value; }
		}

		double searchRadiusDegrees = 10;
		public double SearchRadiusDegrees
		{
			get { return searchRadiusDegrees; }
			set { searchRadiusDegrees = value; }
		}

		/// <summary>
		/// Null leaves this criterion unset, as with IsTestimonial and ReferralStatus.
		/// </summary>
		bool? isReference = null;
		public bool? IsReference
		{
			get { return isReference; }
			set { isReference = value; }
		}

		bool? isTestimonial = null;
		public bool? IsTestimonial
		{
			get { return isTestimonial; }
			set { isTestimonial = value; }
		}

		ReferralStatus? referralStatus = null;
		public ReferralStatus? ReferralStatus
		{
			get { return referralStatus; }
			set { referralStatus = value; }
		}

		int maxResults = 250;
		public int MaxResults
		{
			get { return maxResults; }
			set { maxResults = value; }
		}

		#endregion properties
	}
}
