// Stand-in for the commercial TallComponents.PDF, written from its caller (src/Dxf/PdfTextReplacer.cs),
// working through PDFsharp.
using System.Collections.Generic;
using PdfSharp.Pdf;

namespace TallComponents.PDF.Forms.Fields
{
    /// <summary>
    /// A terminal form field. Text, radio button and check box fields are the derived classes; any other kind
    /// is a plain Field.
    /// </summary>
    public class Field
    {
        internal Field(PdfDictionary dict, string fullName)
        {
            this.Dictionary = dict;
            this.fullName = fullName;
        }

        /// <summary>
        /// The partial names from the root field down to this one, joined by dots.
        /// </summary>
        public string FullName
        {
            get { return this.fullName; }
        }

        internal PdfDictionary Dictionary { get; }

        internal static Field Create(PdfDictionary dict, string fullName, string type, int flags)
        {
            if (type == "/Tx")
            {
                return new TextField(dict, fullName);
            }
            if (type == "/Btn" && (flags & PushButtonFlag) == 0)
            {
                if ((flags & RadioFlag) != 0)
                {
                    return new RadioButtonField(dict, fullName);
                }
                return new CheckBoxField(dict, fullName);
            }
            return new Field(dict, fullName);
        }

        /// <summary>
        /// The widget annotations of a button field: its widget kids, or the field itself when merged with its widget.
        /// </summary>
        internal List<PdfDictionary> Widgets()
        {
            List<PdfDictionary> widgets = new List<PdfDictionary>();
            PdfArray kids = this.Dictionary.Elements.GetArray("/Kids");
            if (kids == null)
            {
                widgets.Add(this.Dictionary);
                return widgets;
            }
            for (int i = 0; i < kids.Elements.Count; i++)
            {
                widgets.Add(kids.Elements.GetDictionary(i));
            }
            return widgets;
        }

        /// <summary>
        /// The name of a widget's "on" appearance state (the normal appearance that is not /Off), or null.
        /// </summary>
        internal static string OnState(PdfDictionary widget)
        {
            PdfDictionary states = widget.Elements.GetDictionary("/AP")?.Elements.GetDictionary("/N");
            if (states != null)
            {
                foreach (string key in states.Elements.Keys)
                {
                    if (key != "/Off")
                    {
                        return key;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sets a button field's value to the state name, and shows that state on the widgets that have it, /Off on the rest.
        /// </summary>
        internal void SetState(string state)
        {
            this.Dictionary.Elements.SetName("/V", state);
            foreach (PdfDictionary widget in this.Widgets())
            {
                widget.Elements.SetName("/AS", state == OnState(widget) ? state : "/Off");
            }
        }

        private const int RadioFlag = 1 << 15;
        private const int PushButtonFlag = 1 << 16;

        private readonly string fullName;
    }
}
