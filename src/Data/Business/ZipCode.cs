/*
 * A postal code record with its location, county, state and design values such as building code,
 * seismic zone, snow load, wind speed and rain intensities. Static methods give great-circle and
 * estimated road distances from latitude and longitude. Instance and two-record overloads pass the
 * stored coordinates to them. IsSimilar compares the location fields, and ApplyExternalData
 * overwrites exactly those fields. DuplicateDataForNewZipCode copies the design values from
 * another record.
 */
using System;

namespace ALTENOR.Data.Business
{
    [Serializable]
    public class ZipCode : IIdentifiable
    {
        #region Fields
        /// <summary>
        /// Equals π/180, the degrees-to-radians factor used by GetDistanceInKm.
        /// </summary>
        private const double DegreesToRadiansFactor = 0.017453292519943295;
        private Guid id = Guid.Empty;
        private Guid versionId = Guid.Empty;
        private string zipCode = string.Empty;
        private string city = string.Empty;
        private County county;
        private State state;
        private float longitude;
        /// <summary>
        /// Coordinates are stored as float, so they carry about seven significant digits.
        /// </summary>
        private float latitude;
        private BuildingCode buildingCode;
        private SeismicZone seismicZone;
        private double seismicCoefficient;
        private double snowLoad;
        private double windSpeed;
        private double rainIntensity5Yr;
        private double rainIntensity25Yr;
        private ZipCodeType zipCodeType;
        #endregion Fields
        #region Constructors
        /// <summary>
        /// Leaves strings empty, Ids as Guid.Empty, and county and state null.
        /// </summary>
        public ZipCode() {
        }
        /// <summary>
        /// Fills everything except Id, VersionId and the two rain intensities, which keep
        /// Guid.Empty and 0.
        /// </summary>
        public ZipCode(string zipCode, string city, County county, State state, float longitude, float latitude, BuildingCode buildingCode, SeismicZone seismicZone, double snowLoad, double windSpeed, double seismicCoefficient, ZipCodeType zipCodeType) {
            this.zipCode = zipCode;
            this.city = city;
            this.county = county;
            this.state = state;
            this.longitude = longitude;
            this.latitude = latitude;
            this.buildingCode = buildingCode;
            this.seismicZone = seismicZone;
            this.snowLoad = snowLoad;
            this.windSpeed = windSpeed;
            this.seismicCoefficient = seismicCoefficient;
            this.zipCodeType = zipCodeType;
        }
        #endregion Constructors
        #region Properties
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        public Guid VersionId
        {
            get { return versionId; }
            set { versionId = value; }
        }

        public string Zip
        {
            get { return zipCode; }
            set { zipCode = value; }
        }

        public string City
        {
            get { return city; }
            set { city = value; }
        }

        public County County
        {
            get { return county; }
            set { county = value; }
        }

        public State State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// Read through State, so it throws NullReferenceException when no state is set.
        /// </summary>
        public Country Country 
        {
            get { return state.Country; }
        }

        public float Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }

