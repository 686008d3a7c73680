/*
 * Share pricing status strings held as consts, which are inlined into compiled callers.
 */
namespace ALTENOR.Query.Share {
    public static class SharePricingStatus {
        public const string Ready = "Ready";
        public const string InPreparation = "InPreparation";
    }
}
