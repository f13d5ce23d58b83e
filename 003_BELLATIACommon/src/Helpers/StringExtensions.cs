/*
 * Substring tests over strings that take an explicit comparison mode.
 */
using System;

namespace BELLATIA.Common.Helpers
{
    public static class StringExtensions
    {
        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            return source.IndexOf(toCheck, comp) >= 0;
        }

        /// <summary>
        /// A leading ^ means starts-with and a leading $ means ends-with, applied to the rest of
        /// the pattern; anything else is a plain contains test. For example, "^AB" matches "ABC"
        /// and "$AB" matches "CAB".
        /// </summary>
        public static bool IASearch(this string source, string toCheck, StringComparison comp)
        {
            if (toCheck.StartsWith("^"))
            {
                return source.StartsWith(toCheck.Substring(1), comp);
            }
            if (toCheck.StartsWith("$"))
            {
                return source.EndsWith(toCheck.Substring(1), comp);
            }
            return source.IndexOf(toCheck, comp) >= 0;
        }
    }
}
