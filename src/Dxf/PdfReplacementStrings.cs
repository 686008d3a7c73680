/*
 * Builds the map of form field names to values used to fill a PDF template. Only the colour chart
 * template adds entries: customer details, colour names taken from the job's first building, and
 * today's date. Approval documents and every other template leave the dictionary as passed. Every
 * entry goes in through Dictionary.Add, so the dictionary must not already hold any of these keys,
 * or Add throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Data.Business;

namespace ALTENOR.Dxf
{
    public class PdfReplacementStrings
    {
        public static void GetReplacementStrings(PdfTemplate pdfTemplateName, ref Dictionary<string, string> replacementStrings, Job job)
        {        
            switch (pdfTemplateName)
            {
                case PdfTemplate.ApprovalDocuments:                    
                    break;
                case PdfTemplate.ColorChart:
                    BuildColorChartReplacementStrings(ref replacementStrings, job);
                    break;
                default: 
                    break;
            }            
        }

        private static void BuildColorChartReplacementStrings(ref Dictionary<string, string> replacementStrings, Job job)
        {
            ReplaceCustomerInfo(ref replacementStrings, job);
            ReplaceColorSelectionInfo(ref replacementStrings, job);
            ReplaceDateInfo(ref replacementStrings);
        }

        private static void ReplaceCustomerInfo(ref Dictionary<string, string> replacementStrings, Job job)
        {
            // _customer and _accepted both get the customer's full name.
            replacementStrings.Add("_customer", job.Customer.FullName);
            replacementStrings.Add("_jobnumber", job.JobNumber);
            replacementStrings.Add("_title", job.Customer.Title);
            replacementStrings.Add("_accepted", job.Customer.FullName);
        }

        private static void ReplaceColorSelectionInfo(ref Dictionary<string, string> replacementStrings, Job job)
        {
            // Only Buildings[0] is read, so the job needs at least one building; every colour and
            // trim object on it must be non-null.
            replacementStrings.Add("_roofcolor", job.Buildings[0].Building.RoofColor.Name);
            replacementStrings.Add("_wallcolor", job.Buildings[0].Building.WallColor.Name);
            replacementStrings.Add("_rooftrim", job.Buildings[0].Building.RoofTrim.Color.Name);
            replacementStrings.Add("_cornertrim", job.Buildings[0].Building.CornerTrim.Color.Name);
            // The _gutter field is filled from the downspout colour.
            replacementStrings.Add("_gutter", job.Buildings[0].Building.DownspountsColor.Name);
            replacementStrings.Add("_covertrim", job.Buildings[0].Building.CoverTrim.Color.Name);
        }

        private static void ReplaceDateInfo(ref Dictionary<string, string> replacementStrings)
        {
            // This is the UTC date in the current culture's short format, so near midnight it can
            // differ from the local date.
            replacementStrings.Add("_date", DateTime.UtcNow.ToShortDateString());
        }
    }

}
