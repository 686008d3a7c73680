/*
 * Describes a marketing lead owned by a dealer: the person, a tag, a key and, once converted, the
 * customer or dealer logical id and the conversion time. The conversion fields are nullable and
 * start null. ToString is the only behavior.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Marketing
{
	[Serializable()]
	public class MailingLead : IIdentifiable
	{
		#region properties

		Guid id = Guid.Empty;
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		DateTime createDate = DateTime.UtcNow;
		public DateTime CreateDate
		{
			get { return createDate; }
			set { createDate = value; }
		}

		Guid dealerId;
		public Guid DealerId
		{
			get { return dealerId; }
			set { dealerId = value; }
		}

		string tag = String.Empty;
		public string Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		Guid? convertedCustomerLogicalId = null;
		public Guid? ConvertedCustomerLogicalId
		{
			get { return convertedCustomerLogicalId; }
			set { convertedCustomerLogicalId = value; }
		}

		Guid? convertedDealerLogicalId = null;
		public Guid? ConvertedDealerLogicalId
		{
			get { return convertedDealerLogicalId; }
			set { convertedDealerLogicalId = value; }
		}

		DateTime? conversionDate = null;
		public DateTime? ConversionDate
		{
			get { return conversionDate; }
			set { conversionDate = value; }
		}

		String key = String.Empty;
		public string Key
		{
			get { return key; }
			set { key = value; }
		}

		/// <summary>
		/// Person holds the object while PersonLogicalId holds an id; neither setter updates the
		/// other, so the two are not kept in step.
		/// </summary>
		Person person = null;
		public Person Person
		{
			get { return person; }
			set { person = value; }
		}

		Guid personLogicalId;
		public Guid PersonLogicalId
		{
			get { return personLogicalId; }
			set { personLogicalId = value; }
		}

		#endregion properties
		public override string ToString()
		{
			// Falls back to an empty name when no person is attached, so ToString works on a lead
			// whose Person is null, giving for example "person = , tag = ..." in the output.
			string pname=String.Empty;
			if (person != null) { pname = person.FullName; }
			return String.Format("{0} id = {1}, dealerid = {2}, person = {3}, tag = {4}",
				GetType().Name, id, dealerId, pname, tag); 
		}
	}

}
