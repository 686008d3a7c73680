/*
 * Checks a job, its accounting record and the Job Prep form sales filled in, and reports each gap
 * as a readable message. GetBlockers runs the private Validate steps in a fixed order over one
 * shared list, so messages come out grouped by section in that order; each step only appends, and
 * none stops the later ones. GetHandoffExceptions compares the form's per-building answers with
 * the job as it is now, pairing them by CollectionIndex through FindJobBuilding and
 * GetBuildingLabel, with GetLeanToDefault giving the job's current lean-to value. Text counts as
 * missing when it is null or only whitespace.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Presentation;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// Validates a Job Prep form against the Job for handoff to engineering. Pure logic over in-memory
    /// objects, no database access, so it is equally usable server-side and client-side.
    /// </summary>
    public static class JobPrepFormValidator
    {
        /// <summary>Returns the blockers detected now; an empty list means ready for handoff.</summary>
        public static IList<string> GetBlockers(Job job, JobAccounting jobAccounting, JobPrepForm form,
                                                JobPrepFormValidationContext context)
        {
            // Job and form are required; a null jobAccounting is allowed and is reported below as
            // not sold.
            if (job == null)
            {
                throw new ArgumentNullException("job");
            }
            if (form == null)
            {
                throw new ArgumentNullException("form");
            }
            if (context == null)
            {
                // A null context is replaced by a default one, so the vendors-across-buildings
                // question then depends on that default's CustomerHasOtherBuildings.
                context = new JobPrepFormValidationContext();
            }

            var blockers = new List<string>();
            // The steps dereference job.JobData, job.Buildings and the form's collections without
            // null checks, so those must be populated.
            ValidateJobBasics(jobAccounting, form, blockers);
            ValidateCustomerOnFile(job, blockers);
            ValidateCustomerAndDelivery(job, form, blockers);
            ValidateColors(job, form, blockers);
            ValidateLoads(job, blockers);
            ValidateBuildings(job, form, blockers);
            ValidateHangarDoorDocument(job, form, blockers);
            ValidateCommercialTerms(form, context, blockers);
            ValidateNotes(form, blockers);
            ValidatePlansSection(form, blockers);
            return blockers;
        }

        /// <summary>The human label for a job building, used in blocker messages and the form.</summary>
        public static string GetBuildingLabel(JobBuilding jobBuilding, int index)
        {
            // A null building or a blank DisplayName falls back to a 1-based name: index 0 gives
            // "Building 1", index 2 gives "Building 3".
            bool hasDisplayName = jobBuilding != null && !IsMissing(jobBuilding.DisplayName);
            return hasDisplayName ? jobBuilding.DisplayName : ("Building " + (index + 1));
        }

        /// <summary>
        /// A building has a lean-to when another building of the job that is a lean-to names it as its parent.
        /// </summary>
        public static bool GetLeanToDefault(Job job, JobBuilding jobBuilding)
        {
            // Parent links are compared by reference, so a lean-to counts only when its
            // ParentBuilding is this very object; the building itself is skipped.
            foreach (JobBuilding candidate in job.Buildings)
            {
                if (!ReferenceEquals(candidate, jobBuilding) && ReferenceEquals(candidate.ParentBuilding, jobBuilding) &&
                    candidate.Building != null && candidate.Building.IsLeanTo)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Differences between what sales answered on the form and what the job contains right now, for
        /// re-checking at handoff.
        /// </summary>
        public static IList<string> GetHandoffExceptions(Job job, JobPrepForm form)
        {
            var exceptions = new List<string>();
            // Unlike GetBlockers, null input yields an empty list instead of an exception.
            if (job == null || form == null)
            {
                return exceptions;
            }

            // When the counts differ the answers cannot be paired with buildings, so this one
            // message is returned and no per-building checks run.
            if (form.Buildings.Count != job.Buildings.Count)
            {
                exceptions.Add(string.Format("The job now has {0} building(s) but the form answered {1}.",
                                             job.Buildings.Count, form.Buildings.Count));
                return exceptions;
            }

            foreach (JobPrepFormBuilding answers in form.Buildings)
            {
                // Answers are matched by their stored CollectionIndex; an index past the end gives
                // null and the label falls back to "Building N".
                JobBuilding jobBuilding = FindJobBuilding(job, answers.CollectionIndex);
                string label = GetBuildingLabel(jobBuilding, answers.CollectionIndex);
                if (jobBuilding == null)
                {
                    exceptions.Add(string.Format("{0}: the job no longer has this building.", label));
                    continue;
                }
                // The form keeps the label seen when it was answered; an ordinal compare reports
                // any rename, even one that only changes letter case.
                if (!string.Equals(answers.BuildingLabel, label, StringComparison.Ordinal))
                {
                    exceptions.Add(string.Format("{0}: the building changed since it was answered (was \"{1}\").",
                                                 label, answers.BuildingLabel));
                }
                bool currentLeanTo = GetLeanToDefault(job, jobBuilding);
                // A lean-to question left unanswered is not compared.
                if (answers.HasLeanTo.HasValue && answers.HasLeanTo.Value != currentLeanTo)
                {
                    exceptions.Add(string.Format("{0}: sales answered lean-to \"{1}\" but the job shows \"{2}\".",
                                                 label, answers.HasLeanTo.Value ? "yes" : "no",
                                                 currentLeanTo ? "yes" : "no"));
                }
                // Compared only when the job building has a Building and sales answered the roof
                // panel; both sides are shown by their enum descriptions.
                if (jobBuilding.Building != null && answers.RoofPanelType.HasValue &&
                    answers.RoofPanelType.Value != jobBuilding.Building.RoofPanelType)
                {
                    exceptions.Add(string.Format("{0}: sales answered the roof panel as {1} but the job shows {2}.",
                                                 label, StringUtil.GetEnumDescription(answers.RoofPanelType.Value),
                                                 StringUtil.GetEnumDescription(jobBuilding.Building.RoofPanelType)));
                }
            }
            return exceptions;
        }

        private static void ValidateJobBasics(JobAccounting jobAccounting, JobPrepForm form, List<string> blockers)
        {
            // Both a missing accounting record and SoldType.NotSold block.
            if (jobAccounting == null || jobAccounting.SoldType == SoldType.NotSold)
            {
                blockers.Add("The job is not marked sold.");
            }
            // Anything but an explicit true blocks, so an unanswered question and a "no" both
            // appear here.
            if (form.PricingIsCurrent != true)
            {
                blockers.Add("Pricing is current has not been confirmed.");
            }
        }

        private static void ValidateCustomerOnFile(Job job, List<string> blockers)
        {
            Customer customer = job.Customer;
            if (customer == null)
            {
                blockers.Add("The job has no customer on file.");
                return;
            }
            // One name part on file is enough; the blocker needs both first and last name missing.
            if (IsMissing(customer.FirstName) && IsMissing(customer.LastName))
            {
                blockers.Add("The customer has no name on file.");
            }
            // Any one of the three phone numbers is enough.
            if (IsMissing(customer.Phone) && IsMissing(customer.MobilePhone) && IsMissing(customer.PhoneWork))
            {
                blockers.Add("The customer has no phone number on file.");
            }
        }

        private static void ValidateCustomerAndDelivery(Job job, JobPrepForm form, List<string> blockers)
        {
            JobData jobData = job.JobData;
            if (IsMissing(jobData.NameOnDrawings))
            {
                blockers.Add("The name to appear on drawings has not been entered.");
            }
            // Each address needs both its name and a complete address; IsCompleteAddress does not
            // require AddressLine2.
            if (IsMissing(jobData.MailingAddressName) || !IsCompleteAddress(jobData.MailingAddress))
            {
                blockers.Add("The mailing address (name and address) is not complete.");
            }
            if (IsMissing(jobData.DeliveryAddressName) || !IsCompleteAddress(jobData.DeliveryAddress))
            {
                blockers.Add("The delivery address (name and address) is not complete.");
            }
            if (IsMissing(jobData.DeliveryCell))
            {
                blockers.Add("The jobsite cell number has not been entered.");
            }
            // Tri-state answer: null is unanswered, false needs nothing more, true also needs the
            // dates described.
            if (form.HasSpecialDates == null)
            {
                blockers.Add("Whether any dates were promised for drawings or delivery has not been answered.");
            }
            else if (form.HasSpecialDates == true && IsMissing(form.SpecialDatesText))
            {
                blockers.Add("The promised dates have not been described.");
            }
        }

        private static void ValidateColors(Job job, JobPrepForm form, List<string> blockers)
        {
            JobData jobData = job.JobData;
            if (jobData.WallColor == null)
            {
                blockers.Add("A wall color has not been chosen.");
            }
            if (jobData.RoofColor == null)
            {
                blockers.Add("A roof color has not been chosen.");
            }
            if (jobData.WallTrimColor == null)
            {
                blockers.Add("A wall trim color has not been chosen.");
            }
            if (jobData.RoofTrimColor == null)
            {
                blockers.Add("A roof trim color has not been chosen.");
            }
            // The downspouts color is required only when at least one building of the job has
            // gutters.
            if (jobData.DownspoutsColor == null && JobHasGutters(job))
            {
                blockers.Add("A downspouts color has not been chosen and the building has gutters.");
            }
            if (jobData.PrimaryFramesColor == null)
            {
                blockers.Add("A primary frames color has not been chosen.");
            }
            if (jobData.SecondaryFramesColor == null)
            {
                blockers.Add("A secondary frames color has not been chosen.");
            }
            // Same tri-state pattern: a ridge vent answered yes also needs a color.
            if (form.HasRidgeVent == null)
            {
                blockers.Add("Whether the building has a ridge vent has not been answered.");
            }
            else if (form.HasRidgeVent == true && form.RidgeVentColor == null)
            {
                blockers.Add("A ridge vent color has not been chosen.");
            }
        }

        private static void ValidateLoads(Job job, List<string> blockers)
        {
            JobData jobData = job.JobData;
            // Each load value is text; a blank or whitespace-only value produces its own blocker.
            AddIfMissing(jobData.BuildingCode, "The load verification building code has not been entered.", blockers);
            AddIfMissing(jobData.Wind, "The load verification wind speed has not been entered.", blockers);
            AddIfMissing(jobData.WindExposure, "The load verification wind exposure has not been entered.", blockers);
            AddIfMissing(jobData.RoofCollateralLoad,
                         "The load verification roof collateral load has not been entered.", blockers);
            AddIfMissing(jobData.RoofLiveLoad, "The load verification roof live load has not been entered.", blockers);
            AddIfMissing(jobData.RoofDeadLoad, "The load verification roof dead load has not been entered.", blockers);
            AddIfMissing(jobData.GroundSnow, "The load verification ground snow has not been entered.", blockers);
            AddIfMissing(jobData.SeismicZone, "The load verification seismic zone has not been entered.", blockers);
        }

        private static void ValidateBuildings(Job job, JobPrepForm form, List<string> blockers)
        {
            // This question is checked regardless of the building count, and checking goes on
            // afterwards.
            if (form.IsAttachingToExistingBuilding == null)
            {
                blockers.Add("Whether the building attaches to an existing building has not been answered.");
            }
            // On a count mismatch no per-building answer is checked, since answers cannot be
            // paired with buildings; only the re-confirm message is added.
            if (form.Buildings.Count != job.Buildings.Count)
            {
                blockers.Add(string.Format(
                    "The job now has {0} building(s) but the form answered {1}; re-confirm the building answers.",
                    job.Buildings.Count, form.Buildings.Count));
                return;
            }

            for (int i = 0; i < form.Buildings.Count; i++)
            {
                JobPrepFormBuilding answers = form.Buildings[i];
                // Pairing goes by CollectionIndex, not by the loop position i, so the form's order
                // does not need to match the job's.
                JobBuilding jobBuilding = FindJobBuilding(job, answers.CollectionIndex);
                string label = GetBuildingLabel(jobBuilding, answers.CollectionIndex);
                if (jobBuilding == null)
                {
                    blockers.Add(string.Format("{0}: the job no longer has this building; re-confirm the building answers.", label));
                    continue;
                }
                // A changed label blocks, but the answers are still checked so every other gap
                // shows in the same pass.
                if (!string.Equals(answers.BuildingLabel, label, StringComparison.Ordinal))
                {
                    blockers.Add(string.Format("{0}: the building changed since it was answered (was \"{1}\"); re-confirm the building answers.", label, answers.BuildingLabel));
                }
                ValidateBuildingAnswers(jobBuilding, answers, label, blockers);
            }
        }

        private static void ValidateBuildingAnswers(JobBuilding jobBuilding, JobPrepFormBuilding answers,
                                                    string label, List<string> blockers)
        {
            if (answers.FoundationType == null)
            {
                blockers.Add(label + ": the foundation type has not been answered.");
            }
            if (answers.HasElevatedWalls == null)
            {
                blockers.Add(label + ": whether any walls are elevated has not been answered.");
            }
            else if (answers.HasElevatedWalls == true && IsMissing(answers.ElevatedWallsReason))
            {
                blockers.Add(label + ": the reason the walls are elevated has not been entered.");
            }
            if (answers.HasFieldLocatedOpenings == null)
            {
                blockers.Add(label + ": whether there are field-located framed openings has not been answered.");
            }
            else if (answers.HasFieldLocatedOpenings == true)
            {
                // Field-located openings need wind framing confirmed as true, and the opening
                // sizes recorded.
                if (answers.WindFramingAccountedFor != true)
                {
                    blockers.Add(label + ": wind framing for the field-located openings has not been confirmed.");
                }
                if (IsMissing(answers.WindowSizesText))
                {
                    blockers.Add(label + ": the field-located opening sizes have not been recorded.");
                }
            }
            // Only that the lean-to was answered is checked here; agreement with the job is left
            // to GetHandoffExceptions.
            if (answers.HasLeanTo == null)
            {
                blockers.Add(label + ": the lean-to answer has not been given.");
            }
            if (answers.RoofPanelType == null)
            {
                blockers.Add(label + ": the roof panel type has not been answered.");
            }
            else if (answers.RoofPanelType == RoofPanelType.SSR24 && answers.StandingSeamPricingCurrent != true)
            {
                blockers.Add(label + ": standing seam pricing has not been confirmed as current.");
            }
            // The skirt question applies only when the building has left or right inset bays.
            if (BuildingHasInsetBays(jobBuilding) && answers.HasInsetBaySkirt == null)
            {
                blockers.Add(label + ": whether the inset bay has a skirt has not been answered.");
            }
        }

        private static void ValidateHangarDoorDocument(Job job, JobPrepForm form, List<string> blockers)
        {
            // Any hangar door in any building requires at least one attached document of the
            // HangarDoorSpecs category.
            if (JobHasHangarDoor(job) && !HasDocument(form, JobPrepDocumentCategory.HangarDoorSpecs))
            {
                blockers.Add("The job has a hangar door but no hangar door specs are attached.");
            }
        }

        private static void ValidateCommercialTerms(JobPrepForm form, JobPrepFormValidationContext context, List<string> blockers)
        {
            if (form.SalesTaxIncluded == null)
            {
                blockers.Add("Whether sales tax is included has not been answered.");
            }
            if (form.BuyingDoorsLocally == null)
            {
                blockers.Add("Whether the customer is buying doors locally has not been answered.");
            }
            else if (form.BuyingDoorsLocally == true && form.DoorsDisclaimerOnPo != true)
            {
                blockers.Add("The doors-by-others disclaimer has not been confirmed on the PO.");
            }
            // Asked only when the context says the customer has other buildings.
            if (context.CustomerHasOtherBuildings && form.VendorsSameAcrossBuildings == null)
            {
                blockers.Add("Whether the vendors are the same across the customer's buildings has not been answered.");
            }
        }

        private static void ValidateNotes(JobPrepForm form, List<string> blockers)
        {
            if (form.HasNotesToDetailing == null)
            {
                blockers.Add("Whether detailing needs to know anything has not been answered.");
            }
            else if (form.HasNotesToDetailing == true && IsMissing(form.NotesToDetailing))
            {
                blockers.Add("The notes to detailing have not been written.");
            }
        }

        private static void ValidatePlansSection(JobPrepForm form, List<string> blockers)
        {
            // The rest of the section depends on HasPlans, so an unanswered HasPlans adds one
            // blocker and skips every other plans check.
            if (form.HasPlans == null)
            {
                blockers.Add("Whether the job has plans has not been answered.");
                return;
            }
            if (form.HasPlans == false)
            {
                return; // Without plans the rest of the section does not apply.
            }
            // Either at least one list item of the type or the matching "none" flag is enough.
            if (!HasListItems(form, JobPrepListType.Exclusion) && !form.ExclusionsNone)
            {
                blockers.Add("The scope exclusions have not been listed (or marked as none).");
            }
            if (!HasListItems(form, JobPrepListType.Assumption) && !form.AssumptionsNone)
            {
                blockers.Add("The pricing assumptions have not been listed (or marked as none).");
            }
            AddIfMissing(form.SealState, "The seal state has not been entered.", blockers);
            AddIfMissing(form.ProductApproval, "The product approval requirement has not been entered.", blockers);
            AddIfMissing(form.CoatingCorrosionRequirement,
                         "The coating and corrosion requirement has not been entered.", blockers);
            if (form.RoofCurbsFurnishedBy == null)
            {
                blockers.Add("Who furnishes roof curbs and penetrations has not been answered.");
            }
            if (form.FoundationAnchorBoltsBy == null)
            {
                blockers.Add("The foundation and anchor bolt responsibility has not been answered.");
            }
            // A committed reaction date must also be entered; without the commitment the date is
            // not checked.
            if (form.ReactionDateCommitted && form.ReactionDate == null)
            {
                blockers.Add("A reaction delivery date was committed but the date has not been entered.");
            }
        }

        private static bool JobHasGutters(Job job)
        {
            foreach (JobBuilding jobBuilding in job.Buildings)
            {
                // Buildings without a Building object are skipped; the first one with gutters ends
                // the search.
                if (jobBuilding.Building != null && jobBuilding.Building.HasGutters)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool BuildingHasInsetBays(JobBuilding jobBuilding)
        {
            Building building = jobBuilding.Building;
            // A null Building counts as having no inset bays.
            return building != null && (building.NrOfLeftInsetBays > 0 || building.NrOfRightInsetBays > 0);
        }

        private static bool JobHasHangarDoor(Job job)
        {
            foreach (JobBuilding jobBuilding in job.Buildings)
            {
                Building building = jobBuilding.Building;
                if (building == null)
                {
                    continue;
                }
                foreach (EndWall endWall in building.EndWalls)
                {
                    if (endWall == null)
                    {
                        continue;
                    }
                    int wideOpeningCount;
                    int hangarDoorCount;
                    // HasWideOpening fills both counts, but only the hangar door count matters;
                    // the first end wall with one ends the search.
                    endWall.HasWideOpening(out wideOpeningCount, out hangarDoorCount);
                    if (hangarDoorCount > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private static JobBuilding FindJobBuilding(Job job, byte collectionIndex)
        {
            // The index is a byte, so it is never negative and only the upper bound needs
            // checking; out of range gives null.
            return collectionIndex < job.Buildings.Count ? job.Buildings[collectionIndex] : null;
        }

        private static bool HasDocument(JobPrepForm form, JobPrepDocumentCategory category)
        {
            // Documents are matched by category alone; any one of the category is enough.
            foreach (JobPrepFormDocument document in form.Documents)
            {
                if (document.Category == category)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool HasListItems(JobPrepForm form, JobPrepListType listType)
        {
            foreach (JobPrepFormListItem item in form.ListItems)
            {
                if (item.ListType == listType)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsCompleteAddress(Address address)
        {
            return address != null && !IsMissing(address.AddressLine1) && !IsMissing(address.City) &&
                   !IsMissing(address.State) && !IsMissing(address.ZipCode);
        }

        private static void AddIfMissing(string value, string blocker, List<string> blockers)
        {
            if (IsMissing(value))
            {
                blockers.Add(blocker);
            }
        }

        private static bool IsMissing(string value)
        {
            // Trimming makes whitespace-only text count as missing, e.g. "  " is missing but " a "
            // is not.
            return value == null || value.Trim().Length == 0;
        }
    }
}
