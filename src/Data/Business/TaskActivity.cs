/*
 * Serializable entry in a task's activity trail: when it was created, its activity type, the
 * author's identifier and full name, and its text content.
 */
using System;

namespace ALTENOR.Data.Business {
    [Serializable]
    public class TaskActivity : IIdentifiable {

        public Guid Id { get; set; }
        public DateTime CreateDate { get; set; }
        public TaskActivityType TaskActivityType { get; set; }
        public Guid AuthorLogicalId { get; set; }
        public string AuthorFullName { get; set; }
        public string Content { get; set; }

    }
}
