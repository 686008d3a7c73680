/*
 * Formats date-times for display. Values at or beyond the bounds of SQL Server's datetime type
 * show as "-infinite" or "+infinite" instead of a literal date.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;

using ALTENOR.Data;

namespace ALTENOR.Presentation
{
    public static class DateTimeUtil
    {
        /// <summary>
        /// Casting the SqlDateTime bounds gives plain DateTime values that can be compared
        /// directly.
        /// </summary>
        public static readonly DateTime SqlDateTimeMin = (DateTime)SqlDateTime.MinValue;
        public static readonly DateTime SqlDateTimeMax = (DateTime)SqlDateTime.MaxValue;

        public static string GetShortDateTimeString(
            DateTime dateTime
            )
        {
            string result;
            if (IsDateTimeMin(dateTime))
            {
                result = "-infinite";
            }
            else if (IsDateTimeMax(dateTime))
            {
                result = "+infinite";
            }
            else
            {
                result = dateTime.ToShortDateString() + " " + dateTime.ToShortTimeString();
            }

            return result;
        }

        public static bool IsDateTimeMin(DateTime dateTime)
        {
            return Comparer.AreEqual(dateTime, SqlDateTimeMin) || dateTime < SqlDateTimeMin;
        }

        public static bool IsDateTimeMax(DateTime dateTime)
        {
            // Anything later than one minute before the SQL maximum also counts as the maximum, so
            // values a few seconds short of it still display as "+infinite".
            return Comparer.AreEqual(dateTime, SqlDateTimeMax) || dateTime > SqlDateTimeMax.Subtract(new TimeSpan(0, 1, 0));
        }
    }
}
