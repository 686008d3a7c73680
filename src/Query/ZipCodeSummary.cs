/*
 * Holds one ZIP code with its city, county, state and country as plain strings.
 */
using System;

namespace ALTENOR.Query
{
    [Serializable]
    public class ZipCodeSummary
    {
        /// <summary>
        /// These fields have no initializers, so each reads null until set, unlike the empty-string
        /// defaults in JobSummary.
        /// </summary>
        private string zip;
        public string Zip
        {
            get { return zip; }
            set { zip = value; }
        }

        private string city;
        public string City
        {
            get { return city; }
            set { city = value; }
        }

        private string county;
        public string County
        {
            get { return county; }
            set { county = value; }
        }

        private string state;
        public string State
        {
            get { return state; }
            set { state = value; }
        }

        private string country;
        public string Country
        {
            get { return country; }
            set { country = value; }
        }
    }
}
