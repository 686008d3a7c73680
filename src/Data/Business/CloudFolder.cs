/*
 * Describes a folder with its job, company, owner, links and files, and derives its latest change
 * from those files. LastModifiedOn and LastModifiedBy both look for the greatest ModifiedOn in
 * Files and return a fallback when the list is null or empty.
 */
namespace ALTENOR.Data.Business {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Represents a folder in the cloud storage system
    /// </summary>
    [Serializable]
    public class CloudFolder {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid CreatedBy { get; set; }
        public Guid? OwnedBy { get; set; }
        public Guid JobLogicalId { get; set; }
        public IList<CloudFile> Files { get; set; }
        public Guid CompanyId { get; set; }
        public string BomUrl { get; set; }
        public string AssemblyUrl { get; set; }

        public DateTime LastModifiedOn {
            get {
                // The guard is needed because Max on an empty sequence throws
                // InvalidOperationException; null or empty Files yields DateTime.MinValue with
                // Unspecified kind.
                if (Files == null || !Files.Any())
                    return DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Unspecified);
                return Files.Max(x => x.ModifiedOn);
            }
        }

        public Guid? LastModifiedBy {
            get {
                if (Files == null || !Files.Any())
                    return null;

                // Sorting newest first and taking the first picks the latest file;
                // OrderByDescending is stable, so among files with equal ModifiedOn the one listed
                // earliest in Files wins.
                var file = Files
                    .OrderByDescending(x => x.ModifiedOn)
                    .FirstOrDefault();
                return file?.ModifiedBy;
            }
        }
    }
}
