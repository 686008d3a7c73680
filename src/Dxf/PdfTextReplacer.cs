/*
 * Fills the form fields of a PDF template held in a FileNode's bytes and returns the filled
 * document in a new memory stream. ReplaceAll first copies the given pairs into the instance's
 * originalToReplacementText map. It then checks every form field against each stored key and fills
 * the ones whose full name matches exactly. FillFormFields picks how to set a field from its exact
 * runtime type. The map lives on the instance and is filled with Add, so a second ReplaceAll on
 * the same instance with any key already stored throws ArgumentException.
 */
using System.Collections.Generic;
using TallComponents.PDF;
using TallComponents.PDF.Forms.Fields;
using System.Web;
using System.IO;
using ALTENOR.Data.Business;
using ICSharpCode.SharpZipLib.Zip;

namespace ALTENOR.Dxf
{
    /// <summary>
    /// Used to create a PDF output.
    /// </summary>
    public class PdfTextReplacer
    {
        public MemoryStream ReplaceAll(Dictionary<string, string> replacementStrings, FileNode fileNode)
        {
            // The returned stream is left open, and the caller owns it.
            MemoryStream ms = new MemoryStream();
            using (MemoryStream memStream = new MemoryStream(fileNode.Bytes))
            {
                Document form = new Document(memStream);
               FieldCollection originalFormFields = form.Fields;

                // Pairs stored by earlier AddReplaceString calls stay in the map and are applied
                // as well.
                foreach (string key in replacementStrings.Keys)
                {
                    this.AddReplaceString(key, replacementStrings[key]);
                }

                foreach (string key in this.originalToReplacementText.Keys)
                {
                    // A key that matches no field name is ignored, and a field that matches no key
                    // keeps its value.
                    foreach (Field field in originalFormFields)
                    {
                        if (key == field.FullName)
                        {
                            this.FillFormFields(key, this.originalToReplacementText[key], field, ref form);
                        }
                    }                    
                }
                // The document is written while memStream, the stream it was loaded from, is still
                // open.
                form.Write(ms);
            }
            return ms;
        }

 
        #region Private Functions

        public void AddReplaceString(string original, string replacement)
        {
            // A null value is stored as an empty string, so text fields are cleared rather than
            // skipped.
            if (replacement == null)
            {
                replacement = string.Empty;
            }
            // Add throws ArgumentException when the same original key is added twice.
            this.originalToReplacementText.Add(original, replacement);
        }

        /// <summary>
        /// Fills the field according to whether it is a text field, a radio button field or a check box field.
        /// </summary>
        public void FillFormFields(string key, string value, Field field, ref Document form)
        {
            // Check if textfield
            if (field.GetType() == typeof(TextField))
            {
                // The field is fetched again from form.Fields by the same full name and cast to
                // the type just checked.
                TextField textFormField = form.Fields[key] as TextField;
                textFormField.Value = value;
            }


            // GetType() == typeof compares exact types, so a subclass of any of these field types
            // matches no branch and is left unchanged.
            if (field.GetType() == typeof(RadioButtonField))
            {
                // Check if radiobuttonfield
                RadioButtonField buttonFormField = form.Fields[key] as RadioButtonField;
                RadioButtonOptionCollection list = buttonFormField.Options;
                // The value must be a zero-based option index written as decimal text, so "2"
                // selects the third option. int.Parse throws FormatException on other text,
                // including the empty string that a null value becomes.
                buttonFormField.RadioButtonValue = list[int.Parse(value)];
            }
                        
            // Check if checkbox
            if (field.GetType() == typeof(CheckBoxField))
            {
                CheckBoxField buttonFormField = form.Fields[key] as CheckBoxField;
                // The check box is set to CheckState's default value whatever the value string
                // holds.
                buttonFormField.CheckBoxValue = default(TallComponents.PDF.Forms.Fields.CheckState);
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Maps a field's full name to the text or option index that will be written into it.
        /// </summary>
        private Dictionary<string, string> originalToReplacementText = new Dictionary<string, string>();
        #endregion
    }
}
