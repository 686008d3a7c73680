/*
 * Carries a cover letter's file name and bytes, with a content type that defaults to
 * "application/pdf".
 */
using System;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class CoverLetterDto
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
        public string ContentType { get; set; } = "application/pdf";
    }
}
