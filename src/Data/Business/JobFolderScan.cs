namespace ALTENOR.Data.Business {
    using System;

    /// <summary>
    /// Represents a record of a folder that has been scanned on a specific machine.
    /// This is used to track which job folders have already been processed to avoid
    /// creating duplicate plan room requests.
    /// </summary>
    [Serializable]
    public class JobFolderScan {
        /// <summary>
        /// Gets or sets the unique identifier for this scan record.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the machine name where the scan occurred.
        /// </summary>
        public string MachineName { get; set; }

        /// <summary>
        /// Gets or sets the full path to the scanned folder.
        /// </summary>
        public string FolderName { get; set; }

        /// <summary>
        /// Gets or sets the folder path (same as FolderName for compatibility).
        /// </summary>
        public string FolderPath { get; set; }

        /// <summary>
        /// Gets or sets the last modification date of the folder when it was scanned.
        /// This is used to detect if the folder has been modified since the last scan.
        /// </summary>
        public DateTime LastModified { get; set; }

        /// <summary>
        /// Gets or sets the date/time when this record was created.
        /// </summary>
        public DateTime LastScanned { get; set; }
    }
}
