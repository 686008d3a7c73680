// Stand-in for the commercial TallComponents.PDF, written from its caller (src/Dxf/PdfTextReplacer.cs),
// working through PDFsharp.
using PdfSharp.Pdf;

namespace TallComponents.PDF.Forms.Fields
{
    /// <summary>
    /// A text field.
    /// </summary>
    public class TextField : Field
    {
        internal TextField(PdfDictionary dict, string fullName)
            : base(dict, fullName)
        {
        }

        /// <summary>
        /// The text of the field. Setting it asks viewers to draw the form's fields anew.
        /// </summary>
        public string Value
        {
            get { return this.Dictionary.Elements.GetString("/V"); }
            set
            {
                this.Dictionary.Elements.SetString("/V", value);
                this.Dictionary.Owner.Internals.Catalog.Elements.GetDictionary("/AcroForm").Elements.SetBoolean("/NeedAppearances", true);
            }
        }
    }
}
