/*
 * Holds one mail attachment as raw bytes with its media type and file name, in a serializable
 * form.
 */
using System;

namespace ALTENOR.Data.ExchangeServer
{
    /// <summary>
    /// Summary description for SerialMailAttachment.
    /// </summary>
    [Serializable]
    public class SerialMailAttachment
    {
        public SerialMailAttachment()
        {
        }

        public SerialMailAttachment(byte[] buffer, string mediaType, string fileName)
        {
            // Stores the array reference given, not a copy.
            Buffer = buffer;
            MediaType = mediaType;
            FileName = fileName;
        }

        public byte[] Buffer { get; set; }
        public string MediaType { get; set; }
        public string FileName { get; set; }
    }
}
