/*
 * Records one receipt of a barcode, keyed by BarcodeId, with a received date and a MissingPages
 * string. Clone fills a new instance through CopyFrom, which copies all four properties. They are
 * Guids, a DateTime and a string, so the copy shares nothing that can change.
 */
using System;

namespace ALTENOR.Data.Barcode
{
    public class BarcodeReceive : ICloneable, IIdentifiable
    {
        #region Properties

        public Guid Id { get; set; }
        public Guid BarcodeId { get; set; }
        public DateTime ReceivedDate { get; set; }
        public string MissingPages { get; set; }

        #endregion Properties

        #region ICloneable implementation
        public object Clone()
        {
            var instance = new BarcodeReceive();
            instance.CopyFrom(this);
            return instance;
        }

        public void CopyFrom(BarcodeReceive from)
        {
            Id = from.Id;
            BarcodeId = from.BarcodeId;
            ReceivedDate = from.ReceivedDate;
            MissingPages = from.MissingPages;
        }
        #endregion ICloneable implementation
    }
}
