/*
 * Tests whether a space- or comma-separated tag string holds a given tag as a whole entry; the
 * enum overload compares by the member name.
 */
using System;
using System.Linq;

namespace ALTENOR.Data.Business
{
    public static class TagExtensions
    {
        public static bool ContainsTag(this string value, CommonTags tag)
        {
            return value.ContainsTag(tag.ToString());
        }

        public static bool ContainsTag(this string value, string tag)
        {
            if (String.IsNullOrEmpty(value)) { return false; }
            // Exact, case-sensitive match: "Red, Large" holds "Large" but not "large" or "Lar".
            return value.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Contains(tag);
        }
    }
}
