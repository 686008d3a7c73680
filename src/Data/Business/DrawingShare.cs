using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
    /// <summary>A review package of a job's drawings, shared through a link.</summary>
    [Serializable]
    public class DrawingShare
    {
        /// <summary>
        /// Files starts as an empty list, so callers can add drawings without a null check.
        /// </summary>
        public DrawingShare()
        {
            Files = new List<DrawingShareFile>();
        }

        public Guid Id { get; set; }

        /// <summary>The JobLogicalId of the job the drawings belong to.</summary>
        public Guid JobLogicalId { get; set; }

        public DrawingShareAudience Audience { get; set; }

        /// <summary>A note about what the link is for, e.g. "Customer drawings".</summary>
        public string Label { get; set; }

        public DateTime ExpiresOn { get; set; }

        /// <summary>When the link was revoked early; null if it was not.</summary>
        public DateTime? RevokedOn { get; set; }

        public DateTime CreatedOn { get; set; }

        public Guid? CreatedByLogicalId { get; set; }
        public string CreatedByFullName { get; set; }

        /// <summary>First time anyone opened the share page; null means nobody has.</summary>
        public DateTime? FirstViewedOn { get; set; }

        /// <summary>Last time anyone opened the share page; null means nobody has.</summary>
        public DateTime? LastViewedOn { get; set; }

        /// <summary>
        /// ViewCount is kept alongside FirstViewedOn and LastViewedOn; a count of zero goes with
        /// both being null.
        /// </summary>
        public int ViewCount { get; set; }

        /// <summary>The highest annotation number used so far.</summary>
        public int LastAnnotationNumber { get; set; }

        /// <summary>The drawings covered, each with the position it is shown in.</summary>
        public List<DrawingShareFile> Files { get; set; }

        // Display-only values returned alongside a list of shares.
        public string JobNumber { get; set; }
        /// <summary>
        /// ProjectName and AnnotationCount belong with the display-only values above, not with the
        /// stored share.
        /// </summary>
        public string ProjectName { get; set; }
        public int AnnotationCount { get; set; }

        public bool IsActive(DateTime utcNow)
        {
            // Active only when not revoked and strictly before expiry; at the exact expiry instant
            // the share is inactive. Pass UTC time.
            return RevokedOn == null && ExpiresOn > utcNow;
        }
    }

    /// <summary>One review pin, note, or thumbs decision left on a shared drawing.</summary>
    [Serializable]
    public class DrawingShareAnnotation
    {
        public Guid Id { get; set; }

        public Guid DrawingShareId { get; set; }
        public Guid CloudFileId { get; set; }
        public DrawingShareAnnotationKind Kind { get; set; }

        /// <summary>The pin's label number.</summary>
        public int Number { get; set; }

        /// <summary>The name the reviewer typed on the share page.</summary>
        public string AuthorName { get; set; }

        /// <summary>The reviewer's note.</summary>
        public string Body { get; set; }

        /// <summary>Where the marker sits on the drawing; null when there is none.</summary>
        public string Geometry { get; set; }

        public DateTime CreatedOn { get; set; }

        /// <summary>Set when the annotation is cleared.</summary>
        public DateTime? DeletedOn { get; set; }
    }

    /// <summary>One drawing covered by a share link, and where it appears in the package.</summary>
    [Serializable]
    public class DrawingShareFile
    {
        public Guid Id { get; set; }
        public Guid DrawingShareId { get; set; }
        public Guid CloudFileId { get; set; }

        /// <summary>The position the drawing is shown in.</summary>
        public int SortOrder { get; set; }

        public string FileName { get; set; }

        /// <summary>The drawing's path under the job's drawings folder.</summary>
        public string RelativePath { get; set; }
    }
}
