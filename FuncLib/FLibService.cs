using System;
using System.Threading;
using System.Reflection;
using System.Management;
using System.Runtime.CompilerServices;

namespace FuncLib
{
    /// <summary>
    /// Provides with a capabilities to access and control the Services specified on a Remote machine using WMI queires.
    /// <para>These command do not require WinRM to be Up, on the remote machine to be promiseful.</para>
    /// <para>These functions rely only on the Invoker's (<see cref="FLibProvider"/>'s) credentials to authenticate and authorize access to the remote machine.</para>
    /// <para>Using these functions, the user can -- <c>Pause</c>, <c>Resume</c>, change the <c>Startup Type</c> of, check the <c>Status</c> of, <c>Start</c> and <c>Stop</c> services on a remote machine.</para>
    /// </summary>
    public sealed class FLibService
    {
        /// <summary>
        /// Passed to every FLibWMIProvider and FLibComputer this class creates and used for all
        /// logging; readonly, so it is set once by the constructor.
        /// </summary>
        readonly FLibProvider m_flibProvider;

        /// <summary>
        /// Text that <see cref="ManageService"/> returns, and <see cref="Start"/> and <see cref="Stop"/> compare with, when the action on the service succeeded.
        /// </summary>
        public const string SuccessText = "The operation completed successfully.";

        /// <summary>
        /// Initializes a new instance of the <see cref="FLibService"/> which is capable of querying and controlling the services over
        /// a remote server using WMI queries.
        /// <para>The client machine doesn't need to have WinRM up (Domain Computers are a security risk and must never start WinRM on startup, in AD Group Policy)</para>
        /// </summary>
        /// <param name="funcLibProvider"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FLibService(FLibProvider funcLibProvider)
        {
            m_flibProvider = funcLibProvider;
        }


        /// <summary>
        /// Changes the Startup type of a service on the specified windows client or this will be primarily used in services called from another applcation running locally
        /// <para>This method requires WMI to be enabled on a remote machine, and thus does not require for WinRM to be up and running on the Remote machine.</para>
        /// <para>By default, a user running 'Get-Service' on a Remote machine uses WinRM to gather little-information on the services running on that remote machine. In a case where
        /// more information about a service such as -- Startup was required, the cmdlet must check each Service manually, and pipe that data manually into other cmdlets.</para>
        /// <para>This method uses WMI (Windows Management Instrumentation) to aggregate all needed data about the Service. The only requirement is the Remote machine must have WMI exposed (which is a security risk),
        /// and the current account running this process must have access to the firewall, remote machine and WMI (through DCom)</para>
        /// </summary>
        /// <param name="ComputerName">Name of the machine this method should check for rights for, and then change the startup type of the service.<para>The machine must be Domain Joined</para></param>
        /// <param name="ServiceName">Name of the Local windows Service whose startup type must be changed on the Remote machine (use Get-FLibService cmdlet to view the services and their names on a machine)</param>
        /// <param name="StartupType">Startup Type that the Invoker is requesting for the Service to be set on the remote machine</param>
        /// <returns>Lower level exception description of why this operation failed, or the success text if the operation was sucessful</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ChangeStartupType(string ComputerName, string ServiceName, FLibServiceStartModes StartupType)
        {
            // Only ChangeStartMode uses StartupType; the other actions pass UNDEFINED. In
            // ManageService this action skips the disabled and state checks, so a disabled service
            // can still be given a new start mode.
            return ManageService(ComputerName, ServiceName, FLibServiceActions.ChangeStartMode, StartupType);
        }


        /// <summary>
        /// Attempts to pause the specified windows service on the Specified computername over WMI. The current user should have enough permission to do so (requires Administrator Privileges on Remote machine, and DCom access.
        /// <para>This method does not use WinRM to access the service, and therefore this method does not require for WinRM to be turned on, on the target computer. This method uses WMI/DCom to communicate</para>
        /// </summary>
        /// <param name="ComputerName">Name of the Computer on the network where this service is running (like 'WebServer01' or 'Databaseserver09')</param>
        /// <param name="ServiceName">Name of the service on the computer 'ComputerName' that is to be paused.</param>
        /// <returns>Lower level exception description of why this operation failed, or the success text if the operation was sucessful</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Pause(string ComputerName, string ServiceName)
        {
            return ManageService(ComputerName, ServiceName, FLibServiceActions.PauseService, FLibServiceStartModes.UNDEFINED);
        }


