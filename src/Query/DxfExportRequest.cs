/*
 * Serializable request that pairs a session identifier byte array with a Job for a DXF export.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using ALTENOR.Data.Business;

namespace ALTENOR.Query
{
    [Serializable]
    public class DxfExportRequest
    {
        public byte[] SessionId { get; set; }
        public Job Job { get; set; }

        public DxfExportRequest()
        {
        }
    }
}
