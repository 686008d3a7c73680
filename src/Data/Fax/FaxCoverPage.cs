/*
 * Describes one fax cover page: a name, an enabled flag and the id of the file holding it. Clone
 * gives an independent copy.
 */
using System;

namespace ALTENOR.Data.Fax
{
    /// <summary>
    /// Summary description for FaxCoverPage.
    /// </summary>
    [Serializable]
    public class FaxCoverPage : ICloneable, IIdentifiable
    {
        public FaxCoverPage() {}

        private Guid id;
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        private string coverPageName;
        public string CoverPageName
        {
            get { return coverPageName; }
            set { coverPageName = value; }
        }

        private bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        private Guid coverPageFileId;
        public Guid CoverPageFileId
        {
            get { return coverPageFileId; }
            set { coverPageFileId = value; }
        }

        /// <summary>
        /// Creates a clone of FaxCoverPage
        /// </summary>
        /// <returns>A new FaxCoverPage containing the same data as this one.</returns>
        public object Clone()
        {
            // Copies the backing fields directly; each is a Guid, bool or immutable string, so the
            // copy shares no mutable state with the original.
            FaxCoverPage clone = new FaxCoverPage();

            clone.id = this.id;
            clone.coverPageName = this.coverPageName;
            clone.enabled = this.enabled;
            clone.coverPageFileId = this.coverPageFileId;

            // Returned as object per ICloneable, so callers cast it back to FaxCoverPage.
            return clone;
        }
    }
}