        /// <summary>
        /// Attempts to resume the specified windows service on the Specified computername over WMI. The current user should have enough permission to do so (requires Administrator Privileges on Remote machine, and DCom access.
        /// <para>This method does not use WinRM to access the service, and therefore this method does not require for WinRM to be turned on, on the target computer. This method uses WMI/DCom to communicate</para>
        /// </summary>
        /// <param name="ComputerName">Name of the Computer on the network where this service is running (like 'WebServer01' or 'Databaseserver09')</param>
        /// <param name="ServiceName">Name of the service on the computer 'ComputerName' that is to be resumed.</param>
        /// <returns>Lower level exception description of why this operation failed, or the success text if the operation was sucessful</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Resume(string ComputerName, string ServiceName)
        {
            return ManageService(ComputerName, ServiceName, FLibServiceActions.ResumeService, FLibServiceStartModes.UNDEFINED);
        }


        /// <summary>
        /// Gets the status of the specified windows service on the Specified computername over WMI. The current user should have enough permission to do so (requires Administrator Privileges on Remote machine, and DCom access.
        /// <para>This method does not use WinRM to access the service, and therefore this method does not require for WinRM to be turned on, on the target computer. This method uses WMI/DCom to communicate</para>
        /// </summary>
        /// <param name="ComputerName">Name of the Computer on the network where this service is running (like 'WebServer01' or 'Databaseserver09')</param>
        /// <param name="ServiceName">Name of the service on the computer 'ComputerName' whose status is to be queried.</param>
        /// <returns>Result of this service, or UNDEFINED if an error occurred (check the log for FLibProvider for more details)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FLibServiceStates State(string ComputerName, string ServiceName)
        {
            // Captured before the try so the success log and the error log both name this method.
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                var wmimgr = new FLibWMIProvider(m_flibProvider);

                // Replace removes every "\\" in the name, not only the leading one, so "\\HOST"
                // becomes "HOST".
                if (ComputerName?.StartsWith(@"\\") is true)
                {
                    ComputerName = ComputerName.Replace(@"\\", default);
                }
                // Checked after stripping, so an input of just "\\" ends up empty and is rejected
                // here.
                if (ComputerName is null || ComputerName.Trim().Length == 0)
                {
                    throw new Exception("No computer name was given.");
                }
                if (ServiceName is null || ServiceName.Trim().Length == 0)
                {
                    throw new Exception("No service name was given.");
                }

                // Any non-zero Ping result counts as unreachable.
                if (wmimgr.Ping(ComputerName) != 0)
                {
                    throw new Exception("The service '" + ServiceName + "' on computer '" + ComputerName + "' cannot be reached: the computer does not answer a ping.");
                }

                // Unlike ManageService, this uses the name as given without a DNS lookup. A
                // missing service only shows up as an exception from GetPropertyValue, which the
                // catch turns into UNDEFINED.
                var mObject = new ManagementObject(new ManagementPath() { Server = ComputerName, NamespacePath = @"root\cimv2", RelativePath = "Win32_Service.Name='" + ServiceName + "'" });
                string sState = System.Convert.ToString(mObject.GetPropertyValue("State"));
                mObject.Dispose();
                m_flibProvider.Logging.LogInfo(currentMethod, new object[] { ComputerName }, sState);
                // These two state texts are matched literally and return before the description
                // lookup below.
                if (sState == "Stop Pending")
                {
                    return FLibServiceStates.StopPending;
                }

                if (sState == "Start Pending")
                {
                    return FLibServiceStates.StartPending;
                }
                // Maps the WMI State text to an enum member through its description. If no member
                // matches and the lookup throws, the catch returns UNDEFINED.
                return (FLibServiceStates)FLibEnums.GetEnumValue(typeof(FLibServiceStates), FLibEnums.GetEnumDescription(typeof(FLibServiceStates), sState));
            }
            catch (Exception ex)
            {
                // Every failure, including the validation throws above, ends here. Callers only
                // see UNDEFINED; the reason is in the log.
                m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                return FLibServiceStates.UNDEFINED;
            }


        }


