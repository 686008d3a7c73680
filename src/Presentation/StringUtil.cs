/*
 * Holds static text helpers for display, formatting and conversion. The name, phone, city/state
 * and address builders skip null or empty parts, so no stray separators appear. Byte arrays
 * convert to and from hex strings in two different formats. Other helpers cover enum descriptions,
 * prices, yes/no words, camel-case splitting and making file names safe.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using ALTENOR.Data.Business;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.IO;

namespace ALTENOR.Presentation
{
    public static class StringUtil
    {
        /// <summary>
        /// Fixed culture, so prices use a comma for thousands and a period for decimals whatever
        /// the machine's culture is.
        /// </summary>
        public static readonly CultureInfo CultureInfoEnUs = CultureInfo.GetCultureInfo("en-US");
        public const string PriceFormat = "#,##0.00";

        /// <summary>
        /// Examples: ("A", "B") gives "A B", (null, "B") gives "B", and two empty parts give an
        /// empty string.
        /// </summary>
        public static string GetFullName(string firstName, string lastName)
        {
            string fullName = string.Empty;

            if (!string.IsNullOrEmpty(firstName))
            {
                fullName = firstName;
            }
            if (!string.IsNullOrEmpty(lastName))
            {
                if (fullName.Length > 0)
                {
                    fullName += " ";
                }
                fullName += lastName;
            }

            return fullName;
        }

        /// <summary>
        /// Examples: ("555", "12") gives "555 Ext. 12", (null, "12") gives "Ext. 12", and ("555",
        /// null) gives "555".
        /// </summary>
        public static string GetPhoneText(string phoneNumber, string phoneExtension)
        {
            string phoneText = string.Empty;

            if (!string.IsNullOrEmpty(phoneNumber))
            {
                phoneText = phoneNumber;
            }
            if (!string.IsNullOrEmpty(phoneExtension))
            {
                if (phoneText.Length > 0)
                {
                    phoneText += " ";
                }
                phoneText += "Ext. " + phoneExtension;
            }

            return phoneText;
        }

        /// <summary>
        /// A number counts as empty when it contains no digit, so a mask-only value such as "( ) -"
        /// is empty.
        /// </summary>
        public static bool IsPhoneEmpty(string phoneNumber)
        {
            bool isEmpty = false;

            if (string.IsNullOrEmpty(phoneNumber))
            {
                isEmpty = true;
            }
            else
            {
                isEmpty = true;

                // Check if text still has numbers.
                foreach (char c in phoneNumber)
                {
                    if (Char.IsDigit(c))
                    {
                        isEmpty = false;
                        break;
                    }
                }
            }

            return isEmpty;
        }

        /// <summary>
        /// Returns the first DescriptionAttribute text on the matching enum field. When ToString
        /// gives no single field name, as for an undefined value or combined flags, GetField
        /// returns null and the plain ToString text comes back.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            Type type = value.GetType();
            string name = value.ToString();
            FieldInfo fi = type.GetField(name);
            if (fi == null)
            {
                return name;
            }
            object[] attr = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attr.Length > 0)
            {
                DescriptionAttribute da = (DescriptionAttribute)attr[0];
                return da.Description;
            }
            else
            {
                return name;
            }
        }

        /// <summary>
        /// Example: 1234.5 gives "$1,234.50". A negative value keeps its sign after the dollar
        /// sign, so -5 gives "$-5.00".
        /// </summary>
        public static string GetPriceString(decimal price)
        {
            return "$" + price.ToString(PriceFormat, CultureInfoEnUs);
        }

        public static string GetYesNoString(bool value)
        {
            return value ? "yes" : "no";
        }

        public static string GetYesNoTitleCaseString(bool value)
        {
            return value ? "Yes" : "No";
        }

        public static string GetYNString(bool value)
        {
            return value ? "Y" : "N";
        }

        public static string GetCityState(string city, string state)
        {
            string location = string.Empty;

            if (!string.IsNullOrEmpty(city))
            {
                location = city;
            }
            if (!string.IsNullOrEmpty(state))
            {
                if (location.Length > 0)
                {
                    location += ", ";
                }
                location += state;
            }

            return location;
        }

        public static string GetAddress(Address address)
        {
            return GetAddress(address, false);
        }

        /// <summary>
        /// Example: City "A", State "B", ZipCode "1" and ZipCode4 "2" give the line "A, B 1-2".
        /// ZipCode4 is used only when ZipCode is present. Empty lines are dropped. The lines are
        /// joined with a newline, or with a single space when singleLine is set.
        /// </summary>
        public static string GetAddress(Address address, bool singleLine)
        {
            List<string> addressAsList = new List<string>();

            ListAdd(addressAsList, address.AddressLine1);
            ListAdd(addressAsList, address.AddressLine2);

            string cityStateZipCode = "";
            if (!string.IsNullOrEmpty(address.City))
            {
                cityStateZipCode = address.City;
            }
            if (!string.IsNullOrEmpty(address.State))
            {
                if (!string.IsNullOrEmpty(cityStateZipCode))
                {
                    cityStateZipCode += ", ";
                }
                cityStateZipCode += address.State;
            }
            if (!string.IsNullOrEmpty(address.ZipCode))
            {
                if (!string.IsNullOrEmpty(cityStateZipCode))
                {
                    cityStateZipCode += " ";
                }
                cityStateZipCode += address.ZipCode;
                if (!string.IsNullOrEmpty(address.ZipCode4))
                {
                    cityStateZipCode += "-" + address.ZipCode4;
                }
            }
            ListAdd(addressAsList, cityStateZipCode);

            if (singleLine)
            {
                return Join(addressAsList, " ");
            }
            else
            {
                return Join(addressAsList);
            }
        }

        public static string Join(List<string> strings)
        {
            return Join(strings, "\n");
        }

        public static string Join(List<string> strings, string separator)
        {
            return string.Join(separator, strings.ToArray());
        }

        const string listPrefixSeparator = ": ";

        public static void ListAdd(List<string> strings, string value)
        {
            ListAdd(strings, value, null);
        }

        /// <summary>
        /// Null or empty values are not added at all, even when a prefix is given. A prefixed value
        /// reads "prefix: value".
        /// </summary>
        public static void ListAdd(List<string> strings, string value, string prefix)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (!string.IsNullOrEmpty(prefix))
                {
                    value = prefix + listPrefixSeparator + value;
                }
                
                strings.Add(value);
            }
        }

        /// <summary>
        /// Output is lowercase without zero padding, separated by commas, for example {1, 255}
        /// gives "0x1, 0xff". Null gives the text "null", and an empty array gives an empty string.
        /// The capacity of 6 characters per byte fits "0x", two digits and ", ".
        /// </summary>
        public static string ToHexString(byte[] bytes)
        {
            if (bytes == null)
            {
                return "null";
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder(bytes.Length * 6);
            if (bytes.Length > 0)
            {
                sb.Append("0x");
                sb.Append(bytes[0].ToString("x"));
                for (int i = 1; i < bytes.Length; i++)
                {
                    sb.Append(", 0x");
                    sb.Append(bytes[i].ToString("x"));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Output is uppercase with two digits per byte and no separators, for example {1, 255}
        /// gives "01FF". HexToByteArray reads this format back.
        /// </summary>
        public static string ByteArrayToHex(byte[] bytes)
        {
            string hex = "";
            for (int i = 0; i < bytes.Length; i++)
            {
                hex += bytes[i].ToString("X2");
            }
            return hex;
        }

        /// <summary>
        /// An odd-length input gets a leading zero first, so "ABC" becomes "0ABC", which gives
        /// {0x0A, 0xBC}. A pair that is not valid hex makes Convert.ToByte throw a FormatException.
        /// </summary>
        public static byte[] HexToByteArray(string value)
        {
            if (value.Length % 2 == 1)
            {
                value = "0" + value;
            }
            byte[] bytes = new byte[value.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = System.Convert.ToByte(value.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// camelCase -> Camel Case
        /// </summary>
        public static string FromCamelCase(string value)
        {
            // Inserts a space after a lowercase letter that precedes an uppercase one, and after
            // an uppercase letter that starts a new capitalized word. Example: "XMLFileName" gives
            // "XML File Name". The letters' case is not changed.
            return Regex.Replace(value, "([a-z](?=[A-Z])|[A-Z](?=[A-Z][a-z]))", "$1 ");
        }

        /// <summary>
        /// Built once from the platform's invalid file-name characters, so each character check is
        /// a set lookup.
        /// </summary>
        static readonly HashSet<char> InvalidFileNameChars = new HashSet<char>(Path.GetInvalidFileNameChars());

        /// <summary>
        /// Example with replacement "_": " my file?.txt " becomes "_my_file.txt_" and then trims to
        /// "my_file.txt". A null or empty name comes back unchanged.
        /// </summary>
        public static string GetSafeFilename(string filename, string whiteSpaceReplacement = "")
        {
            if (string.IsNullOrEmpty(filename))
            {
                return filename;
            }

            var sb = new System.Text.StringBuilder(filename.Length);
            foreach (var c in filename)
            {
                // Skip invalid file name chars.
                if (InvalidFileNameChars.Contains(c))
                {
                    continue;
                }

                // If whitespace, skip or replace.
                if (char.IsWhiteSpace(c))
                {
                    if (!string.IsNullOrEmpty(whiteSpaceReplacement))
                    {
                        sb.Append(whiteSpaceReplacement);
                    }
                    continue;
                }

                // If everything is fine, append it.
                sb.Append(c);
            }

            // Trim extra white space replacements from the beginning and end.
            var result = sb.ToString();
            if (!string.IsNullOrEmpty(whiteSpaceReplacement))
            {
                // Every character of the replacement string is treated as a separate trim
                // character, not as a whole sequence.
                result = result.Trim(whiteSpaceReplacement.ToCharArray());
            }
            return result;
        }
    }
}
