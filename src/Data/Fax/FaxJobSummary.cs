/*
 * Carries four fields of a fax job, namely id, job number, server id and last status, under the
 * same property names as FaxJob. Its constructor is empty, so unset values are Guid.Empty, zero
 * and null. Unlike FaxJob it does not implement IIdentifiable.
 */
using System;

namespace ALTENOR.Data.Fax
{
    /// <summary>
    /// Summary description for FaxJobSummary.
    /// </summary>
    [Serializable]
    public class FaxJobSummary
    {
        public FaxJobSummary()
        {
        }

        private Guid id;
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        private int faxjobNumber;
        public int FaxJobNumber
        {
            get { return faxjobNumber; }
            set { faxjobNumber = value; }
        }

        private Guid faxServerId;
        public Guid FaxServerId
        {
            get { return faxServerId; }
            set { faxServerId = value; }
        }

        private string lastStatus;
        public string LastStatus
        {
            get { return lastStatus; }
            set { lastStatus = value; }
        }
    }
}
