/*
 * Describes where a site is by county, state, country, zip code and coordinates, filled either
 * from a ZipCode record or from a job's site address. It answers whether the site is in the US and
 * whether it has a zip code or coordinates.
 */
using System;

namespace ALTENOR.Data.Business {

    [Serializable]
    public class SiteLocation {

        public string County { get; set; }

        public string State { get; set; }

        public string Country { get; set; }

        public string ZipCode { get; set; }

        public float Longitude { get; set; }

        public float Latitude { get; set; }

        public SiteLocation() {
            // do nothing
        }

        public SiteLocation(ZipCode zipCode) {
            // Only the county may be missing, in which case it becomes an empty string; State and
            // Country are dereferenced without checks.
            this.County = zipCode.County != null ? zipCode.County.Name : string.Empty;
            this.State = zipCode.State.Abbreviation;
            this.Country = zipCode.Country.Name;
            this.ZipCode = zipCode.Zip;
            this.Longitude = zipCode.Longitude;
            this.Latitude = zipCode.Latitude;
        }

        /// <summary>
        /// Requires job.SitePerson and its Address; coordinates stay at 0, so HasCoordinates is
        /// false.
        /// </summary>
        public SiteLocation(Job job) {
            this.County = job.SitePerson.Address.County;
            this.State = job.SitePerson.Address.State;
            this.Country = job.SitePerson.Address.Country;
            this.ZipCode = job.SitePerson.Address.ZipCode;
        }

        public bool IsUS {
            get { return this.Country == "United States" || this.Country == "US"; }
        }

        public bool HasZipCode {
            get { return !string.IsNullOrEmpty(this.ZipCode); }
        }

        public bool HasCoordinates {
            // Zero in either coordinate counts as absent, so a point exactly on the equator or
            // prime meridian reads as having none.
            get { return this.Latitude != 0 && this.Longitude != 0; }
        }
        
    }
}
