using System;

namespace Renbevia.Data.MVVMHelper
{
    public static class StringExtensions
    {
        /// <summary>
        /// Enclose a string with double quotes.
        /// </summary>
        /// <param name="s">String to enclose in double quotes.</param>
        /// <returns>String enclosed in double quotes.</returns>
        public static string Quotify(this string s)
        {
            // No escaping is done, so a quote already inside s is left as it is and ends up inside
            // the result.
            return $"\"{s}\"";
        }
    }
}
