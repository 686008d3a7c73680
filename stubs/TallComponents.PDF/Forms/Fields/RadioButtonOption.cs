// Stand-in for the commercial TallComponents.PDF, written from its caller (src/Dxf/PdfTextReplacer.cs),
// working through PDFsharp.
namespace TallComponents.PDF.Forms.Fields
{
    /// <summary>
    /// One choice of a radio button field: the "on" state of one of its buttons.
    /// </summary>
    public class RadioButtonOption
    {
        internal RadioButtonOption(string state)
        {
            this.State = state;
        }

        internal string State { get; }
    }
}
