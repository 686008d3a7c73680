/*
 * Holds one accessory row as four text values: the accessory, Quantity, Each and TotalPrice. Each
 * value starts as an empty string rather than null, so a fresh row can be read or printed without
 * null checks.
 */
namespace ALTENOR.Query
{
    public class AccessorySummary
    {
        private string accessory = string.Empty;
        public string Accessory
        {
            get { return accessory; }
            set { accessory = value; }
        }

        private string quantity = string.Empty;
        public string Quantity
        {
            get { return quantity; }
            set { quantity = value; }
        }

        private string each = string.Empty;
        public string Each
        {
            get { return each; }
            set { each = value; }
        }

        private string totalPrice = string.Empty;
        public string TotalPrice
        {
            get { return totalPrice; }
            set { totalPrice = value; }
        }
    }
}
