/*
 * Job board statuses, each with display text and a category attribute, plus the category enum they
 * use. Each status sits in a numeric band for its category: estimating from 10 to 65, approval
 * drawings from 110 to 140, detailing from 1005 to 1010. The gaps let a status slot between
 * neighbours without renumbering, as EstimatingNeedsSalesInput at 65 does between 60 and 110.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    [TypeConverter(typeof (EnumDescriptionTypeConverter))]
    public enum JobBoardStatus
    {
        [Description("None")] None = 0,

        [Description("Estimate Requested")][JobBoardStatusCategory(JobBoardStatusCategory.Estimating)] EstimatingRequested = 10,
        [Description("Estimating")][JobBoardStatusCategory(JobBoardStatusCategory.Estimating)] EstimatingActive = 20,
        [Description("Manager Review")][JobBoardStatusCategory(JobBoardStatusCategory.Estimating)] EstimatingManagerReview = 30,
        [Description("Quote Ready for Sales")][JobBoardStatusCategory(JobBoardStatusCategory.Estimating)] EstimatingQuoteReadyForSales = 40,
        [Description("Quote Sent to Customer")][JobBoardStatusCategory(JobBoardStatusCategory.Estimating)] EstimatingQuoteSentToCustomer = 50,
        [Description("Needs Revision")][JobBoardStatusCategory(JobBoardStatusCategory.Estimating)] EstimatingNeedsRevision = 60,
        /// <summary>
        /// Has the same Description as DetailingNeedsSalesInput, so the text alone does not tell
        /// the two apart; the category attribute does.
        /// </summary>
        [Description("Needs Sales Input")][JobBoardStatusCategory(JobBoardStatusCategory.Estimating)] EstimatingNeedsSalesInput = 65,

        [Description("Requested from Engineering")][JobBoardStatusCategory(JobBoardStatusCategory.ApprovalDrawings)] ApprovalDrawingsRequestedFromEngineering = 110,
        [Description("Active")][JobBoardStatusCategory(JobBoardStatusCategory.ApprovalDrawings)] ApprovalDrawingsActive = 120,
        [Description("Review")][JobBoardStatusCategory(JobBoardStatusCategory.ApprovalDrawings)] ApprovalDrawingsReview = 130,
        [Description("Released to Operations")][JobBoardStatusCategory(JobBoardStatusCategory.ApprovalDrawings)] ApprovalDrawingsReleasedToOperations = 140,

        [Description("Job Prep")][JobBoardStatusCategory(JobBoardStatusCategory.Detailing)] DetailingJobPrep = 1005,
        [Description("Needs Sales Input")][JobBoardStatusCategory(JobBoardStatusCategory.Detailing)] DetailingNeedsSalesInput = 1007,
        [Description("Pending")][JobBoardStatusCategory(JobBoardStatusCategory.Detailing)] DetailingPending = 1010,
    }

    /// <summary>
    /// Category values equal a status in their band. 10 and 110 match the first Estimating and
    /// ApprovalDrawings statuses, but Detailing's 1010 matches DetailingPending, not
    /// DetailingJobPrep at 1005.
    /// </summary>
    public enum JobBoardStatusCategory
    {
        None = 0,
        Estimating = 10,
        ApprovalDrawings = 110,
        Detailing = 1010
    }
}
