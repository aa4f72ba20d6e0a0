/*
 * Joins a list of strings with commas, returning an empty string for a null or empty list.
 */
using System.Collections.Generic;

namespace FuncLib
{
    public static class FLibListExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToConcatenatedString(this List<string> strListValue)
        {
            if (strListValue == null || strListValue.Count == 0)
            {
                return string.Empty;
            }
            string result = string.Empty;
            foreach (string str in strListValue)
            {
                result += str + ",";
            }
            // Trim removes outer whitespace, then TrimEnd strips every trailing comma. So ["a",
            // "b", ""] builds "a,b,," and returns "a,b", and [" a"] returns "a".
            return result.Trim().TrimEnd(',');
        }
    }
}
