// Stand-in for the commercial TallComponents.PDF, written from its caller (src/Dxf/PdfTextReplacer.cs),
// working through PDFsharp.
using System.Collections.Generic;
using PdfSharp.Pdf;

namespace TallComponents.PDF.Forms.Fields
{
    /// <summary>
    /// A radio button group.
    /// </summary>
    public class RadioButtonField : Field
    {
        internal RadioButtonField(PdfDictionary dict, string fullName)
            : base(dict, fullName)
        {
            foreach (PdfDictionary widget in this.Widgets())
            {
                string state = OnState(widget);
                if (state != null && !this.optionList.Exists(option => option.State == state))
                {
                    this.optionList.Add(new RadioButtonOption(state));
                }
            }
            this.options = new RadioButtonOptionCollection(this.optionList);
        }

        /// <summary>
        /// The choices, one for each distinct button state.
        /// </summary>
        public RadioButtonOptionCollection Options
        {
            get { return this.options; }
        }

        /// <summary>
        /// The chosen option, or null when none is chosen. Setting it turns its button(s) on and the others off.
        /// </summary>
        public RadioButtonOption RadioButtonValue
        {
            get
            {
                string value = this.Dictionary.Elements.GetName("/V");
                return this.optionList.Find(option => option.State == value);
            }
            set { this.SetState(value.State); }
        }

        private readonly List<RadioButtonOption> optionList = new List<RadioButtonOption>();
        private readonly RadioButtonOptionCollection options;
    }
}
