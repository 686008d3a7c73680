/*
 * Immutable, serializable request for the loads at an address. Callers build it only through the
 * static factories. These fill in defaults for the standards version, risk level and site class,
 * and all pass through one private constructor that checks the address and risk level. Both
 * ForAddress overloads set ForceRefresh to false, while ForAddressRefresh sets it to true and lets
 * every other value default.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Query
{
    [Serializable]
    public sealed class LocationLoadRequest
    {
        // --- DEFAULTS ---
        private static class Defaults
        {
            /// <summary>
            /// These are compile-time constants, so the factories can use them as optional
            /// parameter values. RiskLevel 2 passes the constructor's 1 to 4 check.
            /// </summary>
            public const ASCEStandardsVersion Version = ASCEStandardsVersion.ASCE710;
            public const Int32 RiskLevel = 2; // Category II
            public const SeismicSiteClass SiteClass = SeismicSiteClass.D;
        }

        // --- PUBLIC PROPERTIES ---
        public Address Address { get; }

        public ASCEStandardsVersion StandardsVersion { get; }

        public Int32 RiskLevel { get; }

        public SeismicSiteClass SeismicSiteClass { get; }

        /// <summary>
        /// True only for requests built by ForAddressRefresh.
        /// </summary>
        public Boolean ForceRefresh { get; }

        // --- CONSTRUCTORS ---
        private LocationLoadRequest()
        {
            // Serializer constructor only
        }

        /// <summary>
        /// Single validating path for every factory. It checks before any property is set, so a
        /// failed check leaves no half-built instance.
        /// </summary>
        private LocationLoadRequest(
            Address address,
            ASCEStandardsVersion version,
            Int32 riskLevel,
            SeismicSiteClass siteClass,
            Boolean forceRefresh = false)
        {
            // A null address throws ArgumentNullException from any of the factories.
            if (address == null)
                throw new ArgumentNullException(nameof(address));

            // Allowed values are 1 through 4; for example, 0 or 5 throws
            // ArgumentOutOfRangeException.
            if (riskLevel < 1 || riskLevel > 4)
                throw new ArgumentOutOfRangeException(
                    nameof(riskLevel),
                    riskLevel,
                    "RiskLevel must be between 1 and 4 (ASCE categories I–IV).");

            Address = address;
            StandardsVersion = version;
            RiskLevel = riskLevel;
            SeismicSiteClass = siteClass;
            ForceRefresh = forceRefresh;
        }

        // --- FACTORY METHODS (Simple API) ---
        public static LocationLoadRequest ForAddress(
            Address address,
            SeismicSiteClass siteClass = Defaults.SiteClass)
        {
            // The version and risk level come from Defaults, so this overload cannot fail the
            // risk-level check; only a null address throws.
            return new LocationLoadRequest(
                address: address,
                version: Defaults.Version,
                riskLevel: Defaults.RiskLevel,
                siteClass: siteClass,
                forceRefresh: false);
        }

        public static LocationLoadRequest ForAddress(
            Address address,
            ASCEStandardsVersion version,
            Int32 riskLevel,
            SeismicSiteClass siteClass = Defaults.SiteClass)
        {
            // The caller's risk level reaches the constructor unchecked here, so riskLevel 5
            // throws there.
            return new LocationLoadRequest(
                address: address,
                version: version,
                riskLevel: riskLevel,
                siteClass: siteClass,
                forceRefresh: false);
        }

        /// <summary>
        /// Every value defaults as in the simple ForAddress, but ForceRefresh is true.
        /// </summary>
        public static LocationLoadRequest ForAddressRefresh(
            Address address,
            ASCEStandardsVersion version = Defaults.Version,
            Int32 riskLevel = Defaults.RiskLevel,
            SeismicSiteClass siteClass = Defaults.SiteClass)
        {
            return new LocationLoadRequest(
                address: address,
                version: version,
                riskLevel: riskLevel,
                siteClass: siteClass,
                forceRefresh: true);
        }
    }
}
