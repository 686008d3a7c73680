/*
 * Carries a mail message in a form that can be serialized, using serializable address and
 * attachment types in place of the System.Net.Mail classes. GetObjectData writes each property
 * under a fixed name and the serialization constructor reads the same names back, so a field added
 * to one must be added to the other under the same name and type. ToString gives a one-line
 * summary of subject and addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Runtime.Serialization;

namespace ALTENOR.Data.ExchangeServer
{
    /// <summary>
    /// Summary description for SerialMailMessage.
    /// </summary>
    [Serializable]
    public class SerialMailMessage : ISerializable
    {
        /// <summary>
        /// Normal applies only to messages built with the parameterless constructor;
        /// deserialization always overwrites it.
        /// </summary>
        private MailPriority mailPriority = MailPriority.Normal;

        public SerialMailMessage()
        {
        }

        /// <summary>
        /// GetValue throws a SerializationException when a name is absent, so every name read here
        /// must be present in the stored data.
        /// </summary>
        public SerialMailMessage(SerializationInfo info, StreamingContext context)
        {
            Attachments = (List<SerialMailAttachment>) info.GetValue("Attachments", typeof (List<SerialMailAttachment>));

            MailTo = (List<SerialMailAddress>) info.GetValue("MailTo", typeof (List<SerialMailAddress>));
            Bcc = (List<SerialMailAddress>) info.GetValue("Bcc", typeof (List<SerialMailAddress>));
            Cc = (List<SerialMailAddress>) info.GetValue("Cc", typeof (List<SerialMailAddress>));
            MailFrom = (SerialMailAddress) info.GetValue("MailFrom", typeof (SerialMailAddress));
            ReplyTo = (List<SerialMailAddress>) info.GetValue("ReplyTo", typeof (List<SerialMailAddress>));

            Subject = (string) info.GetValue("Subject", typeof (string));
            Body = (string) info.GetValue("Body", typeof (string));
            IsBodyHTML = (bool) info.GetValue("IsBodyHTML", typeof (bool));
            MailPriority = (MailPriority) info.GetValue("MailPriority", typeof (MailPriority));
        }

        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsBodyHTML { get; set; }

        public MailPriority MailPriority
        {
            get { return mailPriority; }
            set { mailPriority = value; }
        }

        public List<SerialMailAddress> MailTo { get; set; }
        public List<SerialMailAddress> Bcc { get; set; }
        public List<SerialMailAddress> Cc { get; set; }
        public SerialMailAddress MailFrom { get; set; }
        public List<SerialMailAddress> ReplyTo { get; set; }
        public List<SerialMailAttachment> Attachments { get; set; }

        public override string ToString()
        {
            // MailFrom is formatted through its ToString, which returns the address alone.
            return string.Format("Subject: {0}, MailTo: {1}, Cc: {2}, Bcc: {3}, MailFrom: {4}, ReplyTo: {5}",
                                 Subject, SerialMailAddressListToString(MailTo),
                                 SerialMailAddressListToString(Cc), SerialMailAddressListToString(Bcc),
                                 MailFrom, SerialMailAddressListToString(ReplyTo));
        }

        /// <summary>
        /// A null list gives an empty string; otherwise the addresses are joined by a single
        /// semicolon with no spaces.
        /// </summary>
        private string SerialMailAddressListToString(IList<SerialMailAddress> addresses)
        {
            if (addresses == null)
            {
                return string.Empty;
            }

            return string.Join(";", addresses.Select(x => x.Address).ToArray());
        }

        #region ISerializable Members

        /// <summary>
        /// Lists and the sender are stored as whole objects, so their own serialization writes the
        /// addresses and attachments; null properties are stored as null.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Attachments", Attachments, typeof (List<SerialMailAttachment>));

            info.AddValue("MailTo", MailTo, typeof (List<SerialMailAddress>));
            info.AddValue("Bcc", Bcc, typeof (List<SerialMailAddress>));
            info.AddValue("Cc", Cc, typeof (List<SerialMailAddress>));
            info.AddValue("MailFrom", MailFrom, typeof (SerialMailAddress));
            info.AddValue("ReplyTo", ReplyTo, typeof (List<SerialMailAddress>));


            info.AddValue("Subject", Subject, typeof (string));
            info.AddValue("Body", Body, typeof (string));
            info.AddValue("IsBodyHTML", IsBodyHTML, typeof (bool));
            info.AddValue("MailPriority", MailPriority, typeof (MailPriority));
        }

        #endregion
    }
}
