namespace FuncLib
{
    using Microsoft.Win32;
    using System;
    using System.Data;
    using System.Management;
    using System.DirectoryServices;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Net;

    /// <summary>
    /// The FLibComputer class represents the Computer Core.
    /// </summary>
    /// <remarks>
    /// Usage example:
    /// 
    /// Dim comp as New FLibComputer
    /// Computer.GetDNSHostName(System.Environment.MachineName)
    /// </remarks>
    public sealed class FLibComputer
    {
        /// <summary>
        /// The provider supplies the logging used by every method. Each method logs a failure
        /// through it and returns an empty or default value instead of throwing.
        /// </summary>
        private readonly FLibProvider m_flibProvider;

        /// <summary>
        /// FLibComputer Constructor
        /// </summary>
        /// <param name="funcLibProvider">The System.Reference to the FLibProvider Object of the active FuncLib session.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FLibComputer(FLibProvider funcLibProvider)
        {
            m_flibProvider = funcLibProvider;
        }

        /// <summary>
        /// Gets the default language of the current system.
        /// </summary>
        /// <param name="ComputerName">The System.String system hostname of the computer to get the value from.</param>
        /// <returns>A System.String containing the default language.</returns>
        /// <remarks>
        /// Usage example:
        /// 
        /// Dim lang As String
        /// lang = Computer.GetDefaultLanguage(System.Environment.MachineName)
        /// 
        /// Value examples on x64:
        /// DA-DK
        /// DE-DE
        /// EN-US
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDefaultLanguage(string ComputerName)
        {
            // The handle is taken before the try so the catch can hand it to the logger.
            // NoInlining keeps GetCurrentMethod reporting this method rather than a caller it was
            // inlined into.
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                string ouput = string.Empty;

                // ERROR HANDLING - COMPUTERNAME EMPTY
                if (ComputerName == null || ComputerName.Trim().Length == 0)
                    throw new Exception("ComputerName must not be empty.");

                // GET HANDLE TO REGISTRY
                RegistryKey key = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ComputerName);
                // The key is opened read-only. If it is absent, OpenSubKey returns null and the
                // next line throws, so the result is an empty string. "Default" holds the locale
                // as hex text: "0407" parses to 1031, whose culture name "de-DE" is upper-cased to
                // "DE-DE".
                RegistryKey subKey = key.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Nls\Language", false);
                // CULTURE NAME OF THE HEXADECIMAL LOCALE IDENTIFIER (0409 -> EN-US)
                ouput = new System.Globalization.CultureInfo(Convert.ToInt32(subKey.GetValue("Default").ToString(), 16)).Name.ToUpper();
                subKey.Close();
                key.Close();
                return ouput;
            }
            catch (Exception ex)
            {
                // LOG ERROR
                m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                // Every failure, including a blank name, ends here. Callers cannot tell a blank
                // name from an unreachable host or a missing key.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the default username of the local system.
        /// </summary>
        /// <returns>A System.String containing the default username.</returns>
        /// <remarks>
        /// Usage example:
        /// 
        /// Dim defaultuser As String
        /// defaultuser = Computer.GetDefaultUserName();
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDefaultUserName()
        {
            // The local machine is read through the same remote-registry path, addressed by its
            // own name.
            return GetDefaultUserName(System.Environment.MachineName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDefaultUserName(string ComputerName)
        {
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                string output = string.Empty;
                // Unlike GetDefaultLanguage, a null or blank name returns empty without throwing
                // or logging.
                if (ComputerName == null || ComputerName.Trim().Length == 0)
                {
                    return output;
                }
                else
                {
                    RegistryKey key = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ComputerName);
                    RegistryKey subKey = key.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon", false);
                    // If DefaultUserName is not set, GetValue returns null and ToString throws, so
                    // the caller gets an empty string.
                    output = subKey.GetValue("DefaultUserName").ToString();
                    subKey.Close();
                    key.Close();
                    // Only successful lookups are logged at info level, with the name queried and
                    // the value found.
                    m_flibProvider.Logging.LogInfo(currentMethod, new[] { ComputerName }, output);
                    return output;
                }
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the DNS short host name by the Computer NetBIOs name.
        /// </summary>
        /// <param name="ComputerName">The System.String system hostname of the computer to get the value from.</param>
        /// <returns>A System.String containing the DNS shortname.</returns>
        /// <remarks>
        /// Usage example:
        /// 
        /// Dim shortHostname As String
        /// shortHostname = Computer.GetDNSHostName(System.Environment.MachineName);
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDNSHostName(string ComputerName)
        {
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                string output = string.Empty;
                // HostName is whatever the resolver returns, which may be a fully qualified name.
                // A null name throws and yields an empty string.
                output = Dns.GetHostEntry(ComputerName).HostName;
                m_flibProvider.Logging.LogInfo(currentMethod, new[] { ComputerName }, output);
                return output;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the DNS short host name by the Computer NetBIOs name from an Microsoft Active Directory service.
        /// </summary>
        /// <param name="ComputerName">The System.String system hostname of the computer to get the value from.</param>
        /// <returns>A System.String containing the DNS shortname.</returns>
        /// <remarks>
        /// Usage example:
        /// 
        /// Dim shortHostname As String
        /// shortHostname = Computer.GetDNSHostNameFromActiveDirectory(System.Environment.MachineName);
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDNSHostNameFromActiveDirectory(string ComputerName)
        {
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                if (ComputerName == null || ComputerName.Trim().Length == 0)
                    throw new Exception("Parameter ComputerName is empty.");

                // RootDSE's dnsHostName names the directory server this session is bound to. The
                // search below is rooted at that server's default naming context.
                DirectoryEntry _entry = new DirectoryEntry("LDAP://RootDSE");
                string currentDomain = _entry.Invoke("Get", new object[] { "dnsHostName" }).ToString();
                DirectoryEntry currentDomainRoot = new DirectoryEntry("LDAP://" + currentDomain);
                DirectorySearcher searcher = new DirectorySearcher(currentDomainRoot);
                // Filter metacharacters are escaped so a name cannot alter the filter. The
                // backslash must be replaced first, otherwise the backslashes added by the later
                // replacements would be escaped again. For example, "PC(1)" becomes "PC\281\29".
                string filterName = ComputerName.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
                // Matching is on cn, so ComputerName must equal the computer object's common name.
                // FindOne returns only the first match.
                searcher.Filter = "(&(objectCategory=computer)(objectClass=computer)(cn=" + filterName + "))";
                searcher.SearchScope = SearchScope.Subtree;
                SearchResult result = searcher.FindOne();
                if (result == null)
                {
                    throw new Exception("No computer object was found in Active Directory for the computer " + ComputerName + ".");
                }
                string output = result.GetDirectoryEntry().Invoke("Get", new object[] { "dNSHostName" }).ToString();
                // A value that fails IsString counts as an error, so callers only ever see a
                // usable name or an empty string.
                if (!FLibValidation.IsString(output))
                {
                    throw new Exception("The DNS host name is empty in Active Directory for the computer " + ComputerName + ".");
                }
                else
                {
                    m_flibProvider.Logging.LogInfo(currentMethod, new[] { ComputerName }, output);
                    return output;
                }
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the timezone description and UTC offset value of the local computer.
        /// </summary>
        /// <returns>A TimeZoneInfo containing the description and UTC offset of the local computer</returns>
        /// <remarks>
        /// Usage example:
        /// 
        /// Dim timezone As TimeZoneInfo
        /// timezone = Computer.GetTimeZoneInfo();
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TimeZoneInfo GetTimeZoneInfo()
        {
            // The local machine is queried through WMI by its own name.
            return GetTimeZoneInfo(System.Environment.MachineName);
        }

        /// <summary>
        /// Gets the timezone description and UTC offset value of the computer specified.
        /// </summary>
        /// <param name="ComputerName">The System.String system hostname of the computer to get the value from.</param>
        /// <returns>A TimeZoneInfo containing the description and UTC offset of the computer specified</returns>
        /// <remarks>
        /// Usage example:
        /// 
        /// Dim timezone As TimeZoneInfo
        /// timezone = Computer.GetTimeZoneInfo(System.Environment.MachineName);
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TimeZoneInfo GetTimeZoneInfo(string ComputerName)
        {
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
            // Returned unchanged when the query yields no instance or fails.
            TimeZoneInfo output = default(TimeZoneInfo);
            // Every "\\" pair is removed so the path below always has exactly one prefix:
            // "\\SRV01" gives "\\SRV01\root\cimv2".
            ComputerName = ComputerName.Replace(@"\\", null);
            try
            {
                FLibWMIProvider wmi = new FLibWMIProvider(m_flibProvider, @"\\" + ComputerName + @"\root\cimv2");


                ManagementObjectCollection data = wmi.ExecuteQuery("SELECT * FROM Win32_TimeZone");
                // Only the first Win32_TimeZone instance is read; the loop exits after one row.
                foreach (ManagementObject Timezone in data)
                {
                    output.Description = Timezone["Description"].ToString();
                    // A Bias that is not an integer throws here and is logged in the catch.
                    output.Bias = int.Parse(Timezone["Bias"].ToString());
                    break;
                }

                m_flibProvider.Logging.LogInfo(currentMethod, new[] { ComputerName }, output.Description);
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
            }

            return output;
        }

        /// <summary>
        /// The Windows directory.
        /// </summary>
        /// <returns>Returns the path to the Windows directory.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetWindowsDirectory()
        {
            return GetWindowsDirectory(System.Environment.MachineName);
        }

        /// <summary>
        /// The Windows directory.
        /// </summary>
        /// <param name="ComputerName">The System.String system hostname of the computer to get the value from.</param>
        /// <returns>Returns the path to the Windows directory.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetWindowsDirectory(string ComputerName)
        {
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                var output = string.Empty;

                // Here the name is used as given, without stripping a leading "\\".
                FLibWMIProvider wmi = new FLibWMIProvider(m_flibProvider, @"\\" + ComputerName + @"\root\cimv2");
                ManagementObjectCollection coll = wmi.ExecuteQuery("SELECT * FROM Win32_OperatingSystem");
                // Only the first operating-system instance is read.
                foreach (ManagementObject mo in coll)
                {
                    output = (string)mo.GetPropertyValue("WindowsDirectory");
                    break;
                }

                // A bare drive root such as "C:\" or an empty value is returned as is. Longer
                // paths become administrative-share UNC paths: "C:\Windows" on SRV01 gives
                // "\\SRV01\C$\Windows".
                if (output.Trim().Length > 3)
                {
                    output = output.Replace(":", "$");
                    output = @"\\" + ComputerName + @"\" + output;
                }

                m_flibProvider.Logging.LogInfo(currentMethod, new[] { ComputerName }, output);
                return output;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// Determinate if the Computer is part of a domain or not.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPartOfDomain()
        {
            return IsPartOfDomain(System.Environment.MachineName);
        }

        /// <summary>
        /// Determinate if the Computer is part of a domain or not.
        /// </summary>
        /// <param name="ComputerName">The System.String system hostname of the computer to get the value from.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsPartOfDomain(string ComputerName)
        {
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                bool output = false;
                // Same "\\" stripping as in GetTimeZoneInfo, so both path forms are accepted.
                ComputerName = ComputerName.Replace(@"\\", null);
                FLibWMIProvider wmi = new FLibWMIProvider(m_flibProvider, @"\\" + ComputerName + @"\root\cimv2");
                ManagementObject wmiObject = wmi.GetManagementObject("Win32_ComputerSystem.Name='" + ComputerName + "'");
                // A missing instance yields false, the same as any error. False therefore does not
                // prove the machine is outside a domain.
                if (wmiObject != null)
                {
                    output = Convert.ToBoolean(wmiObject.GetPropertyValue("PartOfDomain"));
                }
                else
                {
                    output = false;
                }

                m_flibProvider.Logging.LogInfo(currentMethod, new[] { ComputerName }, output);
                return output;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }
    }
}
