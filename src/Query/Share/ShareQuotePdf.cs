/*
 * A file name with its content held as raw bytes.
 */
using System;

namespace ALTENOR.Query.Share
{
    [Serializable]
    public class ShareQuotePdf
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
    }
}
