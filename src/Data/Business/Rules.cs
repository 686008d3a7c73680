/*
 * Serializable record of one rule: its identifier, texts for description, explanation and
 * recommended fix, and the condition, lookup and value that decide applicability and validity. It
 * also holds severity, result and whether a fix may be applied. All fields are strings except Id
 * and IsAllowFix, and nothing here evaluates them.
 */
using System;

namespace ALTENOR.Data.Business
{
    [Serializable]
    public class Rules
    {
        public Guid Id { get; set; }
        public string RuleId { get; set; }
        public string Description { get; set; }
        public string Explanation { get; set; }
        public string RecommendedFix { get; set; }
        public string ApplicabilityCondition { get; set; }
        public string ApplicabilityLookup { get; set; }
        public string ApplicabilityValue { get; set; }
        public string ValidityCondition { get; set; }
        public string ValidityLookup { get; set; }
        public string ValidityValue { get; set; }
        public string RuleSeverity { get; set; }
        public string RuleResult { get; set; }
        public bool IsAllowFix { get; set; }        
    }
}
