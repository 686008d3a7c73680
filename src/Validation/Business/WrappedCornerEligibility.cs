/*
 * Immutable result of a wrapped-corner eligibility check: eligible with no reason, blocked with a
 * reason, or blocked by dimensions, which also sets IsDimensionMismatch.
 */
namespace ALTENOR.Validation.Business
{
    public class WrappedCornerEligibility
    {
        private readonly bool isEligible;
        private readonly string reason;
        private readonly bool isDimensionMismatch;

        /// <summary>
        /// The constructor is private, so the three factory methods are the only way to build an
        /// instance, and no other combination, such as eligible with a reason, can occur.
        /// </summary>
        private WrappedCornerEligibility(bool isEligible, string reason, bool isDimensionMismatch)
        {
            this.isEligible = isEligible;
            this.reason = reason;
            this.isDimensionMismatch = isDimensionMismatch;
        }

        public bool IsEligible
        {
            get { return isEligible; }
        }

        /// <summary>
        /// Null for an eligible result; otherwise whatever text the caller passed to Blocked or
        /// BlockedByDimensions.
        /// </summary>
        public string Reason
        {
            get { return reason; }
        }

        /// <summary>
        /// True when the corner is blocked because of mismatched dimensions.
        /// </summary>
        public bool IsDimensionMismatch
        {
            get { return isDimensionMismatch; }
        }

        public static WrappedCornerEligibility Eligible()
        {
            return new WrappedCornerEligibility(true, null, false);
        }

        public static WrappedCornerEligibility Blocked(string reason)
        {
            return new WrappedCornerEligibility(false, reason, false);
        }

        public static WrappedCornerEligibility BlockedByDimensions(string reason)
        {
            return new WrappedCornerEligibility(false, reason, true);
        }
    }
}