        /// <summary>
        /// Attempts to Start the specified windows service on the Specified computername over WMI. The current user should have enough permission to do so (requires Administrator Privileges on Remote machine, and DCom access.
        /// <para>This method does not use WinRM to access the service, and therefore this method does not require for WinRM to be turned on, on the target computer. This method uses WMI/DCom to communicate</para>
        /// </summary>
        /// <param name="ComputerName">Name of the Computer on the network where this service is running (like 'WebServer01' or 'Databaseserver09')</param>
        /// <param name="ServiceName">Name of the service on the computer 'ComputerName' that is to be started.</param>
        /// <returns>Lower level exception description of why this operation failed, or the success text if the operation was sucessful</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Start(string ComputerName, string ServiceName)
        {
            // Polling only starts when ManageService returned exactly SuccessText. Any other text
            // is an error message and is returned unchanged.
            var result = ManageService(ComputerName, ServiceName, FLibServiceActions.StartService, FLibServiceStartModes.UNDEFINED);
            if (result != SuccessText)
            {
                return result;
            }

            // Up to 10 checks with a 1-second sleep after each, including the last one, so a
            // failed start takes about 10 s plus query time. UNDEFINED from State counts as not
            // running.
            for (int i = 1; i <= 10; i++)
            {
                if (State(ComputerName, ServiceName) == FLibServiceStates.Running)
                {
                    break;
                }

                // Only the tenth failed check replaces SuccessText; an earlier Running result
                // breaks out with the success text intact.
                if (i == 10)
                {
                    result = "The service '" + ServiceName + "' on computer '" + ComputerName + "' did not start within 10 seconds.";
                }
                Thread.Sleep(1000);
            }
            return result;
        }


        /// <summary>
        /// Attempts to stop the specified windows service on the Specified computername over WMI. The current user should have enough permission to do so (requires Administrator Privileges on Remote machine, and DCom access.
        /// <para>This method does not use WinRM to access the service, and therefore this method does not require for WinRM to be turned on, on the target computer. This method uses WMI/DCom to communicate</para>
        /// </summary>
        /// <param name="ComputerName">Name of the Computer on the network where this service is running (like 'WebServer01' or 'Databaseserver09')</param>
        /// <param name="ServiceName">Name of the service on the computer 'ComputerName' that is to be stopped.</param>
        /// <returns>Lower level exception description of why this operation failed, or the success text if the operation was sucessful</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Stop(string ComputerName, string ServiceName)
        {
            // Same contract as Start: poll only after an exact SuccessText, otherwise pass the
            // error text through.
            var result = ManageService(ComputerName, ServiceName, FLibServiceActions.StopService, FLibServiceStartModes.UNDEFINED);
            if (result != SuccessText)
            {
                return result;
            }

            // Same 10 × 1 s polling as Start, waiting for Stopped instead of Running.
            for (int i = 1; i <= 10; i++)
            {
                if (State(ComputerName, ServiceName) == FLibServiceStates.Stopped)
                {
                    break;
                }

                if (i == 10)
                {
                    result = "The service '" + ServiceName + "' on computer '" + ComputerName + "' did not stop within 10 seconds.";
                }
                Thread.Sleep(1000);
            }
            return result;
        }


