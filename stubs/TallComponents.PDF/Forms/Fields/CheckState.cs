// Stand-in for the commercial TallComponents.PDF, written from its caller (src/Dxf/PdfTextReplacer.cs),
// working through PDFsharp.
namespace TallComponents.PDF.Forms.Fields
{
    /// <summary>
    /// The state of a check box.
    /// </summary>
    public enum CheckState
    {
        /// <summary>Not checked (the default).</summary>
        Off,
        /// <summary>Checked.</summary>
        On
    }
}
