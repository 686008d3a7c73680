/*
 * Records a typed prompt submitted for a job, who submitted it and when, the prompt text and its
 * output, and an optional completion time and completing user.
 */
namespace ALTENOR.Data.Business {
    using System;

    [Serializable]
    public class PromptRequest {
        public Guid Id { get; set; }
        public Guid JobLogicalId { get; set; }
        public string PromptType { get; set; }
        public DateTime SubmittedDate { get; set; }
        public Guid SubmittedBy { get; set; }
        public DateTime? CompletedAt { get; set; }
        public Guid? CompletedBy { get; set; }
        public string Prompt { get; set; }
        public string PromptOutput { get; set; }
    }
}
