/*
 * A value-type key pairing a person kind with an id, filled either directly or from a customer's
 * or personnel object's Id. As a struct with only these two fields, default equality compares
 * both, so the same Guid under different kinds gives different keys.
 */
using System;

namespace ALTENOR.Data.Business
{
    [ Serializable ]
    public struct PersonKey
    {
        private PersonType personType;
        private Guid id;

        public PersonKey( PersonType personType, Guid id )
        {
            this.personType = personType;
            this.id = id;
        }

        public PersonKey( Customer customer )
        {
            this.personType = PersonType.Customer;
            this.id = customer.Id;
        }

        public PersonKey( PersonnelT personnel )
        {
            this.personType = PersonType.Personnel;
            this.id = personnel.Id;
        }

        public PersonType PersonType
        {
            get { return personType;  }
            set { personType = value; }
        }

        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        public override string ToString()
        {
            return string.Format(
				"{0}: PersonType = {1}, id = {2}",
				GetType().Name,
                personType,
                id );
        }
    }
}
