/*
 * Carries the input for creating a barcode: the PDF bytes, a document name, optional job, fax job
 * and email ids, the parent type and tags. Tags starts empty, while PdfFile stays null until set.
 */
using System;

namespace ALTENOR.Data.Barcode
{
    [Serializable]
    public class RequestBarcode
    {
        #region Properties
        public byte[] PdfFile { get; set; }
        public string DocumentName { get; set; }
        public Guid? JobId { get; set; }
        public Guid? FaxJobId { get; set; }
        public Guid? EmailId { get; set; }
        public BarcodeParentType BarcodeParentType { get; set; }
        public string Tags { get; set; }
        #endregion Properties
        #region Constructors
        public RequestBarcode()
        {
            this.Tags = string.Empty;
        }
        #endregion Constructors
    }
}