        /// <summary>
        /// Performs the requested action on the specified windows service on the Specified computername over WMI. The current user should have enough permission to do so (requires Administrator Privileges on Remote machine, and DCom access.
        /// <para>This method does not use WinRM to access the service, and therefore this method does not require for WinRM to be turned on, on the target computer. This method uses WMI/DCom to communicate</para>
        /// </summary>
        /// <param name="ComputerName">Name of the Computer on the network where this service is running (like 'WebServer01' or 'Databaseserver09')</param>
        /// <param name="ServiceName">Name of the service on the computer 'ComputerName' on which the action is performed.</param>
        /// <param name="fLibServiceAction">Action to perform on the service</param>
        /// <param name="StartMode">Startup Type to set when the action is <c>ChangeStartMode</c></param>
        /// <returns>Lower level exception description of why this operation failed, or the success text if the operation was sucessful</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ManageService(string ComputerName, string ServiceName, FLibServiceActions fLibServiceAction, FLibServiceStartModes StartMode)
        {
            // Captured before the try so both log calls name this method.
            var currentMethod = MethodBase.GetCurrentMethod().MethodHandle;
            try
            {
                var cm = new FLibComputer(m_flibProvider);
                var wmimgr = new FLibWMIProvider(m_flibProvider);
                // Same name normalisation and empty check as State.
                if (ComputerName?.StartsWith(@"\\") is true)
                {
                    ComputerName = ComputerName.Replace(@"\\", default);
                }
                if (ComputerName is null || ComputerName.Trim().Length == 0)
                {
                    throw new Exception("No computer name was given.");
                }

                // The name is replaced by its DNS host name before the ping and the WMI path are
                // built. The service-name check comes after this lookup, so a missing computer
                // name is reported first.
                ComputerName = cm.GetDNSHostName(ComputerName);
                if (ComputerName.Trim().Length == 0)
                {
                    throw new Exception("The DNS host name of the computer was not found.");
                }
                if (ServiceName is null || ServiceName.Trim().Length == 0)
                {
                    throw new Exception("No service name was given.");
                }

                if (wmimgr.Ping(ComputerName) != 0)
                {
                    throw new Exception("The service '" + ServiceName + "' on computer '" + ComputerName + "' cannot be reached: the computer does not answer a ping.");
                }
                var mPath = new ManagementPath();
                mPath.Server = ComputerName;
                mPath.NamespacePath = @"root\cimv2";
                mPath.RelativePath = "Win32_Service.Name='" + ServiceName + "'";
                // A null from GetManagementObject is reported as "service not found".
                var mObject = wmimgr.GetManagementObject(mPath);
                if (mObject is null)
                {
                    throw new Exception("The service '" + ServiceName + "' on computer '" + ComputerName + "' was not found.");
                }
                // State and StartMode are read once, before the action. The guards below judge the
                // service as it was at this moment, not as it is when the method is invoked.
                var sState = (FLibServiceStates)FLibEnums.GetEnumValue(typeof(FLibServiceStates), FLibEnums.GetEnumDescription(typeof(FLibServiceStates), System.Convert.ToString(mObject.GetPropertyValue("State"))));
                var StartupType = (FLibServiceStartModes)FLibEnums.GetEnumValue(typeof(FLibServiceStartModes), FLibEnums.GetEnumDescription(typeof(FLibServiceStartModes), System.Convert.ToString(mObject.GetPropertyValue("StartMode"))));
                // Only consulted when the service is Running.
                bool AcceptsPause = System.Convert.ToBoolean(mObject.GetPropertyValue("AcceptPause"));
                bool AcceptsStop = System.Convert.ToBoolean(mObject.GetPropertyValue("AcceptStop"));
                // The action's enum description is passed to InvokeMethod as the Win32_Service
                // method name, so it must match that method name exactly.
                string Method = FLibEnums.GetEnumDescription(fLibServiceAction);
                string MethodParam = FLibEnums.GetEnumDescription(StartMode);
                // Any start-mode description beginning with "Auto" is sent as "Automatic", the
                // value ChangeStartMode takes.
                if (MethodParam.StartsWith("Auto"))
                {
                    MethodParam = "Automatic";
                }

                uint ReturnValue;
                if (fLibServiceAction == FLibServiceActions.ChangeStartMode)
                {
                    // This overload takes the input arguments directly and returns the method's
                    // result, which is the return code.
                    ReturnValue = System.Convert.ToUInt32(mObject.InvokeMethod(Method, new object[] { MethodParam }));
                }
                else
                {
                    // Every action except ChangeStartMode is refused on a disabled service.
                    if (StartupType == FLibServiceStartModes.Disabled)
                    {
                        throw new Exception("The service '" + ServiceName + "' on computer '" + ComputerName + "' is disabled.");
                    }
                    // The guards only cover Stopped, Paused and Running. Other states, such as
                    // pending ones, go straight to WMI. Allowed combinations include
                    // Stopped+Start, Paused+Resume and Paused+Stop.
                    if (sState == FLibServiceStates.Stopped)
                    {
                        if (fLibServiceAction == FLibServiceActions.StopService)
                        {
                            throw new Exception("The service '" + ServiceName + "' on computer '" + ComputerName + "' is already stopped.");
                        }
                        else if (fLibServiceAction == FLibServiceActions.PauseService)
                        {
                            throw new Exception("The service '" + ServiceName + "' on computer '" + ComputerName + "' is stopped and cannot be paused.");
                        }
                        else if (fLibServiceAction == FLibServiceActions.ResumeService)
                        {
                            throw new Exception("The service '" + ServiceName + "' on computer '" + ComputerName + "' is stopped and cannot be resumed.");
                        }
                    }

                    if (sState == FLibServiceStates.Paused)
                    {
                        if (fLibServiceAction == FLibServiceActions.PauseService)
                        {
                            throw new Exception("The service '" + ServiceName + "' on computer '" + ComputerName + "' is already paused.");
                        }
                        else if (fLibServiceAction == FLibServiceActions.StartService)
                        {
                            throw new Exception("The service '" + ServiceName + "' on computer '" + ComputerName + "' is paused and cannot be started; resume it instead.");
                        }
                    }

                    // Running+Pause needs AcceptPause and Running+Stop needs AcceptStop.
                    // AcceptStop is not checked for a paused service.
                    if (sState == FLibServiceStates.Running)
                    {
                        if (fLibServiceAction == FLibServiceActions.StartService)
                        {
                            throw new Exception("The service '" + ServiceName + "' on computer '" + ComputerName + "' is already running.");
                        }
                        else if (fLibServiceAction == FLibServiceActions.PauseService)
                        {
                            if (AcceptsPause == false)
                            {
                                throw new Exception("The service '" + ServiceName + "' on computer '" + ComputerName + "' does not accept a pause.");
                            }
                        }
                        else if (fLibServiceAction == FLibServiceActions.ResumeService)
                        {
                            throw new Exception("The service '" + ServiceName + "' on computer '" + ComputerName + "' is already running and cannot be resumed.");
                        }

                        // This is a separate if, not an else-if. Start and Resume have already
                        // thrown, and a Pause that passed does not match here.
                        if (fLibServiceAction == FLibServiceActions.StopService)
                        {
                            if (AcceptsStop == false)
                            {
                                throw new Exception("The service '" + ServiceName + "' on computer '" + ComputerName + "' does not accept a stop.");
                            }
                        }
                    }
                    // With no input parameters, this overload returns the out-parameters object;
                    // the code is read from its ReturnValue property.
                    ReturnValue = System.Convert.ToUInt32(mObject.InvokeMethod(Method, null, null)["ReturnValue"]);
                }
                // WMI return code 0 means success; any other code becomes an error message that
                // includes the number.
                if (ReturnValue != 0)
                {
                    throw new Exception("The action '" + Method + "' on the service '" + ServiceName + "' on computer '" + ComputerName + "' failed with return code " + ReturnValue + ".");
                }
                m_flibProvider.Logging.LogInfo(currentMethod, new string[] { ComputerName, ServiceName, fLibServiceAction.ToString(), StartMode.ToString() }, true);
                return SuccessText;
            }
            catch (Exception ex)
            {
                m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
                // The error text travels on the same channel as SuccessText, so callers can tell
                // success only by exact equality with SuccessText.
                return ex.Message;
            }
        }
    }
}
