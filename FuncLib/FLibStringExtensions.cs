/*
 * Adds string helpers for parsing, hex conversion, hashing and casing. Most converters catch bad
 * input and return a fallback instead of throwing: null, zero, false, an empty string, the default
 * DateTime or the current time. StringToSortedMD5String chains StringToSortedString into
 * StringToMD5String, and both gate on FLibValidation.IsString.
 */
#region Using Directives

using System;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;



#endregion

namespace FuncLib
{
    public static class StringExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HexToString(this string hex)
        {
            try
            {
                // Each character needs two hex digits, so "4142" gives "AB". An odd length, a
                // non-hex pair or a null input all land in the catch and return null.
                if (hex.Length % 2 != 0)
                {
                    throw new Exception("Invalid length for hex string");
                }
                var str = new StringBuilder();
                for (int i = 0; i < hex.Length / 2; i++)
                {
                    str.Append((char)Convert.ToUInt16(hex.Substring(i * 2, 2), 16));
                }
                return str.ToString();
            }
            catch
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime ToDateTime(this string strValue)
        {
            DateTime dateReturn;
            dateReturn = new DateTime();
            // On failure TryParse sets dateReturn to the default DateTime, DateTime.MinValue,
            // which is what comes back. Parsing follows the current culture.
            DateTime.TryParse(strValue, out dateReturn);  // turn string into DateTime
            return dateReturn;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime ToDateTimeSCCM(this string strValue)
        {
            DateTime dateReturn;
            dateReturn = new DateTime();
            if (DateTime.TryParse(strValue, out dateReturn) == true)
            {
                return dateReturn;
            }
            else
            {
                // Unparseable text gives the local current time rather than a minimum value.
                return DateTime.Now;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToInt32(this string strValue)
        {
            int nValue;
            // Null, non-numeric and out-of-range text such as 3000000000 all give 0.
            if (int.TryParse(strValue, out nValue))
            {
                return nValue;
            }
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ToBoolean(this string boolValue)
        {
            Boolean ret = false;
            try
            {
                boolValue = boolValue.ToUpper();
                // Matching is case-insensitive after ToUpper, so "yes" and "t" count as true. A
                // null input throws in ToUpper and returns false via the catch.
                if (boolValue == "TRUE" || boolValue == "YES" || boolValue == "Y" || boolValue == "T")
                {
                    ret = true;
                }
            }
            catch { return false; }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ToByteArray(this string byteString)
        {
            try
            {
                if (byteString.Length % 2 != 0)
                {
                    throw new Exception("Invalid number of bytes in hex string");
                }

                byte[] bytes = new byte[byteString.Length / 2];
                for (int i = 0; i < byteString.Length; i += 2)
                {
                    // Example: "0aFF" gives {0x0A, 0xFF}.
                    bytes[i / 2] = (byte)int.Parse(byteString.Substring(i, 2), NumberStyles.HexNumber);
                }
                return bytes;
            }
            catch
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToHexString(this string str)
        {
            try
            {
                var sb = new StringBuilder();
                for (int i = 0; i < str.Length; i++)
                {
                    // X2 sets a minimum of two uppercase digits, so "AB" gives "4142". A character
                    // above 0xFF gives more digits, so the output is no longer two digits per
                    // character.
                    sb.Append(Convert.ToInt32(str[i]).ToString("X2"));
                }
                return sb.ToString();
            }
            catch
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string StringToMD5String(this string stringValue)
        {
            if (FLibValidation.IsString(stringValue) == false)
            {
                return string.Empty;
            }

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // The bytes come from Encoding.Default, so the hash depends on the platform's default
            // encoding. The result is 32 uppercase hex digits with the dashes removed.
            byte[] bs = System.Text.Encoding.Default.GetBytes(stringValue);
            return BitConverter.ToString(md5.ComputeHash(bs)).Replace("-", null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string StringToSortedMD5String(this string stringValue)
        {
            // Sorting first makes anagrams hash alike: "bca" and "abc" give the same result.
            return StringToMD5String(StringToSortedString(stringValue));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string StringToSortedString(this string stringValue)
        {
            if (FLibValidation.IsString(stringValue) == false)
            {
                return string.Empty;
            }
            char[] chars = stringValue.ToCharArray();
            // Sorting is by char code, so uppercase letters come before lowercase: "bA" becomes
            // "Ab".
            Array.Sort<char>(chars);
            return new string(chars);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToTitleCase(this string stringValue)
        {
            // Each run of word characters gets its first character uppercased and the rest
            // lowercased. So "hELLO o'neil" becomes "Hello O'Neil", because the apostrophe splits
            // the run.
            return Regex.Replace(stringValue, @"(\w)(\w*)", delegate (Match match)
            {
                return match.Result("$1").ToUpper() + match.Result("$2").ToLower();
            });
        }
    }
}
