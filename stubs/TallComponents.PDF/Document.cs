// Stand-in for the commercial TallComponents.PDF, written from its caller (src/Dxf/PdfTextReplacer.cs),
// working through PDFsharp.
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using TallComponents.PDF.Forms.Fields;

namespace TallComponents.PDF
{
    /// <summary>
    /// A PDF document read from a stream, whose form fields can be filled and which can be written out again.
    /// </summary>
    public class Document
    {
        /// <summary>
        /// Reads the document from the stream.
        /// </summary>
        public Document(Stream stream)
        {
            this.pdf = PdfReader.Open(stream, PdfDocumentOpenMode.Modify);
            this.fields = new FieldCollection(this.pdf);
        }

        /// <summary>
        /// The terminal form fields of the document, an empty collection if it has no form.
        /// </summary>
        public FieldCollection Fields
        {
            get { return this.fields; }
        }

        /// <summary>
        /// Writes the document with its field values to the stream, leaving the stream open and at its end.
        /// </summary>
        public void Write(Stream stream)
        {
            this.pdf.Save(stream, false);
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.End);
            }
        }

        private readonly PdfDocument pdf;
        private readonly FieldCollection fields;
    }
}
