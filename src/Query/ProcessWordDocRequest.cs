/*
 * Serializable request that carries a session id, a job, an input document and a 3D drawing.
 * Boolean flags choose whether to create a PDF, whether to save to the job, and which sections to
 * include. Every flag defaults to false.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Query
{
    [Serializable]
    public class ProcessWordDocRequest
    {
        public byte[] SessionId { get; set; }
        public Job Job { get; set; }
        public FileNode InputDocument { get; set; }
        public FileNode Drawing3D { get; set; }
        public bool CreatePdf { get; set; }
        public bool SaveToJob { get; set; }
        public bool IncludeApprovalDrawings { get; set; }
        public bool Include3D { get; set; }
        public bool IncludeColorChart { get; set; }
        public bool IncludeCodeVerification { get; set; }
        public bool IncludeBankWire { get; set; }
        public bool IncludeCreditCard { get; set; }

        public ProcessWordDocRequest()
        {
        }
    }
}
