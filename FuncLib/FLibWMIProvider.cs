using System;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FuncLib
{
    /// <summary>
    /// Runs WMI queries and reads WMI objects on the local or a remote machine, with the Invoker's (<see cref="FLibProvider"/>'s) credentials.
    /// </summary>
    public sealed class FLibWMIProvider
    {
        readonly FLibProvider m_flibProvider;
        readonly ManagementScope m_scope;

        /// <summary>
        /// Initializes a new instance of the <see cref="FLibWMIProvider"/> for the local namespace root\cimv2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FLibWMIProvider(FLibProvider funcLibProvider) : this(funcLibProvider, @"\\.\root\cimv2")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FLibWMIProvider"/> for the given namespace path (like <c>\\Server01\root\cimv2</c>).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FLibWMIProvider(FLibProvider funcLibProvider, string scopePath)
        {
            m_flibProvider = funcLibProvider;
            // Only stores the path; no connection is made until a query runs.
            m_scope = new ManagementScope(scopePath);
        }

        /// <summary>
        /// Runs a WQL query in the namespace of this provider.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ManagementObjectCollection ExecuteQuery(string wql)
        {
            // Not caught here: a bad path or denied access throws to the caller, unlike the other
            // members.
            m_scope.Connect();
            using (var searcher = new ManagementObjectSearcher(m_scope, new ObjectQuery(wql)))
            {
                // The caller owns the returned collection and should dispose it.
                return searcher.Get();
            }
        }

        /// <summary>
        /// Gets the object with the given relative path (like <c>Win32_Service.Name='Spooler'</c>) in the namespace of this provider, or null when it is not found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ManagementObject GetManagementObject(string relativePath)
        {
            // Builds a path like \\.\root\cimv2:Win32_Service.Name='Spooler'. The relative path
            // must not carry its own namespace, and escaping quotes in key values is left to the
            // caller.
            return GetManagementObject(new ManagementPath(m_scope.Path.Path + ":" + relativePath));
        }

        /// <summary>
        /// Gets the object with the given path, or null when it is not found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ManagementObject GetManagementObject(ManagementPath path)
        {
            try
            {
                var mObject = new ManagementObject(path);
                // Binds now, so a missing object throws here and returns null rather than failing
                // on the first property read.
                mObject.Get();
                return mObject;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(MethodBase.GetCurrentMethod().MethodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Warning);
                return null;
            }
        }

        /// <summary>
        /// Pings the computer; returns 0 when it answers, else the <see cref="IPStatus"/> of the reply (or -1 when the ping fails).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Ping(string ComputerName)
        {
            try
            {
                using (var ping = new Ping())
                {
                    // Uses a 3000 ms timeout; IPStatus.Success is 0. An unresolvable name throws
                    // and gives -1.
                    return (int)ping.Send(ComputerName, 3000).Status;
                }
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(MethodBase.GetCurrentMethod().MethodHandle, ex.Message, ex.StackTrace, FLibErrorLevels.Warning);
                return -1;
            }
        }
    }
}
