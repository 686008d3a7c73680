using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Fax
{
    /// <summary>
    /// FaxJobWrapper extends <c>FaxJob</c> with display attributes: the job number,
    /// the recipient name and the sender name.
    /// </summary>
    [Serializable]
    public class FaxJobWrapper : FaxJob
    {
        /// <summary>
        /// Inherits every FaxJob field and adds only the names shown on screens.
        /// </summary>
        public FaxJobWrapper() { }

        /// <summary>
        /// JobNumber is a string for display, separate from the integer FaxJobNumber it inherits.
        /// </summary>
        private string jobNumber;
        public string JobNumber
        {
            get { return jobNumber; }
            set { jobNumber = value; }
        }

        private string faxRecipientName;
        public string FaxRecipientName
        {
            get { return faxRecipientName; }
            set { faxRecipientName = value; }
        }

        private string faxSenderName;
        public string FaxSenderName
        {
            get { return faxSenderName; }
            set { faxSenderName = value; }
        }
    }
}
