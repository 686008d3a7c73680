using System;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// A branded short link. <c>Code</c> is the human-facing part of the URL.
    /// </summary>
    [System.Serializable]
    public class ShortLink
    {
        /// <summary>The human-facing code, e.g. "er52"; primary key.</summary>
        public string Code { get; set; }
        public ShortLinkKind Kind { get; set; }
        /// <summary>The job's LogicalId for <c>JobUpdate</c> links, or a <c>DrawingShare</c>'s Id for <c>DrawingShare</c> links.</summary>
        public Guid TargetId { get; set; }
        /// <summary>Host the short URL belongs on.</summary>
        public string Host { get; set; }
        /// <summary>Language the page should open in, or null for the default.</summary>
        public string Language { get; set; }
        /// <summary>When the link stops resolving; null means never.</summary>
        public DateTime? ExpiresOn { get; set; }
        /// <summary>
        /// Any revocation deactivates the link regardless of ExpiresOn.
        /// </summary>
        public DateTime? RevokedOn { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid? CreatedByLogicalId { get; set; }
        public int HitCount { get; set; }
        public DateTime? FirstHitOn { get; set; }
        public DateTime? LastHitOn { get; set; }
        /// <summary>A link is active while it is not revoked and has not expired.</summary>
        public bool IsActive(DateTime utcNow) { return RevokedOn == null && (ExpiresOn == null || ExpiresOn.Value > utcNow); }
    }

    /// <summary>
    /// Number of short link lookups that found nothing over recent windows.
    /// </summary>
    [System.Serializable]
    public class ShortLinkMissSummary
    {
        /// <summary>
        /// MissesInWindow covers a caller-chosen window; MissesLast24Hours is a fixed 24-hour
        /// count.
        /// </summary>
        public int MissesInWindow { get; set; }
        public int MissesLast24Hours { get; set; }
    }

    /// <summary>What resolving a short link found.</summary>
    [System.Serializable]
    public class ShortLinkResolution
    {
        public ShortLinkResolutionStatus Status { get; set; }
        public ShortLinkKind Kind { get; set; }
        public Guid TargetId { get; set; }
        /// <summary>The job's LogicalId, for <c>JobUpdate</c> links.</summary>
        public Guid JobLogicalId { get; set; }
        /// <summary>The <c>DrawingShare</c>'s Id, for <c>DrawingShare</c> links.</summary>
        public Guid? DrawingShareId { get; set; }
        public string Language { get; set; }
        /// <summary>
        /// The expiry that actually applies to the resolved link; null means it does not expire.
        /// </summary>
        public DateTime? EffectiveExpiresOn { get; set; }
    }
}
