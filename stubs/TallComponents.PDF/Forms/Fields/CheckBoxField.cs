// Stand-in for the commercial TallComponents.PDF, written from its caller (src/Dxf/PdfTextReplacer.cs),
// working through PDFsharp.
using PdfSharp.Pdf;

namespace TallComponents.PDF.Forms.Fields
{
    /// <summary>
    /// A check box field.
    /// </summary>
    public class CheckBoxField : Field
    {
        internal CheckBoxField(PdfDictionary dict, string fullName)
            : base(dict, fullName)
        {
        }

        /// <summary>
        /// Whether the box is checked.
        /// </summary>
        public CheckState CheckBoxValue
        {
            get
            {
                string value = this.Dictionary.Elements.GetName("/V");
                return value == "" || value == "/Off" ? CheckState.Off : CheckState.On;
            }
            set { this.SetState(value == CheckState.On ? OnState(this.Widgets()[0]) ?? "/Yes" : "/Off"); }
        }
    }
}
