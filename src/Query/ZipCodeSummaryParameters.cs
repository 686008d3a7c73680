namespace ALTENOR.Query
{
    /// <summary>
    /// Container for data needed to make the summary.
    /// </summary>
    [System.Serializable]
    public class ZipCodeSummaryParameters
    {
        /// <summary>
        /// All filters default to null; a null filter is not applied.
        /// </summary>
        private string city;
        /// <summary>
        /// Gets or sets the city to filter results by.
        /// </summary>
        public string City
        {
            get { return city; }
            set { city = value; }
        }

        /// <summary>
        /// One value that may match either the county or the city field.
        /// </summary>
        private string countyOrCity;
        /// <summary>
        /// Gets or sets the county or city to filter results by.
        /// </summary>
        public string CountyOrCity
        {
            get { return countyOrCity; }
            set { countyOrCity = value; }
        }

        private string county;
        /// <summary>
        /// Gets or sets the county to filter results by.
        /// </summary>
        public string County
        {
            get { return county; }
            set { county = value; }
        }

        private string state;
        /// <summary>
        /// Gets or sets the state to filter results by.
        /// </summary>
        public string State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// Not a filter; the host url is carried for building the summary.
        /// </summary>
        private string hostUrl;
        /// <summary>
        /// Gets or sets the host url.
        /// </summary>
        public string HostUrl
        {
            get { return hostUrl; }
            set { hostUrl = value; }
        }     
    }

}