        public float Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }

        public BuildingCode BuildingCode
        {
            get { return buildingCode; }
            set { buildingCode = value; }
        }

        public SeismicZone SeismicZone
        {
            get { return seismicZone; }
            set { seismicZone = value; }
        }

        public double SeismicCoefficient
        {
            get { return seismicCoefficient; }
            set { seismicCoefficient = value; }
        }

        public double SnowLoad
        {
            get { return snowLoad; }
            set { snowLoad = value; }
        }

        public double WindSpeed
        {
            get { return windSpeed; }
            set { windSpeed = value; }
        }

        public double RainIntensity5Yr {
            get { return rainIntensity5Yr; }
            set { rainIntensity5Yr = value; }
        }

        public double RainIntensity25Yr {
            get { return rainIntensity25Yr; }
            set { rainIntensity25Yr = value; }
        }

        public ZipCodeType ZipCodeType {
            get { return zipCodeType; }
            set { zipCodeType = value; }
        }
        #endregion Properties
        #region Methods
        /// <summary>
        /// Great-circle distance on a sphere of radius 6371 km by the spherical law of cosines. For
        /// example, points one degree of latitude apart give about 111.2 km. Rounding can push the
        /// Acos argument just past 1 for identical points, so it is held at 1 and gives 0.
        /// </summary>
        public static double GetDistanceInKm(float latitude1, float longitude1, float latitude2, float longitude2) {
            // Latitudes and longitudes are widened to double before conversion, but the longitude
            // difference is taken in float first.
            double result = 6371.0 * System.Math.Acos(System.Math.Min(1.0,
                System.Math.Sin((double)latitude1 * DegreesToRadiansFactor) * System.Math.Sin((double)latitude2 * DegreesToRadiansFactor) +
                System.Math.Cos((double)latitude1 * DegreesToRadiansFactor) * System.Math.Cos((double)latitude2 * DegreesToRadiansFactor) *
                System.Math.Cos((double)(longitude2 - longitude1) * DegreesToRadiansFactor)));
            return result;
        }

        /// <summary>
        /// This overload and the next pass the stored float fields to the static method, and a null
        /// record throws.
        /// </summary>
        public static double GetDistanceInKm(ZipCode zip1, ZipCode zip2) {
            return GetDistanceInKm(zip1.latitude, zip1.longitude, zip2.latitude, zip2.longitude);
        }

        public double GetDistanceInKm(ZipCode other) {
            return GetDistanceInKm(latitude, longitude, other.latitude, other.longitude);
        }

        /// <summary>
        /// Estimates road distance as 1.3 times the great-circle distance, so 100 km in a straight
        /// line gives 130 km.
        /// </summary>
        public static double GetRoadDistanceInKm(float latitude1, float longitude1, float latitude2, float longitude2) {
            double result = 1.3 * GetDistanceInKm(latitude1, longitude1, latitude2, longitude2);
            return result;
        }

        public static double GetRoadDistanceInKm(ZipCode zip1, ZipCode zip2) {
            return GetRoadDistanceInKm(zip1.latitude, zip1.longitude, zip2.latitude, zip2.longitude);
        }

        public double GetRoadDistanceInKm(ZipCode other) {
            return GetRoadDistanceInKm(latitude, longitude, other.latitude, other.longitude);
        }
        #endregion Methods
        #region ToString
        public override string ToString()
        {
            return zipCode;
        }
        #endregion ToString
        #region Enhanced methods
        /// <summary>
        /// Matches the city ignoring case, the state by Id through State.AreReferencesEqual,
        /// latitude and longitude through MathUtil.AreApproxEqual with 1 as the last argument, and
        /// the zip code type. The Zip text, county and design values are not compared.
        /// </summary>
        public bool IsSimilar(ZipCode zipCode) {
            // Uses an ordinal comparison, so no culture rules apply to the city name.
            return string.Compare(city, zipCode.city, StringComparison.OrdinalIgnoreCase) == 0 &&
                ALTENOR.Data.Business.State.AreReferencesEqual(state, zipCode.state) &&
                WW.Math.MathUtil.AreApproxEqual(latitude, zipCode.latitude, 1) &&
                WW.Math.MathUtil.AreApproxEqual(longitude, zipCode.longitude, 1) &&
                zipCodeType == zipCode.ZipCodeType;
        }
        /// <summary>
        /// Overwrites the same five fields that IsSimilar compares and keeps Id, Zip, county and
        /// design values. It returns this so calls can be chained.
        /// </summary>
        public ZipCode ApplyExternalData(ZipCode zipCode) {
            city = zipCode.city;
            state = zipCode.state;
            latitude = zipCode.latitude;
            longitude = zipCode.longitude;
            zipCodeType = zipCode.ZipCodeType;
            return this;
        }
        /// <summary>
        /// Copies the design values from the given record and keeps identity and location. County
        /// is taken only when this record has none, while building code, seismic zone and the load,
        /// wind and rain values are always overwritten.
        /// </summary>
        public ZipCode DuplicateDataForNewZipCode(ZipCode zipCode) {
            if (county == null)
                county = zipCode.county;
            buildingCode = zipCode.buildingCode;
            seismicZone = zipCode.seismicZone;
            seismicCoefficient = zipCode.seismicCoefficient;
            snowLoad = zipCode.snowLoad;
            windSpeed = zipCode.windSpeed;
            rainIntensity5Yr = zipCode.rainIntensity5Yr;
            rainIntensity25Yr = zipCode.rainIntensity25Yr;
            return this;
        }
        #endregion Enhanced methods
    }
}
