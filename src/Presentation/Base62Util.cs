/*
 * Converts non-negative numbers to and from base-62 text. The digit symbols are the ten digits,
 * then the uppercase letters, then the lowercase letters.
 */
using System;

namespace ALTENOR.Presentation
{
    public static class Base62Util
    {
        // This is also the maximum BaseN
        const int numbase = 52 + 10;
        private static string sTable = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

        /// <summary>
        /// Digits are written from the right end of a 32-slot buffer, and leading zeros are trimmed
        /// afterwards. For example, 62 gives remainders 0 then 1, which yields "10". An input of
        /// zero or below leaves every slot 0 and trims to an empty string.
        /// </summary>
        public static string IntToBase(long value)
        {
            string returnValue = "";
            var result = new int[32];
            int i = result.Length;

            while (value > 0)
            {
                int remainder = Convert.ToInt32(value % numbase);
                result[--i] = remainder;
                value = value / numbase;
            }

            for (int j = 0; j < result.Length; j++)
            {
                returnValue += sTable[result[j]].ToString();
            }

            returnValue = returnValue.TrimStart(new char[] { '0' });

            return returnValue;
        }

        public static int BaseToInt(string value)
        {
            int total = 0;
            int col;

            // i holds the place value and is multiplied by 62 for each column, working from the
            // right. For "10" this gives 0*1 + 1*62 = 62, which reverses IntToBase.
            for (int i = 1, j = value.Length - 1; j >= 0; j--, i *= numbase)
            {
                col = sTable.IndexOf(value[j]);
                total += col * i;
            }

            return total;
        }
    }
}
