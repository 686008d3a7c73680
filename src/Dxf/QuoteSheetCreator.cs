using System.Collections.Generic;
using WW.Cad.Base;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Collections.Generic;
using WW.Math;
using ALTENOR.Data.Business;
using ALTENOR.Data;
using WW.Cad.Drawing.GDI;
using WW.Cad.Model.Tables;

namespace ALTENOR.Dxf
{
    /// <summary>
    /// Fills placeholder text in a quote-sheet template model with job data and strings supplied by
    /// the caller.
    /// </summary>
    public class QuoteSheetCreator
    {
        public const string ICONDxfQuoteSheetTemplate = "ICONQuoteSheetTemplate.dxf";
        public const string DxfQuoteSheetTemplate = "QuoteSheetTemplate.dxf";
        public const string RtfQuoteSheetTemplate = "QuoteSheetTemplate.rtf";

        private DxfModel model;

        private TextReplacer textReplacer;

        public QuoteSheetCreator(DxfModel model, Dictionary<string, string> replacementStrings, params object[] infoProviders)
        {
            this.model = model;

            DxfDimensionStyle dimensionStyle = model.Header.DimensionStyle;
            //The drawing units are inches when the dimension style uses feet and inches, otherwise meters.
            //This depends on what the user sets in the Autocad properties.
            double meterToAutocadScaling = 1;
            if (dimensionStyle.LinearUnitFormat == LinearUnitFormat.Architectural ||
                dimensionStyle.LinearUnitFormat == LinearUnitFormat.Engineering)
            {
                // Inches per meter (1 / 0.0254), used when the template shows feet and inches.
                meterToAutocadScaling = 39.370078740157474;
            }

            // Mass is always written in imperial units, no matter what the dimension style shows.
            textReplacer = new TextReplacer(MeasurementsSystem.Imperial, dimensionStyle, meterToAutocadScaling);

            //Add in any strings the user wants us to replace.
            foreach (string key in replacementStrings.Keys)
            {
                // A key that was already added throws, because AddReplaceString uses
                // Dictionary.Add.
                textReplacer.AddReplaceString(key, replacementStrings[key]);
            }

            //Add in all the properties from each entity provider.
            textReplacer.AddReplaceStrings(infoProviders);
        }

        public DxfModel Model
        {
            get { return model; }
        }

        public void CreateDrawing()
        {
            textReplacer.ReplaceAll(model);
        }

        public void ProcessString(ref string s)
        {
            textReplacer.ReplaceAll(ref s);
        }
    }
}
