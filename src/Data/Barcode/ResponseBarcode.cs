/*
 * Pairs a FileNode with a Barcode in one serializable result object.
 */
using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Data.Barcode
{
    [Serializable]
    public class ResponseBarcode
    {
        #region Properties
        public FileNode FileNode { get; set; }
        public Barcode Barcode { get; set; }
        #endregion Properties
    }
}
