// Stand-in for the commercial TallComponents.PDF, written from its caller (src/Dxf/PdfTextReplacer.cs),
// working through PDFsharp.
using System.Collections;
using System.Collections.Generic;
using PdfSharp.Pdf;

namespace TallComponents.PDF.Forms.Fields
{
    /// <summary>
    /// The terminal fields of a document's form, in form order, found by full name.
    /// </summary>
    public class FieldCollection : IEnumerable<Field>
    {
        // Works on the field dictionaries: PDFsharp's own text field class wants a font resolver just to be made.
        internal FieldCollection(PdfDocument pdf)
        {
            PdfArray roots = pdf.Internals.Catalog.Elements.GetDictionary("/AcroForm")?.Elements.GetArray("/Fields");
            if (roots != null)
            {
                this.AddFields(roots, null, "", 0);
            }
        }

        /// <summary>
        /// The field whose full name is the given one (case-sensitive), or null.
        /// </summary>
        public Field this[string fullName]
        {
            get { return this.fields.Find(field => field.FullName == fullName); }
        }

        public IEnumerator<Field> GetEnumerator()
        {
            return this.fields.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        // Walks the field tree; the field type (/FT) and flags (/Ff) are inherited, and kids without a
        // partial name (/T) are widgets, not fields.
        private void AddFields(PdfArray kids, string parentName, string parentType, int parentFlags)
        {
            for (int i = 0; i < kids.Elements.Count; i++)
            {
                PdfDictionary dict = kids.Elements.GetDictionary(i);
                if (dict == null || !dict.Elements.ContainsKey("/T"))
                {
                    continue;
                }
                string name = dict.Elements.GetString("/T");
                string fullName = parentName == null ? name : parentName + "." + name;
                string type = dict.Elements.ContainsKey("/FT") ? dict.Elements.GetName("/FT") : parentType;
                int flags = dict.Elements.ContainsKey("/Ff") ? dict.Elements.GetInteger("/Ff") : parentFlags;
                PdfArray children = dict.Elements.GetArray("/Kids");
                if (children != null && HasFields(children))
                {
                    this.AddFields(children, fullName, type, flags);
                }
                else
                {
                    this.fields.Add(Field.Create(dict, fullName, type, flags));
                }
            }
        }

        private static bool HasFields(PdfArray kids)
        {
            for (int i = 0; i < kids.Elements.Count; i++)
            {
                PdfDictionary dict = kids.Elements.GetDictionary(i);
                if (dict != null && dict.Elements.ContainsKey("/T"))
                {
                    return true;
                }
            }
            return false;
        }

        private readonly List<Field> fields = new List<Field>();
    }
}
