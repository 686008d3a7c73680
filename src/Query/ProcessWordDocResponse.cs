/*
 * Serializable response carrying the PDF and save-to-job flags, the resulting file and the changed
 * job. The two-argument constructor sets only the flags and leaves File and ChangedJob null.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Query
{
    [Serializable]
    public class ProcessWordDocResponse
    {
        public bool CreatePDF { get; set; }
        public bool SaveToJob { get; set; }
        public FileNode File { get; set; }
        public Job ChangedJob { get; set; }

        public ProcessWordDocResponse()
        {
        }

        public ProcessWordDocResponse(bool createPDF, bool saveToJob)
        {
            CreatePDF = createPDF;
            SaveToJob = saveToJob;
        }
    }
}
