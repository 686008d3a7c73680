/*
 * Represents a question asked by a person, together with its answer, the answering staff member
 * and an active flag; the properties are plain get/set with no checks between them.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Marketing
{
	[Serializable()]
	public class FaqItem : IIdentifiable
	{
		#region properties

		Guid id = Guid.Empty;
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Asker and Responder start as new empty objects rather than null, so their members can be
		/// read on a fresh item.
		/// </summary>
		Person asker = new Person();
		public Person Asker
		{
			get { return asker; }
			set { asker = value; }
		}

		DateTime questionDate = DateTime.UtcNow;
		public DateTime QuestionDate
		{
			get { return questionDate; }
			set { questionDate = value; }
		}

		bool isActive;
		public bool IsActive
		{
			get { return isActive; }
			set { isActive = value; }
		}

		/// <summary>
		/// Unlike Response, Question has no initializer and is null until set.
		/// </summary>
		string question;
		public string Question
		{
			get { return question; }
			set { question = value; }
		}

		string response = String.Empty;
		public string Response
		{
			get { return response; }
			set { response = value; }
		}

		PersonnelT responder = new PersonnelT();
		public PersonnelT Responder
		{
			get { return responder; }
			set { responder = value; }
		}

		#endregion properties
		public override string ToString()
		{ return String.Format("{0} id = {1}, question = {2}", GetType().Name, id, question); }
	}

}
