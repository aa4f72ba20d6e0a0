using Microsoft.Win32;
using System;
using System.Reflection;

namespace FuncLib
{
    /// <summary>
    /// Contains the Registry Functions class.
    /// </summary>
    public sealed class FLibRegistry
    {
        #region Datavariables
        private readonly FLibProvider m_flibProvider;
        #endregion

        #region Methods
        /// <summary>
        /// Creates new instance of the FLibModuleRegistry class.
        /// </summary>  
        public FLibRegistry(FLibProvider funcLibProvider)
        {
            m_flibProvider = funcLibProvider;
        }

        /// <summary>
        /// Copy Remote Registry Keys from source to target including all sub keys and values.
        /// </summary>
        /// <param name="ComputerName">The ComputerName where the Registry Path is located (use string.Empty for local computer).</param>
        /// <param name="sourceFLibRegistryFolder">The Source Registry Folder.</param>
        /// <param name="SourceRegistryPath">The Source Registry Path.</param>
        /// <param name="targetFLibRegistryFolder">The Target Registry Folder.</param>
        /// <param name="TargetRegistryPath">The Target Registry Path.</param>
        /// <param name="SourceRegistryView">The Source Registry View.</param>
        /// <param name="TargetRegistryView">The Target Registry View.</param>
        /// <returns>True if successfully.</returns>
        public bool CopyRegistryKey(string ComputerName, FLibRegistryFolders sourceFLibRegistryFolder, string SourceRegistryPath, FLibRegistryFolders targetFLibRegistryFolder, string TargetRegistryPath, RegistryView SourceRegistryView = RegistryView.Default, RegistryView TargetRegistryView = RegistryView.Default)
        {
            // Every public method here logs its own failure through the provider and then returns
            // a neutral value instead of throwing.
            MethodBase methodBase = MethodInfo.GetCurrentMethod();
            try
            {
                RegistryKey sourceRegistryKey;
                RegistryKey targetRegistryKey;
                // The source is opened read-only and must already exist. The target is created if
                // it is missing.
                sourceRegistryKey = GetRegistryKey(ComputerName, sourceFLibRegistryFolder, SourceRegistryPath, false, SourceRegistryView);
                if (sourceRegistryKey == null)
                    throw new Exception("Couldn't open source Registry Key");

                targetRegistryKey = CreateAndGetRegistryKey(ComputerName, targetFLibRegistryFolder, TargetRegistryPath, TargetRegistryView);
                if (targetRegistryKey == null)
                    throw new Exception("Couldn't open target Registry Key");

                // The inner finally closes both keys even when the copy fails partway. The
                // exception still reaches the outer catch, and the method returns false.
                try
                {
                    RecurseCopyRegistryKey(sourceRegistryKey, targetRegistryKey);
                }
                finally
                {
                    targetRegistryKey.Close();
                    sourceRegistryKey.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                m_flibProvider.Logging.LogEvent(methodBase.MethodHandle, e.Message, e.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }

        /// <summary>
        /// Creates and opens a RegistryKey.
        /// </summary>  
        /// <param name="ComputerName">The ComputerName where the Registry Path exists (use string.Empty for local computer).</param>
        /// <param name="fLibRegistryFolder">Registry Folder.</param>
        /// <param name="RegistryPath">Registry Path.</param>
        /// <param name="registryView">The Registry View.</param>
        /// <returns>RegistryKey created</returns>
        internal RegistryKey CreateAndGetRegistryKey(string ComputerName, FLibRegistryFolders fLibRegistryFolder, string RegistryPath, RegistryView registryView = RegistryView.Default)
        {
            MethodBase methodBase = MethodInfo.GetCurrentMethod();
            try
            {
                // This first tries to open the key with write access. A new key is created only
                // when that returns null.
                RegistryKey registryKey = GetRegistryKey(ComputerName, fLibRegistryFolder, RegistryPath, true, registryView);
                if (registryKey == null)
                {
                    switch (fLibRegistryFolder)
                    {
                        case FLibRegistryFolders.HKEY_CLASSES_ROOT:
                            // CreateSubKey also creates any missing intermediate keys and returns
                            // the key opened for writing.
                            registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.ClassesRoot, ComputerName, registryView).CreateSubKey(RegistryPath);
                            break;
                        case FLibRegistryFolders.HKEY_CURRENT_CONFIG:
                            registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.CurrentConfig, ComputerName, registryView).CreateSubKey(RegistryPath);
                            break;
                        case FLibRegistryFolders.HKEY_CURRENT_USER:
                            registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.CurrentUser, ComputerName, registryView).CreateSubKey(RegistryPath);
                            break;
                        case FLibRegistryFolders.HKEY_LOCAL_MACHINE:
                            registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ComputerName, registryView).CreateSubKey(RegistryPath);
                            break;
                        case FLibRegistryFolders.HKEY_USERS:
                            registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.Users, ComputerName, registryView).CreateSubKey(RegistryPath);
                            break;
                        // A folder value not listed here leaves the result null, so callers see
                        // the same null as for a failure.
                        default:
                            break;
                    }
                }

