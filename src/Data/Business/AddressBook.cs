/*
 * Pairs a company with a person under one Guid id, passes the person's name and email through
 * read-only properties, and formats all three parts for diagnostic output.
 */
namespace ALTENOR.Data.Business 
{
    using System;

    [Serializable]
    public class AddressBook : IIdentifiable
    {
        private Guid id = Guid.Empty;
        /// <summary>
        /// Both parts start as new instances so PersonFullName and PersonEmail work on a fresh
        /// object; setting Person to null makes those getters throw NullReferenceException.
        /// </summary>
        private CompanyT company = new CompanyT();
        private Person person = new Person();

        public AddressBook()
        {
            
        }

        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

		public CompanyT Company
		{
			get { return company; }
			set { company = value; }
		}

		public Person Person
		{
			get { return person; }
			set { person = value; }
		}

		public string PersonFullName
		{
			get { return this.Person.FullName; }
		}

		public string PersonEmail
		{
			get { return this.Person.Email; }
		}

        public override String ToString() {
            // Doubled braces print literal braces around the company and person text, each
            // rendered by its own ToString.
            return string.Format("{0} id = {1}, company = {{{2}}}, person = {{{3}}}",
                                 GetType().Name, id,
                                 company, person);
        } // ToString()
    } // AddressBook
}
