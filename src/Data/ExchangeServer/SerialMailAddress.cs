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
                var tmp = (value ?? string.Empty).Split(addressSeparators, StringSplitOptions.RemoveEmptyEntries);

                // The first part holding an '@' is taken, so a display name as in "John Doe <a@b.c>"
                // is skipped; with none the address is empty.
                address = Array.Find(tmp, s => s.Contains("@"))?.Trim('<', '>') ?? string.Empty;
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
