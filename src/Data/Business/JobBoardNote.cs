namespace ALTENOR.Data.Business {

    using System;

    /// <summary>
    /// Represents a note/comment on a job board item
    /// </summary>
    [Serializable]
    public class JobBoardNote {
        public Guid Id { get; set; }
        public Guid JobBoardId { get; set; }
        /// <summary>
        /// The author's name is copied onto the note, so later name changes do not show on existing
        /// notes.
        /// </summary>
        public Guid AuthorLogicalId { get; set; }
        public string AuthorFullName { get; set; }
        public string Text { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
