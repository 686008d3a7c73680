/*
 * Holds a job preparation form, its state and its child rows. The form carries its identity,
 * status, who created, modified and submitted it and when, many answer properties, and three child
 * lists of buildings, documents and list items. Most answers are nullable bools, enums or ints, so
 * an unset answer is distinct from false or zero. Each child type points back to its form through
 * JobPrepFormId. Two small types hold a pending-items summary row and a flag for validation.
 */
namespace ALTENOR.Data.Business {

    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A Job Prep Form and its state, with its buildings, documents and list items.
    /// </summary>
    [Serializable]
    public class JobPrepForm {
        /// <summary>
        /// Child lists start empty so callers can add rows without null checks, though their public
        /// setters can still replace them with null.
        /// </summary>
        public JobPrepForm() {
            this.Buildings = new List<JobPrepFormBuilding>();
            this.Documents = new List<JobPrepFormDocument>();
            this.ListItems = new List<JobPrepFormListItem>();
        }

        // Identity + state machine
        public Guid Id { get; set; }
        public Guid JobLogicalId { get; set; }
        public JobPrepFormStatus Status { get; set; }
        public Guid? CertifiedJobTId { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid? CreatedByLogicalId { get; set; }
        public string CreatedByFullName { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public Guid? ModifiedByLogicalId { get; set; }
        public string ModifiedByFullName { get; set; }
        public DateTime? SubmittedOn { get; set; }
        public Guid? SubmittedByLogicalId { get; set; }
        public string SubmittedByFullName { get; set; }
        /// <summary>
        /// Kept apart from SubmittedOn, which has its own set of submitter fields alongside it.
        /// </summary>
        public DateTime? FirstSubmittedOn { get; set; }

        // Project build-out.
        public string SecondContactPhone { get; set; }
        public bool? PricingIsCurrent { get; set; }
        public bool? HasSpecialDates { get; set; }
        public string SpecialDatesText { get; set; }
        public bool? HasRidgeVent { get; set; }
        public int? RidgeVentColor { get; set; }

        // Backup / miscellaneous disclaimers.
        public bool? IsAttachingToExistingBuilding { get; set; }
        public bool? VendorsSameAcrossBuildings { get; set; }
        public bool? SalesTaxIncluded { get; set; }
        public bool? BuyingDoorsLocally { get; set; }
        public bool? DoorsDisclaimerOnPo { get; set; }
        public string ExtraItemsNote { get; set; }
        public bool? HasNotesToDetailing { get; set; }
        public string NotesToDetailing { get; set; }
        public bool? HasPlans { get; set; }
        public string AddendaThroughNumber { get; set; }

        // E&A.
        public bool ExclusionsNone { get; set; }
        public bool AssumptionsNone { get; set; }
        public string SealState { get; set; }
        public string ProductApproval { get; set; }
        public string AccreditationRequirement { get; set; }
        public string CoatingCorrosionRequirement { get; set; }
        public string CodeEditionsText { get; set; }
        /// <summary>
        /// Nullable enums so that no chosen party is distinct from the enum's zero value.
        /// </summary>
        public JobPrepResponsibleParty? RoofCurbsFurnishedBy { get; set; }
        public JobPrepResponsibleParty? FoundationAnchorBoltsBy { get; set; }
        /// <summary>
        /// ReactionDateCommitted defaults to false, and ReactionDate stays null until set; nothing
        /// here ties the two together.
        /// </summary>
        public bool ReactionDateCommitted { get; set; }
        public DateTime? ReactionDate { get; set; }

        // Child collections.
        public List<JobPrepFormBuilding> Buildings { get; set; }
        public List<JobPrepFormDocument> Documents { get; set; }
        public List<JobPrepFormListItem> ListItems { get; set; }
    }

    [Serializable]
    public class JobPrepFormBuilding {
        public Guid Id { get; set; }
        /// <summary>
        /// Links each building to its parent form's Id; nothing here checks that it matches the
        /// form whose Buildings list holds the row.
        /// </summary>
        public Guid JobPrepFormId { get; set; }
        /// <summary>
        /// A byte, so the index ranges from 0 to 255; in an unchecked context a cast from a larger
        /// int wraps, e.g. (byte)256 gives 0.
        /// </summary>
        public byte CollectionIndex { get; set; }
        public string BuildingLabel { get; set; }
        public FoundationType? FoundationType { get; set; }
        public bool? HasElevatedWalls { get; set; }
        public string ElevatedWallsReason { get; set; }
        public bool? HasFieldLocatedOpenings { get; set; }
        public bool? WindFramingAccountedFor { get; set; }
        public string WindowSizesText { get; set; }
        public bool? HasInsetBaySkirt { get; set; }
        public bool? HasLeanTo { get; set; }
        public RoofPanelType? RoofPanelType { get; set; }
        public bool? StandingSeamPricingCurrent { get; set; }
    }

    [Serializable]
    public class JobPrepFormDocument {
        public Guid Id { get; set; }
        public Guid JobPrepFormId { get; set; }
        public JobPrepDocumentCategory Category { get; set; }
        public JobPrepDocumentKind Kind { get; set; }
        public string FileName { get; set; }
        public string Url { get; set; }
        public string Label { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid? CreatedByLogicalId { get; set; }
        public string CreatedByFullName { get; set; }
    }

    [Serializable]
    public class JobPrepFormListItem {
        public Guid Id { get; set; }
        public Guid JobPrepFormId { get; set; }
        public JobPrepListType ListType { get; set; }
        public int SortOrder { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// RfiStatus and the Answered fields are nullable, so an item with no status or answer
        /// leaves them null.
        /// </summary>
        public JobPrepRfiStatus? RfiStatus { get; set; }
        public string Answer { get; set; }
        public DateTime? AnsweredOn { get; set; }
        public Guid? AnsweredByLogicalId { get; set; }
        public string AnsweredByFullName { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    /// <summary>
    /// Summary row for the "Job Prep Pending Items" dashboard/notification.
    /// </summary>
    [Serializable]
    public class JobPrepFormPendingItem {
        public Guid Id { get; set; }
        public Guid JobLogicalId { get; set; }
        public string JobNumber { get; set; }
        public string CustomerName { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }

    /// <summary>
    /// Context used when validating a job prep form.
    /// </summary>
    [Serializable]
    public class JobPrepFormValidationContext {
        public bool CustomerHasOtherBuildings { get; set; }
    }
}
