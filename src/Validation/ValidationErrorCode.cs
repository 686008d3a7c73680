/*
 * Numeric validation error codes, assigned explicitly from one upward. Comments near the end group
 * them into framed opening, building hierarchy, snow load and lean-to parameter sections. Because
 * every value is explicit, reordering or inserting members leaves each code's number unchanged.
 * The highest assigned number is 81, so 82 is the next unused value.
 */
namespace ALTENOR.Validation
{
    public enum ValidationErrorCode
    {
        /// <summary>
        /// Zero is not assigned, so a default-initialized code matches no member.
        /// </summary>
        MissingJobSiteZipCode = 1,
        MissingLeadSource = 2,
        UnknownJobSiteZipCode = 3,
        OpeningTooCloseToRoof = 4,
        ClearSpanWidthExceedsMaximum = 5,
        InvalidFramedOpeningOffset = 6,
        InvalidFramedOpeningWidth = 7,
        BaseTrimRequiredWithoutSheetNotch = 8,
        BuildingCodeUnknown = 9,
        BuildingTypePartiallySheetedRequired = 10,
        BuildingTypeRoofOnlyRequired = 11,
        EndWallBayWidthExceedsMaximum = 12,
        CraneTooHigh = 13,
        InteriorColumnsConflictWithCrane = 14,
        CraneTooWide = 15,
        StateRequiresStrongerWindFraming = 16,
        InvalidInteriorColumnPosition = 17,
        HangarDoorTooWide = 18,
        OneSideWallBayBuildingWindFramingRestricted = 19,
        TwoSideWallBayBuildingWindFramingRestricted = 20,
        ParapetNoValleysAllowed = 21,
        SteppedParapetTooLow = 22,
        NormalParapetTooLow = 23,
        ParapetBelowEave = 24,
        ParapetRoofIntersectionTooCloseToPeak = 25,
        NormalBelowPeakParapetTooLow = 26,
        ParapetTooHigh = 27,
        ParapetIllegalStartBayIndex = 28,
        AllBaysOpenNotAllowed = 29,
        PanelShearNotAllowedOnRoofOnly = 30,
        WindColumnTooHigh = 31,
        DoorModelNotAvailable = 32,
        PartitionWallOutsideBuilding = 33,
        MezzanineOutsideBuilding = 34,
        MezzanineTooHigh = 35,
        MezzanineOverlapping = 36,
        BaseConditionMustBeChannelIfUsingAWallLiner = 37,
        NoGutterOnSteepRoof = 38,
        PanelShearNotAllowedOnTallSideWall = 39,
        /// <summary>
        /// Numbers 40 through 42 are skipped; no member holds them, and casting them to this enum
        /// gives unnamed values.
        /// </summary>
        InsufficientGirts = 43,
        OutOfRatioBuildingEndWallMustBeRigid = 44,
        RoofOnlyEndWallMustBeRigid = 45,
        RoofOnlySideWallMustHavePortalFrame = 46,
        NotEnclosedHighWindEndWallMustBeRigid = 47,
        InactiveBuildingCode = 48,
        InactiveBuildingCodeUpdate = 49,
        HotRolledWidthExceedsMaximum = 50,
        HotRolledRafterColumnMismatch = 51,
        EaveExtTooLongForHighSnowLoad = 52,
        EaveExtTooLongForMidSnowLoad = 53,
        AllBaysHaveOpeningsShouldUseStrongerFramingType = 54,
        EndWallMustBeRigidForOversizeOpenings = 55,
        JobSiteZipCodeOutsideDealerRange = 56,
        /// <summary>
        /// These location load names resemble FallbackReason members such as InvalidInput and
        /// GeocodePartialMatch, but no mapping between the two is declared here.
        /// </summary>
        JobLocationLoadInvalidInput = 57,
        JobLocationLoadGeocodeFallback = 58,
        JobLocationLoadGeocodePartialMatch = 59,
        JobLocationLoadAsceFallback = 60,
        JobLocationLoadSpecialCondition = 61,

        // Framed opening validation
        FramedOpeningsOverlap = 62,
        /// <summary>
        /// Belongs with FramedOpeningsOverlap at 62 under the framed opening section.
        /// </summary>
        StackedOpeningColumnsTooClose = 63,

        // Building hierarchy/dependency validation
        NoBuildingsDefined = 64,
        /// <summary>
        /// The hierarchy section runs from 64 to 77 and covers main, parent and attached building
        /// rules.
        /// </summary>
        NoMainBuildingDefined = 65,
        CannotRemoveLastBuilding = 66,
        BuildingHasDependencies = 67,
        InvalidParentBuilding = 68,
        MultipleMainBuildingsNotAllowed = 69,
        BuildingHierarchyTooDeep = 70,
        CannotChangeLastMainBuilding = 71,
        AttachedBuildingOutsideParent = 72,
        AttachedBuildingOverlapping = 73,
        AttachedBuildingInvalidPosition = 74,
        /// <summary>
        /// These lean-to hierarchy codes are separate from the lean-to parameter codes at 79 to 81.
        /// </summary>
        LeanToHighEaveExceedsParentWallEave = 75,
        LeanToFrameOverlapsParentOpening = 76,
        WrappedCornerEaveClearanceTooLow = 77,

        // Snow load
        JobSnowLoadCaseStudyEstimate = 78,

        // Lean-to parameter validations
        LeanToSidewallLengthBelowMinimum = 79,
        /// <summary>
        /// The lean-to parameter codes run from 79 to 81, the highest value in the enum.
        /// </summary>
        LeanToEndwallOffsetBelowMinimum = 80,
        LeanToEndwallSpanBelowMinimum = 81
    }
}
