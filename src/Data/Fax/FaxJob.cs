/*
 * Records one fax job: its number, fax server id, last reported status, optional cover page with
 * subject and notes, the file, recipient, sender, fax number and send time. It has no constructor,
 * so an unset Guid is Guid.Empty, strings and the file are null and sentDate is DateTime.MinValue.
 * FaxJobWrapper extends it with display names.
 */
using System;
using ALTENOR.Data.Business;
using ALTENOR.Data.ExchangeServer;

namespace ALTENOR.Data.Fax
{
    /// <summary>
    /// Summary description for FaxJob.
    /// </summary>
    [Serializable]
    public class FaxJob: IIdentifiable
    {
        private Guid id;
        /// <summary>
        /// Both an Id and a FaxJobLogicalId exist; nothing here ties one to the other.
        /// </summary>
        private int faxJobNumber;
        private Guid faxServerId;
        /// <summary>
        /// Kept as free text; no values are enforced here.
        /// </summary>
        private string lastStatus;
        /// <summary>
        /// Nullable unlike the other ids, so a job can have no cover page id at all rather than
        /// Guid.Empty.
        /// </summary>
        private Guid? faxCoverPageId;
        private Guid faxJobLogicalId;
        /// <summary>
        /// Holds the FileNode object itself, not just its id.
        /// </summary>
        private FileNode faxFile;
        private Guid faxRecipientId;
        private Guid faxSenderId;
        private DateTime sentDate;
        private string faxNumber;
        private string coverPageSubject;
        private string coverPageNotes;

        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        public int FaxJobNumber
        {
            get { return faxJobNumber; }
            set { faxJobNumber = value; }
        }

        public Guid FaxServerId
        {
            get { return faxServerId; }
            set { faxServerId = value; }
        }

        public string LastStatus
        {
            get { return lastStatus; }
            set { lastStatus = value; }
        }

        public Guid? FaxCoverPageId
        {
            get { return faxCoverPageId; }
            set { faxCoverPageId = value; }
        }

        public Guid FaxJobLogicalId
        {
            get { return faxJobLogicalId; }
            set { faxJobLogicalId = value; }
        }

        public FileNode FaxFile
        {
            get { return faxFile; }
            set { faxFile = value; }
        }

        public Guid FaxRecipientId
        {
            get { return faxRecipientId; }
            set { faxRecipientId = value; }
        }

        public Guid FaxSenderId
        {
            get { return faxSenderId; }
            set { faxSenderId = value; }
        }

        public DateTime SentDate
        {
            get { return sentDate; }
            set { sentDate = value; }
        }

        public string FaxNumber
        {
            get { return faxNumber; }
            set { faxNumber = value; }
        }

        public string CoverPageSubject
        {
            get { return coverPageSubject; }
            set { coverPageSubject = value; }
        }

        public string CoverPageNotes
        {
            get { return coverPageNotes; }
            set { coverPageNotes = value; }
        }
    }
}
