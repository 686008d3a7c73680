/*
 * Holds one barcode record and the job, fax job or email it belongs to. The barcode text is stored
 * only in encoded form. BarcodeIdentity turns an int into that text through Base62Util and decodes
 * it again on read, while BarcodeValue itself is read-only.
 */
using System;
using ALTENOR.Presentation;

namespace ALTENOR.Data.Barcode
{
    [Serializable]
    public class Barcode : ICloneable, IIdentifiable
    {
        #region Fields
        private string barcodeValue;
        #endregion Fields
        #region Properties
        public Guid Id { get; set; }

        public string BarcodeValue
        {
            get { return barcodeValue; }
        }

        /// <summary>
        /// Decodes BarcodeValue on every read. Before any assignment or copy, barcodeValue is still
        /// null.
        /// </summary>
        public int BarcodeIdentity
        {
            get
            {
                return Base62Util.BaseToInt(BarcodeValue);
            }
            set
            {
                barcodeValue = Base62Util.IntToBase(value);
            }
        }

        public BarcodeType BarcodeType { get; set; }
        public Guid? FaxJobId { get; set; }
        public Guid? EmailId { get; set; }
        public BarcodeParentType ParentType { get; set; }
        public string DocumentName { get; set; }
        public int TotalPages { get; set; }
        public Guid? JobId { get; set; }
        public string Tags { get; set; }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Tags starts empty rather than null, and every other member keeps its default.
        /// </summary>
        public Barcode()
        {
            this.Tags = string.Empty;
        }
        #endregion Constructors

        #region ICloneable implementation
        public object Clone()
        {
            var instance = new Barcode();
            instance.CopyFrom(this);
            return instance;
        }

        public void CopyFrom(Barcode from)
        {
            Id = from.Id;
            // Copies the encoded text field directly instead of going through BarcodeIdentity, so
            // no encode and decode round trip takes place.
            this.barcodeValue = from.barcodeValue;
            BarcodeType = from.BarcodeType;
            FaxJobId = from.FaxJobId;
            EmailId = from.EmailId;
            ParentType = from.ParentType;
            DocumentName = from.DocumentName;
            TotalPages = from.TotalPages;
            JobId = from.JobId;
            Tags = from.Tags;
        }
        #endregion ICloneable implementation
    }
}
