/*
 * Lists the PDF components to combine, with a prefix for the output file name.
 */
using System;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class PdfComposeRequest
    {
        public PdfComponentDto[] Components { get; set; }
        public string FileNamePrefix { get; set; }
    }
}
