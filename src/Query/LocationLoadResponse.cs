/*
 * Immutable, serializable response carrying a location load together with its source and fallback
 * reason. The constructor computes HasSpecialCondition once from two flags on the load.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Query
{
    [Serializable]
    public sealed class LocationLoadResponse
    {
        // --- PUBLIC PROPERTIES ---
        public LocationLoad LocationLoad { get; }

        public LocationLoadSource Source { get; }

        public FallbackReason Fallback { get; }

        public Boolean HasSpecialCondition { get; }

        // --- CONSTRUCTOR ---
        public LocationLoadResponse(
            LocationLoad locationLoad,
            LocationLoadSource source,
            FallbackReason fallback)
        {
            // A null load gives false instead of throwing. Otherwise the result is true if either
            // the snow-case-study flag or the special-wind-zone flag is set.
            Boolean hasSpecialConditionFlags =
                locationLoad != null &&
                (locationLoad.IsSnowCaseStudy || locationLoad.IsSpecialWindZone);

            LocationLoad = locationLoad;
            Source = source;
            Fallback = fallback;
            HasSpecialCondition = hasSpecialConditionFlags;
        }
    }
}
