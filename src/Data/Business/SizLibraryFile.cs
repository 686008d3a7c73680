/*
 * Serializable file entry holding a name and raw byte content, along with its LibraryId and
 * creation audit fields.
 */
using System;

namespace ALTENOR.Data.Business {

    [Serializable]
    public class SizLibraryFile {
        public Guid Id { get; set; }
        public Guid LibraryId { get; set; }
        public string FileName { get; set; }
        public byte[] Content { get; set; }
        public Guid CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
