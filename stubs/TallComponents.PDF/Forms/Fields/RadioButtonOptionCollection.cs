// Stand-in for the commercial TallComponents.PDF, written from its caller (src/Dxf/PdfTextReplacer.cs),
// working through PDFsharp.
using System.Collections.Generic;

namespace TallComponents.PDF.Forms.Fields
{
    /// <summary>
    /// The choices of a radio button field, in the order of its buttons.
    /// </summary>
    public class RadioButtonOptionCollection
    {
        internal RadioButtonOptionCollection(List<RadioButtonOption> options)
        {
            this.options = options;
        }

        /// <summary>
        /// The choice at the index; throws ArgumentOutOfRangeException past the end.
        /// </summary>
        public RadioButtonOption this[int index]
        {
            get { return this.options[index]; }
        }

        private readonly List<RadioButtonOption> options;
    }
}