                return registryKey;
            }
            catch (Exception e)
            {
                m_flibProvider.Logging.LogEvent(methodBase.MethodHandle, e.Message, e.StackTrace, FLibErrorLevels.Error);
                return null;
            }
        }

        /// <summary>
        /// Gets specific registry key.
        /// </summary>
        /// <param name="ComputerName">The ComputerName where the Registry Path exists (use string.Empty for local computer).</param>
        /// <param name="fLibRegistryFolder">Registry Folder.</param>
        /// <param name="RegistryPath">Regsitry Path.</param>
        /// <param name="Writable">Open the key with write access.</param>
        /// <param name="registryView">Registry View.</param>
        /// <returns>Registry Key value.</returns>
        public RegistryKey GetRegistryKey(string ComputerName, FLibRegistryFolders fLibRegistryFolder, string RegistryPath, bool Writable, RegistryView registryView = RegistryView.Default)
        {
            MethodBase methodBase = MethodInfo.GetCurrentMethod();
            RegistryKey registryKey = null;

            try
            {
                // Each case opens the hive base key on ComputerName in the given view. OpenSubKey
                // returns null when the path does not exist, and that null is passed on to the
                // caller.
                switch (fLibRegistryFolder)
                {
                    case FLibRegistryFolders.HKEY_CLASSES_ROOT:
                        registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.ClassesRoot, ComputerName, registryView).OpenSubKey(RegistryPath, Writable);
                        break;
                    case FLibRegistryFolders.HKEY_CURRENT_CONFIG:
                        registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.CurrentConfig, ComputerName, registryView).OpenSubKey(RegistryPath, Writable);
                        break;
                    case FLibRegistryFolders.HKEY_CURRENT_USER:
                        registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.CurrentUser, ComputerName, registryView).OpenSubKey(RegistryPath, Writable);
                        break;
                    case FLibRegistryFolders.HKEY_LOCAL_MACHINE:
                        registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ComputerName, registryView).OpenSubKey(RegistryPath, Writable);
                        break;
                    case FLibRegistryFolders.HKEY_USERS:
                        registryKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.Users, ComputerName, registryView).OpenSubKey(RegistryPath, Writable);
                        break;
                    // An unlisted folder returns null, just as a missing path does.
                    default:
                        break;
                }

                return registryKey;
            }
            catch (Exception e)
            {
                m_flibProvider.Logging.LogEvent(methodBase.MethodHandle, e.Message, e.StackTrace, FLibErrorLevels.Error);
                return null;
            }
        }

        /// <summary>
        /// Gets the Registry Value for a specific Key.
        /// </summary>
        /// <param name="fLibRegistryFolder">Registry Folder.</param>
        /// <param name="RegistryPath">Registry Path.</param>
        /// <param name="RegistryKey">Registry Key.</param>
        /// <param name="registryView">Registry View.</param>
        /// <returns>Registry Value.</returns>
        public string GetRegistryValue(FLibRegistryFolders fLibRegistryFolder, string RegistryPath, string RegistryKey, RegistryView registryView = RegistryView.Default)
        {
            // This overload passes Environment.MachineName, not string.Empty, so the local machine
            // is addressed by name through OpenRemoteBaseKey.
            return GetRegistryValue(Environment.MachineName, fLibRegistryFolder, RegistryPath, RegistryKey, registryView);
        }

        /// <summary>
        /// Gets the Registry Value for a specific Key.
        /// </summary>
        /// <param name="ComputerName">The ComputerName where the Registry Path exists (use string.Empty for local computer).</param>
        /// <param name="fLibRegistryFolder">Registry Folder.</param>
        /// <param name="RegistryPath">Registry Path.</param>
        /// <param name="RegistryKey">Registry Key.</param>
        /// <param name="registryView">Registry View.</param>
        /// <returns>Registry Value.</returns>
        public string GetRegistryValue(string ComputerName, FLibRegistryFolders fLibRegistryFolder, string RegistryPath, string RegistryKey, RegistryView registryView = RegistryView.Default)
        {
            MethodBase methodBase = MethodInfo.GetCurrentMethod();
            string strRegistryValue = string.Empty;
            RegistryKey registrySubKey = GetRegistryKey(ComputerName, fLibRegistryFolder, RegistryPath, false, registryView);

            try
            {
                if (registrySubKey != null)
                {
                    // GetValueKind throws for a value name that does not exist, so a missing value
                    // ends in the catch and reads as an empty string.
                    RegistryValueKind valueKind = registrySubKey.GetValueKind(RegistryKey);
                    // MultiString and Binary values hold arrays, and ToString would give only the
                    // array type name, so both are returned as an empty string.
                    if (valueKind != RegistryValueKind.MultiString && valueKind != RegistryValueKind.Binary)
                        strRegistryValue = registrySubKey.GetValue(RegistryKey).ToString();
                    else
                        strRegistryValue = string.Empty;

                    registrySubKey.Close();
                }
            }
            catch (Exception e)
            {
                m_flibProvider.Logging.LogEvent(methodBase.MethodHandle, e.Message, e.StackTrace, FLibErrorLevels.Error);
                // A missing path, a missing value, an array value and a read failure all return
                // the same empty string, so callers cannot tell them apart.
                strRegistryValue = string.Empty;
            }

            return strRegistryValue;
        }

        /// <summary>
        /// Gets the Registry Value Kind for a specific Key.
        /// </summary>
        /// <param name="fLibRegistryFolder">Registry Folder.</param>
        /// <param name="RegistryPath">Registry Path.</param>
        /// <param name="RegistryValue">Registry Key Value.</param>
        /// <param name="registryView">Registry View.</param>
        /// <returns>Registry Value Kind.</returns>
        public RegistryValueKind GetRegistryValueKind(FLibRegistryFolders fLibRegistryFolder, string RegistryPath, string RegistryValue, RegistryView registryView = RegistryView.Default)
        {
            return GetRegistryValueKind(Environment.MachineName, fLibRegistryFolder, RegistryPath, RegistryValue, registryView);
        }

        /// <summary>
        /// Gets the Registry Value Kind for a specific Key.
        /// </summary>
        /// <param name="ComputerName">The ComputerName where the Registry Path exists (use string.Empty for local computer).</param>
        /// <param name="fLibRegistryFolder">Registry Folder.</param>
        /// <param name="RegistryPath">Registry Path.</param>
        /// <param name="RegistryValue">Registry Key Value.</param>
        /// <param name="registryView">Registry View.</param>
        /// <returns>Registry Value Kind.</returns>
        public RegistryValueKind GetRegistryValueKind(string ComputerName, FLibRegistryFolders fLibRegistryFolder, string RegistryPath, string RegistryValue, RegistryView registryView = RegistryView.Default)
        {
            MethodBase methodBase = MethodInfo.GetCurrentMethod();
            try
            {
                // A missing path makes GetRegistryKey return null, so the call throws and ends in
                // the catch. A missing path and a missing value both return Unknown.
                return GetRegistryKey(ComputerName, fLibRegistryFolder, RegistryPath, false, registryView).GetValueKind(RegistryValue);
            }
            catch (Exception e)
            {
                m_flibProvider.Logging.LogEvent(methodBase.MethodHandle, e.Message, e.StackTrace, FLibErrorLevels.Error);
                return RegistryValueKind.Unknown;
            }
        }

        /// <summary>
        /// Recurse through registy to copy
        /// </summary>
        /// <param name="sourceKey">Source key.</param>
        /// <param name="destinationKey">Destination key.</param>
        internal static void RecurseCopyRegistryKey(RegistryKey sourceKey, RegistryKey destinationKey)
        {
            // DoNotExpandEnvironmentNames keeps the %NAME% placeholders of ExpandString values.
            // Passing the source kind to SetValue keeps the copy identical instead of storing
            // expanded text.
            foreach (string valueName in sourceKey.GetValueNames())
            {
                object objValue = sourceKey.GetValue(valueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                RegistryValueKind valKind = sourceKey.GetValueKind(valueName);
                // Values with the same name in the target are overwritten. Values and subkeys that
                // exist only in the target are kept.
                destinationKey.SetValue(valueName, objValue, valKind);
            }

            foreach (string sourceSubKeyName in sourceKey.GetSubKeyNames())
            {
                // Subkeys are opened read-only on the source side and created or opened on the
                // target side. Recursion goes as deep as the source tree.
                RegistryKey sourceSubKey = sourceKey.OpenSubKey(sourceSubKeyName);
                RegistryKey destSubKey = destinationKey.CreateSubKey(sourceSubKeyName);
                RecurseCopyRegistryKey(sourceSubKey, destSubKey);
                sourceSubKey.Close();
                destSubKey.Close();
            }
        }

        /// <summary>
        /// Test a specific Registry Key if existing - should be used for DWORD and QWORD keys as it will return false for 0 key value.
        /// </summary>
        /// <param name="fLibRegistryFolder">Registry Folder.</param>
        /// <param name="RegistryPath">Path.</param>
        /// <param name="RegistryKey">Key.</param>
        /// <param name="registryView">Registry View.</param>
        /// <returns>True if exists.</returns>
        public bool RegistryKeyExists(FLibRegistryFolders fLibRegistryFolder, string RegistryPath, string RegistryKey, RegistryView registryView = RegistryView.Default)
        {
            return RegistryKeyExists(Environment.MachineName, fLibRegistryFolder, RegistryPath, RegistryKey, registryView);
        }

        /// <summary>
        /// Test a specific Registry Key if existing - should be used for DWORD and QWORD keys as it will return false for 0 key value.
        /// </summary>
        /// <param name="ComputerName">The ComputerName where the Registry Path exists (use string.Empty for local computer).</param>
        /// <param name="fLibRegistryFolder">Registry Folder.</param>
        /// <param name="RegistryPath">Path.</param>
        /// <param name="RegistryKey">Key.</param>
        /// <param name="registryView">Registry View.</param>
        /// <returns>True if exists.</returns>
        public bool RegistryKeyExists(string ComputerName, FLibRegistryFolders fLibRegistryFolder, string RegistryPath, string RegistryKey, RegistryView registryView = RegistryView.Default)
        {
            MethodBase methodBase = MethodInfo.GetCurrentMethod();
            try
            {
                // The answer comes from GetRegistryValue, so a missing value, a MultiString or
                // Binary value, and a read failure all give the same empty string and are judged
                // alike by IsString.
                return FLibValidation.IsString(GetRegistryValue(ComputerName, fLibRegistryFolder, RegistryPath, RegistryKey, registryView));
            }
            catch (Exception e)
            {
                m_flibProvider.Logging.LogEvent(methodBase.MethodHandle, e.Message, e.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }

        /// <summary>
        /// Test a specific key if existing.
        /// </summary>
        /// <param name="fLibRegistryFolder">Registry Folder.</param>
        /// <param name="RegistryPath">Path.</param>
        /// <param name="registryView">Registry View.</param>
        /// <returns>True if exists.</returns>
        public bool RegistryPathExists(FLibRegistryFolders fLibRegistryFolder, string RegistryPath, RegistryView registryView = RegistryView.Default)
        {
            return RegistryPathExists(Environment.MachineName, fLibRegistryFolder, RegistryPath, registryView);
        }

        /// <summary>
        /// Test a specific key if existing.
        /// </summary>
        /// <param name="ComputerName">The ComputerName where the Registry Path exists (use string.Empty for local computer).</param>
        /// <param name="fLibRegistryFolder">Registry Folder.</param>
        /// <param name="RegistryPath">Path.</param>
        /// <param name="registryView">Registry View.</param>
        /// <returns>True if exists.</returns>
        public bool RegistryPathExists(string ComputerName, FLibRegistryFolders fLibRegistryFolder, string RegistryPath, RegistryView registryView = RegistryView.Default)
        {
            MethodBase methodBase = MethodInfo.GetCurrentMethod();
            try
            {
                // The key is opened read-only and closed at once, so only read access is needed
                // and only its existence is reported.
                RegistryKey registryKey = GetRegistryKey(ComputerName, fLibRegistryFolder, RegistryPath, false, registryView);

                if (registryKey == null)
                    return false;

                registryKey.Close();
                return true;
            }
            catch (Exception e)
            {
                m_flibProvider.Logging.LogEvent(methodBase.MethodHandle, e.Message, e.StackTrace, FLibErrorLevels.Error);
                return false;
            }
        }

        /// <summary>
        /// Sets the Registry Value for a Registry Key.
        /// </summary>
        /// <param name="fLibRegistryFolder">Registry Folder.</param>
        /// <param name="RegistryPath">Registry Path.</param>
        /// <param name="RegistryKey">Registry Key.</param>
        /// <param name="RegistryValue">Registry Value.</param>
        /// <param name="ValueKind">Registry Value Kind.</param>
        /// <param name="registryView">Registry View.</param>
        /// <returns>True if successfully.</returns>
        public bool SetRegistryValue(FLibRegistryFolders fLibRegistryFolder, string RegistryPath, string RegistryKey, string RegistryValue, RegistryValueKind ValueKind, RegistryView registryView = RegistryView.Default)
        {
            // The local overload accepts only a string value and passes Environment.MachineName
            // rather than string.Empty.
            return SetRegistryValue(Environment.MachineName, fLibRegistryFolder, RegistryPath, RegistryKey, RegistryValue, ValueKind, registryView);
        }

        /// <summary>
        /// Sets the Registry Value for a Registry Key.
        /// </summary>
        /// <param name="ComputerName">The ComputerName where key should be set (use string.Empty for local computer).</param>
        /// <param name="fLibRegistryFolder">Registry Folder.</param>
        /// <param name="RegistryPath">Registry Path.</param>
        /// <param name="RegistryKey">Registry Key.</param>
        /// <param name="RegistryValue">Registry Value.</param>
        /// <param name="ValueKind">Registry Value Kind.</param>
        /// <param name="registryView">Registry View.</param>
        /// <returns>True if successfully.</returns>
        public bool SetRegistryValue(string ComputerName, FLibRegistryFolders fLibRegistryFolder, string RegistryPath, string RegistryKey, object RegistryValue, RegistryValueKind ValueKind, RegistryView registryView = RegistryView.Default)
        {
            MethodBase methodBase = MethodInfo.GetCurrentMethod();
            bool boResult = false;
            // The path is created if it is missing, so setting a value can also create new keys
            // even when SetValue then fails.
            RegistryKey remoteRegistryKey = CreateAndGetRegistryKey(ComputerName, fLibRegistryFolder, RegistryPath, registryView);

            try
            {
                if (remoteRegistryKey != null)
                {
                    // The value must fit ValueKind, for example a number for DWord. Otherwise
                    // SetValue throws, and the method returns false.
                    remoteRegistryKey.SetValue(RegistryKey, RegistryValue, ValueKind);
                    remoteRegistryKey.Close();
                    boResult = true;
                }
            }
            catch (Exception e)
            {
                m_flibProvider.Logging.LogEvent(methodBase.MethodHandle, e.Message, e.StackTrace, FLibErrorLevels.Error);
                boResult = false;
            }

            return boResult;
        }
        #endregion
    }
}
