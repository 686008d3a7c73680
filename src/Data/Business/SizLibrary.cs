/*
 * Serializable named library with creation audit fields, nullable modification fields and its list
 * of SizLibraryFile items.
 */
using System;

namespace ALTENOR.Data.Business {

    [Serializable]
    public class SizLibrary {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Guid CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid? ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public System.Collections.Generic.IList<SizLibraryFile> SizLibraryFiles { get; set; }
    }
}
