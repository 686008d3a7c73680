/*
 * One piece of a composed PDF: its bytes, a name, and an OrderIndex giving its position.
 */
using System;

namespace ALTENOR.Query.Quote
{
    [Serializable]
    public class PdfComponentDto
    {
        public byte[] Content { get; set; }
        public int OrderIndex { get; set; }
        public string Name { get; set; }
    }
}
