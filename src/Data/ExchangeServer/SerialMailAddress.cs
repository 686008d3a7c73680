using System;
using System.Net.Mail;

namespace ALTENOR.Data.ExchangeServer
{
    /// <summary>
    /// Summary description for SerialMailAddress.
    /// </summary>
    [Serializable]
    public class SerialMailAddress
    {
        #region Private Members

        private char[] addressSeparators = new[] { ';', ' ', ',' };
        private string address;

        #endregion

        #region Constructors

        public SerialMailAddress()
        {
        }

        public SerialMailAddress(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }

        #endregion

        #region Properties

        public string Address
        {
            get { return address; }
            set
            {
                var tmp = value.Split(addressSeparators, StringSplitOptions.RemoveEmptyEntries);

                address = tmp[0];
            }
        }

        public string DisplayName { get; set; }

        #endregion

        #region Methods

        public MailAddress MailAddress
        {
            // A new MailAddress is built on every read, so an address it rejects throws here, not
            // when it is set.
            get { return new MailAddress(Address, DisplayName); }
        }

        public override string ToString()
        {
            return Address;
        }

        #endregion
    }
}
