/*
 * Holds a request for an estimate and/or proposal drawings on a job, with its timeline,
 * salesperson, email subject and body. It also keeps a list of add-on jobs, each with its own
 * location, notes and number.
 */
using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
    [Serializable]
    public class ProposalDrawingsRequest : IIdentifiable
    {
        public Guid Id { get; set; }
        public DateTime CreateDateTime { get; set; }
        /// <summary>
        /// The later stages are nullable and stay null until set; only CreateDateTime is a
        /// non-nullable time.
        /// </summary>
        public DateTime? ProcessDateTime { get; set; }
        public DateTime? CompleteDateTime { get; set; }
        public DateTime? SentDateTime { get; set; }
        public bool RequestEstimate { get; set; }
        public bool RequestProposalDrawing { get; set; }
        public bool SendAutomatically { get; set; }
        public string Notes { get; set; }
        public Guid SalesPersonLogicalId { get; set; }
        public Guid JobLogicalId { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        public List<ProposalDrawingsRequestAddonJob> AddonJobs { get; set; }

        public ProposalDrawingsRequest()
        {
            // AddonJobs starts empty rather than null, so it can be appended to right away.
            this.AddonJobs = new List<ProposalDrawingsRequestAddonJob>();
        }
    }

    [Serializable]
    public class ProposalDrawingsRequestAddonJob
    {
        public Guid JobLogicalId { get; set; }
        public ProposalDrawingJobLocation Location { get; set; }
        public string Notes { get; set; }
        public string JobNumber { get; set; }
    }
}
