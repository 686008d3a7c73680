/*
 * PDF templates with display names: ColorChart is zero, ApprovalDocuments ten.
 */
using System.ComponentModel;

namespace ALTENOR.Data.Business
{
    public enum PdfTemplate
    {
        [Description("Color Chart")] ColorChart = 0,
        [Description("Approval Documents")] ApprovalDocuments = 10
    }
}
