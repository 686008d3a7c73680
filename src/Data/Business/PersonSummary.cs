/*
 * A plain, mutable person record holding two ids and name parts. Its full name is rebuilt from the
 * two parts by StringUtil.GetFullName on every read and also serves as its ToString text.
 */
using System;
using ALTENOR.Presentation;

namespace ALTENOR.Data.Business
{
	[Serializable]
	public class PersonSummary
	{
		#region Properties
		
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		public Guid LogicalId
		{
			get { return logicalId; }
			set { logicalId = value; }
		}

		public string FirstName
		{
			get { return firstName; }
			set { firstName = value; }
		}

		public string LastName
		{
			get { return lastName; }
			set { lastName = value; }
		}
		
		public string FullName
		{
			get { return StringUtil.GetFullName(firstName, lastName); }
		}

		public override string ToString()
		{
			return FullName;
		}
		
		#endregion
		
		private Guid id = Guid.Empty;
		private Guid logicalId = Guid.Empty;
		
		/// <summary>
		/// Names start as empty strings, so GetFullName gets null only if a caller assigns null.
		/// </summary>
		private string firstName = String.Empty;
		private string lastName = String.Empty;
	}
}
