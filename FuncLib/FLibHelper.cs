using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Web;
using System.Security.Principal;

namespace FuncLib
{
    /// <summary>
    /// Provides some helpful functions.
    /// </summary>
    public static class FLibHelper
    {
        /// <summary>
        /// Creates a GUID with curly braces.
        /// </summary>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String CreateGUID()
        {
            // The default GUID format is 36 characters. With braces and upper case the result is
            // 38 characters, for example "{0F8FAD5B-D9CB-469F-A165-70867728950E}".
            return "{" + Guid.NewGuid().ToString().ToUpper() + "}";
        }
        /// <summary>
        /// Escapes a string.
        /// </summary>
        /// <param name="strValue">String value.</param>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EscapeQuotes(string strValue)
        {
            // "%2527" is a single quote percent-encoded twice, so it reads as a quote only after
            // two URL decodings.
            return strValue.Replace("'", "%2527");
        }
        /// <summary>
        /// Exludes a named function and its parameter from a target string and returns a modified string.
        /// </summary>
        /// <param name="StringValue">Target string.</param>
        /// <param name="FunctionName">Function name</param>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ExludeFunctionCalls(string StringValue, string FunctionName)
        {
            List<String> ExcludedParamList;
            return ExludeFunctionCalls(StringValue, FunctionName, out ExcludedParamList);
        }
        /// <summary>
        /// Exludes a named function and its parameters from a target string and returns a modified string.
        /// </summary>
        /// <param name="StringValue">Target string.</param>
        /// <param name="FunctionName">Function name.</param>
        /// <param name="ExcludedParamList">Excluded parameter list.</param>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ExludeFunctionCalls(String StringValue, String FunctionName, out List<String> ExcludedParamList)
        {
            String result = StringValue;
            ExcludedParamList = null;

            // FunctionName goes into the pattern unescaped, so any regex characters in it take
            // effect. The lazy ".*?" stops at the first ')', so "F(a(b))" matches "F(a(b)".
            MatchCollection mc = Regex.Matches(StringValue, FunctionName + @"\(.*?\)", RegexOptions.IgnoreCase);
            // ExcludedParamList stays null when nothing matches, so callers must test for null.
            if (mc.Count > 0) ExcludedParamList = new List<string>();
            foreach (Match m in mc)
            {
                // Skips the name and '(' and trims every trailing ')'. For example, "Upper(abc)"
                // with "upper" gives "abc".
                string strExcluded = m.Value.Substring(FunctionName.Length + 1).TrimEnd(new char[] { ')' });
                // The list holds upper-cased arguments, while the returned string keeps their
                // original case.
                ExcludedParamList.Add(strExcluded.ToUpper());
                // Replace substitutes every copy of the matched text. Later identical matches
                // change nothing, but they are still added to the list.
                result = result.Replace(m.Value, strExcluded); // Exclude the function and its parameter from a target string.
            }

            return result;
        }
        /// <summary>
        /// Gets a current application's name.
        /// </summary>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetApplicationName()
        {
            // GetEntryAssembly can return null, for example under ASP.NET, so this library's
            // assembly is used instead.
            var asm = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            return ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(asm, typeof(AssemblyTitleAttribute)))?.Title ?? asm.GetName().Name;
        }
        /// <summary>
        /// Gets a current application's name and version.
        /// </summary>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetApplicationInfo()
        {
            var asm = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            // A null Version leaves the name followed by a trailing space.
            return GetApplicationName() + " " + asm.GetName().Version?.ToString();
        }
        /// <summary>
        /// Gets a ManagementScope connection options.
        /// </summary>
        /// <param name="UseKerberosAuthentication">A flag indicating whether the kerberos authentication should be used.</param>
        /// <param name="NameSpace">A namespace path.</param>
        /// <param name="NameSpaceIsComputerNameOnly">A flag indicating whether the namespace path is a computer name only.</param>
        /// <returns></returns>
        /// <remarks>
        /// False for UseKerberosAuthentication will effectively use an NTLM authentication schema.
        /// You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ConnectionOptions GetConnectionOptions(bool UseKerberosAuthentication, String NameSpace, bool NameSpaceIsComputerNameOnly, FLibProvider flibProvider)
        {
            ConnectionOptions result = new ConnectionOptions();
            result.Impersonation = ImpersonationLevel.Impersonate;
            result.EnablePrivileges = true;

            // Without Kerberos, no Authority is set.
            if (!UseKerberosAuthentication) return result;

            // Determine a computer name.
            String remoteComputerName = NameSpace;
            if (!NameSpaceIsComputerNameOnly)
            {
                // Backslashes are normalised. For example, "\\srv01\root\cimv2" becomes
                // "//SRV01/ROOT/CIMV2", and the computer name is "SRV01".
                NameSpace = NameSpace.Replace(@"\", "/").ToUpper();
                // Only paths that begin with "//" continue. Any other path gets options without an
                // Authority.
                if (!NameSpace.StartsWith("/") || !NameSpace.StartsWith("//")) return result;
                NameSpace = NameSpace.Substring(2);
                remoteComputerName = NameSpace.Split('/')[0];
            }

            // Local machine
            if (remoteComputerName == "." || remoteComputerName.ToUpper() == Environment.MachineName.ToUpper()) return result;

            // Remove the domain portion if provided.
            if (remoteComputerName.Contains("."))
                remoteComputerName = remoteComputerName.Split('.')[0];

            // Attempt to obtain the NETBIOS domain name.
            FLibLDAP clsLDAP = new FLibLDAP(flibProvider);
            // The result is the first DC= label of the computer's DN, or an empty string on any
            // failure.
            String netBIOSDomainName = clsLDAP.GetNT4DomainName(remoteComputerName);

            if (FLibValidation.IsString(netBIOSDomainName))
            {
                // This gives "kerberos:DOMAIN\COMPUTER", for example "kerberos:CORP\SRV01".
                result.Authority = @"kerberos:" + netBIOSDomainName + @"\" + remoteComputerName;
            }
            else
            {
                result.Authority = @"kerberos:" + remoteComputerName;
            }
            return result;
        }
        /// <summary>
        /// Gets a current application's directory.
        /// </summary>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetAssemblyDirectory()
        {
            // In a web request the bin folder under the application path is returned, not the
            // assembly location.
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
                return Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "bin");

            // If reading the location or directory throws, the process's current directory is
            // used.
            try
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            catch
            {
                return System.Environment.CurrentDirectory;
            }
        }
        /// <summary>
        /// Gets a current application's directory. Designed for non-console applications.
        /// </summary>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetCurrentDirectory()
        {
            // Unlike GetAssemblyDirectory, "bin" is not appended here.
            if (HttpContext.Current != null && HttpContext.Current.Request.PhysicalApplicationPath != null)
                return HttpContext.Current.Request.PhysicalApplicationPath;

            try
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            catch
            {
                return System.Environment.CurrentDirectory;
            }

        }
        /// <summary>
        /// Gets an event ID. The return value will be always a positive even though a range is between negative and positive.
        /// </summary>
        /// <param name="instanceID">instanceID</param>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetEventID(long instanceID)
        {
            // The magnitude is masked to its low 30 bits, so the cast to int cannot overflow. For
            // example, 0x40000005 gives 5.
            int returnID = (int)((instanceID < 0 ? -instanceID : instanceID) & 0x3FFFFFFF);
            // The input's sign is reapplied, so -0x40000005 gives -5.
            return instanceID < 0 ? -returnID : returnID;
        }
        /// <summary>
        /// Gets a name of current requesting user.
        /// </summary>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetRequestingUser()
        {
            String ReqestingUser = String.Empty;

            // Any exception, such as a missing User, leaves the empty string.
            try
            {
                if (System.Web.HttpContext.Current != null)
                    ReqestingUser = HttpContext.Current.User.Identity.Name;
                else
                    ReqestingUser = Environment.UserDomainName + "\\" + Environment.UserName;
            }
            catch { }

            // Anything IsString rejects becomes "<Unknown>".
            if (!FLibValidation.IsString(ReqestingUser)) ReqestingUser = "<Unknown>";

            return ReqestingUser;
        }
        /// <summary>
        /// Gets a SHA-1 hash value from a string.
        /// </summary>
        /// <param name="text">text</param>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GetSHA1Hash(String text)
        {
            SHA1CryptoServiceProvider cryptoServiceProvider = new SHA1CryptoServiceProvider();
            String result = null;
            String hashData;
            // Text is hashed as UTF-8, and a null text throws.
            byte[] arrbytHashValue = cryptoServiceProvider.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text));

            foreach (byte b in arrbytHashValue)
            {
                hashData = System.Convert.ToString(b, 16);
                // Each byte is padded to two lowercase hex digits, so 0x0A gives "0a" and the
                // 20-byte hash always gives 40 characters.
                if (hashData.Length == 1) hashData = "0" + hashData;
                result += hashData;
            }
            return result;
        }
        /// <summary>
        /// Gets a value whether the operating system is 64-bit.
        /// </summary>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Is64BitOperatingSystem()
        {
            try
            {
                // Any architecture other than X86 counts as 64-bit. A missing key or value, or any
                // error, gives false.
                RegistryKey _rk = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Control\Session Manager\Environment");
                if (_rk != null)
                {
                    String OperatingSystemArchitecture = (String)_rk.GetValue("PROCESSOR_ARCHITECTURE");
                    _rk.Close();

                    if (OperatingSystemArchitecture.ToUpper() == "X86") return false;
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
        /// Gets a value whether the specified computer's operating system is 64-bit.
        /// </summary>
        /// <param name="ComputerName">Computer name</param>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Is64BitOperatingSystem(String ComputerName)
        {
            try
            {
                // This needs remote registry access to ComputerName. Any connection or read
                // failure gives false.
                RegistryKey _rk = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ComputerName).OpenSubKey(@"System\CurrentControlSet\Control\Session Manager\Environment");
                if (_rk != null)
                {
                    String OperatingSystemArchitecture = (String)_rk.GetValue("PROCESSOR_ARCHITECTURE");
                    _rk.Close();

                    if (OperatingSystemArchitecture.ToUpper() == "X86") return false;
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
        /// Gets the number of occurrences of a character in a string, ignoring case.
        /// </summary>
        /// <param name="strValue">String value.</param>
        /// <param name="c">Character</param>
        /// <returns></returns>
        /// <remarks>You need to specify MethodImpl(MethodImplOptions.NoInlining) when .NET Framework is processing codes like below.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int OccurencesOfChar(String strValue, char c)
        {
            int result = 0;
            // Both sides are compared upper-cased with the current culture. For example, "Banana"
            // with 'a' gives 3.
            String chrOrig = c.ToString().ToUpper();
            foreach (var chr in strValue)
                if (chrOrig == chr.ToString().ToUpper()) result++;

            return result;
        }
    }
}
