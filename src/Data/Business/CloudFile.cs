/*
 * Serializable record of a stored file: its folder, who created and last modified it and when, a
 * status string, optional issue, review and check-out Guids, a path, an Md5 string, an optional
 * deleted time and a read-only flag.
 */
namespace ALTENOR.Data.Business {
    using System;

    /// <summary>
    /// Represents a file in the cloud storage system
    /// </summary>
    [Serializable]
    public class CloudFile {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Guid FolderId { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid CreatedBy { get; set; }
        /// <summary>
        /// CloudFolder takes its LastModifiedOn and LastModifiedBy from these two values on the
        /// files in its Files list.
        /// </summary>
        public DateTime ModifiedOn { get; set; }
        public Guid ModifiedBy { get; set; }
        public string Status { get; set; }
        public Guid? IssuedTo { get; set; }
        public DateTime? ReviewedOn { get; set; }
        public Guid? ReviewedBy { get; set; }
        public Guid? CheckedOutBy { get; set; }
        public string Path { get; set; }
        public string Md5 { get; set; }
        public DateTime? Deleted { get; set; }
        public bool IsReadOnly { get; set; }
    }
}
