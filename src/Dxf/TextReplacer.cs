/*
 * Substitutes marked-up tokens in DXF text with values gathered from explicit string pairs and
 * from objects. Callers first fill a token-to-text dictionary through AddReplaceString or
 * AddReplaceStrings. AddReplaceStrings uses reflection to find public methods and properties
 * marked with DrawingReplaceIdAttribute, then formats their values by type and Quantity.
 * ReplaceAll then walks the entities of every layout, recursing into block inserts, and rewrites
 * DxfText and DxfMText contents, or rewrites a single string. A token starts with an underscore,
 * and any token with no dictionary entry is replaced by empty text, so the dictionary must be
 * complete before any replacing starts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Cad.Model.Objects;
using WW.Cad.Model.Tables;
using WW.Collections.Generic;
using ALTENOR.Data.Business;
using ALTENOR.Dxf.Approval;
using ALTENOR.Data;

namespace ALTENOR.Dxf
{
    public class TextReplacer
    {
        /// <summary>
        /// Used only for the Mass quantity, where it chooses between pounds and kilograms.
        /// </summary>
        private MeasurementsSystem measurementsSystem;
        private DxfDimensionStyle dimStyle;
        /// <summary>
        /// Built once from dimStyle and passed to every length formatting call.
        /// </summary>
        private DxfDimensionStyleOverrides dimStyleOverrides;
        /// <summary>
        /// Keys must include the leading underscore, because ProcessString looks up token text that
        /// starts at the '_'. Keys are unique, and adding the same key twice throws.
        /// </summary>
        private Dictionary<string, string> originalToReplacementText = new Dictionary<string, string>();
        /// <summary>
        /// Multiplies length values before they are formatted. For example, with 39.370078740157474
        /// a value of 2.0 becomes about 78.74 before the dimension style turns it into text.
        /// </summary>
        private double meterToAutocadScaling = 1;

        public TextReplacer(MeasurementsSystem measurementsSystem, DxfDimensionStyle dimStyle, double meterToAutocadScaling)
        {
            this.measurementsSystem = measurementsSystem;
            this.dimStyle = dimStyle;
            this.meterToAutocadScaling = meterToAutocadScaling;

            dimStyleOverrides = new DxfDimensionStyleOverrides(dimStyle);
        }

        public void AddReplaceStrings(object[] infoProviders)
        {

            // A null array adds nothing, and null entries inside it are skipped below.
            if (infoProviders == null)
            {
                return;
            }
            foreach (object entity in infoProviders)
            {
                if (entity == null)
                {
                    continue;
                }
                // GetMethods returns only public methods, inherited ones included, and the
                // attribute lookups below also search inherited attributes.
                MethodInfo[] methodInfos = entity.GetType().GetMethods();
                // One context per provider, passed as the only argument to each of that provider's
                // attributed methods.
                DrawingInfoContext context = new DrawingInfoContext(dimStyle, meterToAutocadScaling);

                

                foreach (MethodInfo methodInfo in methodInfos)
                {
                    //We are going to handle each replacement type in below, but we need to look for the replacement
                    //attribute again to find out what properties are being replaced (i.e. there's both Id and Quantity
                    //but handled separately
                    object[] drawingReplaceIds =
                        methodInfo.GetCustomAttributes(typeof(DrawingReplaceIdAttribute), true);
                    if (drawingReplaceIds != null && drawingReplaceIds.Length > 0)
                    {
                        DrawingReplaceIdAttribute id = (DrawingReplaceIdAttribute)drawingReplaceIds[0];
                        // An attributed method must take one parameter that accepts the context,
                        // and must return a string or null. Otherwise Invoke or the cast throws.
                        object value = methodInfo.Invoke(entity, new object[] { context });
                        // Only the first DrawingReplaceIdAttribute on a member is used. If two
                        // members or providers share an Id, the dictionary Add throws and the
                        // remaining providers are not read.
                        AddReplaceString(id.Id, (string)value);
                    }
                }
                PropertyInfo[] propertyInfos = entity.GetType().GetProperties();
                foreach (PropertyInfo propertyInfo in propertyInfos)
                {
                    object[] drawingReplaceIds =
                        propertyInfo.GetCustomAttributes(typeof(DrawingReplaceIdAttribute), true);
                    if (drawingReplaceIds != null && drawingReplaceIds.Length > 0)
                    {
                        DrawingReplaceIdAttribute id = (DrawingReplaceIdAttribute)drawingReplaceIds[0];
                        object value = propertyInfo.GetValue(entity, null);
                        // Formatting is chosen first by the declared property type, then by the
                        // attribute's Quantity. Any combination not listed here throws
                        // ApplicationException, which stops processing of all later members and
                        // providers.
                        if (propertyInfo.PropertyType == typeof(string))
                        {
                            string nValue = (string)value;
                            AddReplaceString(id.Id, nValue);
                        }
                        else if (propertyInfo.PropertyType == typeof(int))
                        {
                            // For int, only None and Speed are accepted. An int marked as Length
                            // or Mass throws.
                            if (id.Quantity == Quantity.None)
                            {
                                string nValue = ((int)value).ToString();
                                AddReplaceString(id.Id, nValue);
                            }
                            else if (id.Quantity == Quantity.Speed)
                            {
                                // For example, 90 becomes "90 MPH".
                                string speedKey = ((int)value).ToString() + " MPH";
                                AddReplaceString(id.Id, speedKey);
                            }
                            else
                            {
                                throw new ApplicationException("Unsupported property type for drawing replacement.");
                            }
                        }
                        else if (propertyInfo.PropertyType == typeof(DateTime))
                        {
                            DateTime dateValue = (DateTime)value;
                            // Uses the current culture's short date format, so the same date can
                            // read differently on different machines.
                            string dateValueStr = dateValue.ToShortDateString();
                            AddReplaceString(id.Id, dateValueStr);
                        }
                        else if (propertyInfo.PropertyType == typeof(float))
                        {
                            if (id.Quantity == Quantity.None)
                            {
                                string fValue = ((float)value).ToString();
                                AddReplaceString(id.Id, fValue);
                            }
                            else if (id.Quantity == Quantity.Speed)
                            {
                                string speedKey = ((float)value).ToString() + " MPH";
                                AddReplaceString(id.Id, speedKey);
                            }
                            else if (id.Quantity == Quantity.Length)
                            {
                                // The value is scaled first and then formatted with the dimension
                                // style's linear format. For example, 3.0 with a scaling of
                                // 39.370078740157474 is formatted from about 118.11.
                                string lengthKey = DxfDimension.GetLinearMeasurementText(dimStyleOverrides, ((float)value) * meterToAutocadScaling);
                                AddReplaceString(id.Id, lengthKey);
                            }
                            else
                            {
                                throw new ApplicationException("Unsupported property type for drawing replacement.");
                            }
                        }
                        else if (propertyInfo.PropertyType == typeof(double))
                        {
                            if (id.Quantity == Quantity.None)
                            {
                                string dValue = ((double)value).ToString();
                                AddReplaceString(id.Id, dValue);
                            }
                            else if (id.Quantity == Quantity.Speed)
                            {
                                string speedKey = ((double)value).ToString() + " MPH";
                                AddReplaceString(id.Id, speedKey);
                            }
                            else if (id.Quantity == Quantity.Length)
                            {
                                string lengthKey = DxfDimension.GetLinearMeasurementText(dimStyleOverrides, ((double)value) * meterToAutocadScaling);
                                AddReplaceString(id.Id, lengthKey);
                            }
                            else if (id.Quantity == Quantity.Mass)
                            {
                                // Imperial multiplies by 2.2 and appends LBS, so 100 gives roughly
                                // 220 LBS, while Metric keeps the number and appends kg. Any other
                                // measurement system leaves the text empty.
                                string massKey = string.Empty;
                                switch (measurementsSystem)
                                {
                                    case MeasurementsSystem.Imperial:
                                        massKey = ((double)value * 2.2).ToString() + " LBS";
                                        break;
                                    case MeasurementsSystem.Metric:
                                        massKey = ((double)value).ToString() + " kg";
                                        break;
                                }
                                AddReplaceString(id.Id, massKey);
                            }
                            else
                            {
                                throw new ApplicationException("Unsupported property type for drawing replacement.");
                            }

                        }
                        else
                        {
                            throw new ApplicationException("Unsupported property type for drawing replacement.");
                        }
                    }
                }
            } 
        }
        

        /// <summary>
        /// A duplicate original throws from Dictionary.Add, so each token can be registered only
        /// once per TextReplacer.
        /// </summary>
        public void AddReplaceString(string original, string replacement)
        {
            if (replacement == null)
            {
                //This is to avoid exceptions later -- i.e. there's no special meaning for null (as opposed to empty string).
                replacement = string.Empty;
            }
            originalToReplacementText.Add(original, replacement);
        }

        public void ReplaceAll(DxfModel model)
        {
            // Every layout is processed, model space and paper space alike. Entities inside block
            // definitions are reached only through inserts.
            foreach (DxfLayout layout in model.Layouts)
            {
                ReplaceAll(model, layout);
            }
        }

        public void ReplaceAll(DxfModel model, DxfLayout layout)
        {
            ProcessEntities(layout.Entities);
        }

        /// <summary>
        /// Rewrites one string in place. Unlike the entity path, the caller is not told whether a
        /// token was found.
        /// </summary>
        public void ReplaceAll(ref string s)
        {
            ProcessString(ref s);
        }

        /// <summary>
        /// Go through and change all the mark upped text.
        /// </summary>
        private void ProcessEntities(DxfEntityCollection rootEntities)
        {
            //Iterate through all of the entities in the document.
            for (int i = 0; i < rootEntities.Count; i++)
            {
                //Get one of the entities from the Docuement contents.
                DxfEntity dxfEntity = rootEntities[i];

                // DxfEntity.
                DxfText dxfText = dxfEntity as DxfText;
                // DxfText and DxfMText are handled the same way: text is written back only when
                // ProcessString saw an underscore.
                if (dxfText != null)
                {
                    string s = dxfText.Text;
                    if (ProcessString(ref s))
                    {
                        dxfText.Text = s;
                    }
                }
                else
                {
                    DxfMText dxfMText = dxfEntity as DxfMText;
                    if (dxfMText != null)
                    {
                        string s = dxfMText.Text;
                        if (ProcessString(ref s))
                        {
                            dxfMText.Text = s;
                        }
                    }
                }

                // Inserts recurse into their block's entities, so text inside a block is rewritten
                // in the block definition itself, not per insert.
                DxfInsert dxfInsert = dxfEntity as DxfInsert;
                if (dxfInsert != null)
                {
                    ProcessEntities(dxfInsert.Block.Entities);
                }
            }
        }

        /// <summary>
        /// Scans from right to left, so each replacement changes only text at or after the current
        /// position, and the indices still to be scanned stay valid. Returns true if any underscore
        /// was seen, even if nothing was replaced.
        /// </summary>
        private bool ProcessString(ref string s)
        {
            StringBuilder sb = new StringBuilder(s);

            bool modified = false;
            int numChars = sb.Length;
            // rightIndex is the exclusive end limit for the current token: the end of the text, or
            // the position of the underscore found just to its right.
            int rightIndex = numChars;
            for (int i = numChars - 1; i >= 0; --i)
            {
                char ch = sb[i];
                if (ch == '_')
                {
                    modified = true;

                    // Example: in "Span _W_H ft" the scan meets the second '_' first. That token
                    // stops at the space, so "_H" is replaced. Then the first '_' yields "_W",
                    // which is cut off by rightIndex at the later underscore.
                    int end = rightIndex;
                    // A token goes up to the next separator, punctuation or whitespace, or to the
                    // previous '_' found; line breaks are whitespace and end a token too.
                    for (int j = i + 1; j < rightIndex; ++j)
                    {
                        char c = sb[j];
                        if (char.IsSeparator(c) || char.IsPunctuation(c) ||
                             char.IsWhiteSpace(c))
                        {
                            end = j;
                            break;
                        }
                    }

                    // A lone '_' that is followed directly by a stop character, or by nothing, is
                    // left in place, yet it still counts as a modification.
                    if (end > i + 1)
                    {
                        int count = end - i;
                        string original = sb.ToString(i, count);
                        string replacement;
                        // Unknown tokens are deleted, not kept, so an unregistered "_X" disappears
                        // from the text.
                        if (!originalToReplacementText.TryGetValue(original, out replacement))
                        {
                            replacement = string.Empty;
                        }
                        sb.Remove(i, count);
                        sb.Insert(i, replacement);
                        numChars = sb.Length;
                    }
                    // The next token to the left must end at this underscore, which is how
                    // adjacent tokens such as "_A_B" are split into two lookups.
                    rightIndex = i;
                }
            }
            s = sb.ToString();
            return modified;
        }
    }
}
