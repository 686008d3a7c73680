/*
 * Categories for job prep documents, numbered 1 to 6 with Other last. Conversion goes through
 * EnumDescriptionTypeConverter, and each member has a readable Description. Zero matches no
 * member.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    [TypeConverter(typeof (EnumDescriptionTypeConverter))]
    public enum JobPrepDocumentCategory
    {
        [Description("Stem wall drawing")] StemWallDrawing = 1,
        [Description("Hangar door specs")] HangarDoorSpecs = 2,
        [Description("Tax exemption certificate")] TaxExemptionCertificate = 3,
        [Description("Plan document")] PlanDocument = 4,
        [Description("Clarification letter")] ClarificationLetter = 5,
        [Description("Other")] Other = 6
    }
}
