/*
 * Pairs a rule id and building id with a description, optionally tied to a job; all three strings
 * default to empty, not null.
 */
namespace ALTENOR.Data.Business {

    using System;

    [Serializable]
    public class OverrideRule {
        public Guid? JobLogicalId { get; set; }
        public string Description { get; set; } = string.Empty;
        public string RuleId { get; set; } = string.Empty;
        public string BuildingId { get; set; } = string.Empty;
    }
}
