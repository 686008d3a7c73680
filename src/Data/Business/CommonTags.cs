/*
 * Tag numbers for documents. Values 0 to 2 and 9 mark handling: private, encrypted, locked and
 * approval. Many document kinds pair a number ending in 0 with its Template member at the next
 * number, such as RFF 30 with RFFTemplate 31, and CoverLetter 110 with CoverLetterTemplate 111.
 */
namespace ALTENOR.Data.Business
{
    public enum CommonTags
    {
        PrivateDocument = 0,
        EncryptDocument = 1,
        LockDocument = 2,
        Approval = 9,
        Quote = 10,
        QuoteTemplate = 11,
        ApprovalTemplate = 12,
        QuoteDoc = 15,
        CustomQuote = 16,
        PreliminaryDrawing = 17,
        ProposalDrawing = 20,
        ProposalDrawingDxf = 21,
        RFF = 30,
        RFFTemplate = 31,
        CreditCard = 40,
        CreditCardTemplate = 41,
        WireInstructions = 50,
        WireInstructionsTemplate = 51,
        CustomerService = 60,
        CustomerServiceTemplate = 61,
        ColorChart = 70,
        ColorChartTemplate = 71,
        TaxExempt = 80,
        TaxExemptTemplate = 81,
        PortForm = 90,
        PortFormTemplate = 91,
        CraneSpecs = 100,
        CraneSpecsTemplate = 101,
        CoverLetter = 110,
        CoverLetterTemplate = 111,
        /// <summary>
        /// From 112 to 116 values run one by one without template pairs, and JobPrepDocument
        /// follows at 120.
        /// </summary>
        ColorChartDomesticTexas = 112,
        ColorChartDomesticNonTexas = 113,
        ColorChartImport = 114,
        ArchitecturalViewTemplate = 115,
        ElevationTemplate = 116,
        JobPrepDocument = 120
    }
}
