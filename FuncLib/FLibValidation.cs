using System;
using System.Data;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using System.Globalization;

namespace FuncLib
{
    /// <summary>
    /// Input checks. Each returns false rather than throwing, except IsMailAddress on null.
    /// </summary>
    public static class FLibValidation
    {
        /// <summary>
        /// True if object is filled with at least one table
        /// </summary>
        /// <param name="dataSet">The System.Data.DataSet To check</param>
        /// <returns>boolean</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsDataSet(DataSet dataSet)
        {
            try
            {
                // A set whose tables are all empty still counts.
                if (dataSet != null && dataSet.Tables != null && dataSet.Tables.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True if object is filled with at least one column
        /// </summary>
        /// <param name="dataTable">The System.Data.DataTable To check</param>
        /// <returns>boolean</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsDataTable(DataTable dataTable)
        {
            try
            {
                // Rows are not checked, so a table with columns and no rows is true.
                return dataTable != null && dataTable.Columns.Count > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True if string is full quallified host name
        /// </summary>
        /// <param name="FQDN">string to check</param>
        /// <returns>boolean</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsFQDN(string FQDN)
        {
            try
            {
                var regEx = new Regex(@"^(?=.{1,255}$)[0-9A-Za-z](?:(?:[0-9A-Za-z]|-){0,61}[0-9A-Za-z])?(?:\.[0-9A-Za-z](?:(?:[0-9A-Za-z]|-){0,61}[0-9A-Za-z])?)*\.?$");
                // A null input makes Match throw, which gives false.
                return regEx.Match(FQDN).Success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True if GUID is valid
        /// </summary>
        /// <param name="GUID">GUID to check</param>
        /// <returns>boolean</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsGUID(string GUID)
        {
            try
            {
                if (!IsString(GUID)) return false;
                // The prefix check ignores case. The length test keeps at least one char after
                // "GUID:".
                if (GUID.ToUpper().StartsWith("GUID:") && GUID.Length >= 6)
                {
                    GUID = GUID.Substring(5);
                }
                // Any missing brace is added, so input with both braces, one or none all reaches
                // the regex with both.
                if (!GUID.StartsWith("{")) GUID = "{" + GUID;
                if (!GUID.EndsWith("}")) GUID += "}";
                // Hyphens are optional per group, so 32 hex digits without hyphens also pass.
                var regEx = new Regex(@"^(?i)\{?[0-9A-F]{8}[-]?([0-9A-F]{4}[-]?){3}[0-9A-F]{12}\}?$");
                return regEx.Match(GUID).Success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True if string is NDigit-Integer
        /// </summary>
        /// <param name="strValue">string to check</param>
        /// <returns>boolean</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsInt(string strValue)
        {
            try
            {
                // Uses the current culture and the Int32 range. Surrounding whitespace and a sign
                // are allowed; "2147483648" is false.
                return strValue != null && int.TryParse(strValue, out _);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True if string is Mac Address
        /// </summary>
        /// <param name="MACAddress">string to check</param>
        /// <returns>boolean</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsMACAddress(string MACAddress)
        {
            try
            {
                // Six hex pairs split by '-' or ':', and the two may be mixed. A form without
                // separators is false, though SendWoLMagicPackage accepts it.
                var regEx = new Regex(@"^((([a-fA-F0-9]{2}[-:]){5}([a-fA-F0-9]{2}))|(([a-fA-F0-9]{2}:){5}([a-fA-F0-9]{2})))$");
                return regEx.Match(MACAddress).Success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True if string is Mail Address
        /// </summary>
        /// <param name="emailAddress">string to check</param>
        /// <returns>boolean</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsMailAddress(string emailAddress)
        {
            var regEx = new Regex(@"^(([^<>()[\]\\.,;:\s@\""]+"
                                  + @"(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@"
                                  + @"((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}"
                                  + @"\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+"
                                  + @"[a-zA-Z]{2,}))$");
            // There is no try here, so a null input throws ArgumentNullException to the caller.
            // The domain must be a bracketed dotted IPv4 literal or labels ending in two or more
            // letters.
            return regEx.IsMatch(emailAddress);
        }

        /// <summary>
        /// True if expression can be converted to float
        /// </summary>
        /// <param name="Expression">Expression To check</param>
        /// <returns>boolean</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsNumeric(object Expression)
        {
            double retNum;
            // Conversion uses the current culture, but parsing uses the invariant one.
            // NumberStyles.Any also accepts thousands separators, exponents and parentheses. Null
            // becomes "" and gives false.
            return double.TryParse(Convert.ToString(Expression), System.Globalization.NumberStyles.Any, NumberFormatInfo.InvariantInfo, out retNum);
        }

        /// <summary>
        /// True if string is IPAddress
        /// </summary>
        /// <param name="ipAddress">string to check</param>
        /// <returns>boolean</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsIPAddress(string ipAddress)
        {
            try
            {
                // Accepts IPv4 or IPv6. Short forms like "10.1" also pass, so true does not mean
                // four dotted parts.
                return System.Net.IPAddress.TryParse(ipAddress, out IPAddress _);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True if string has at least one non-whitespace character
        /// </summary>
        /// <param name="strValue">string to check</param>
        /// <returns>boolean</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsString(string strValue)
        {
            try
            {
                // Whitespace-only text is false. Other methods use this as their gate.
                return strValue != null && !string.IsNullOrEmpty(strValue.Trim());
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True if title-root-node in string is found in document
        /// </summary>
        /// <param name="XMLDocument">Xml-document to check</param>
        /// <param name="RootNode">root node</param>
        /// <returns>boolean</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsXmlDocument(XmlDocument XMLDocument, string RootNode)
        {
            try
            {
                // Any exception from the lookup becomes false.
                return FLibXML.XMLNodeExist(ref XMLDocument, RootNode);
            }
            catch
            {
                return false;
            }
        }
    }
}
