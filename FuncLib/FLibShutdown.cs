/*
 * Builds a Windows shutdown.exe command line from the configured shutdown type, force flag,
 * timeout and message, then runs it either on this machine or, for a named computer, through
 * PsExec. The constructors and properties only store and clamp settings, and Do reads them all in
 * one pass. Do takes the PsExec path when PsExec use is on and FLibValidation.IsString accepts the
 * computer name. Otherwise it runs the local shutdown.exe, adding a /M target when a name is set.
 * Either child process is bounded by the process timeout and killed if it overruns, and Do logs
 * any exception instead of throwing it.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;

namespace FuncLib
{
    /// <summary>
    /// Client to shutdown the local or a remote machine
    /// </summary>
    public sealed class FLibShutdown
    {
        /// <summary>
        /// Stays null after the local constructor, so Do then builds no /M target and no PsExec
        /// call.
        /// </summary>
        private string m_ComputerName;
        private string m_message;
        private int m_processTimeoutSeconds;
        private readonly string m_PSExecExe;
        private readonly FLibProvider m_flibProvider;
        /// <summary>
        /// Never set by the constructors, so it stays 0 and Do passes /t 0 until TimeoutSeconds is
        /// assigned.
        /// </summary>
        private int m_timeoutSeconds;
        private bool m_usePSExecExe;


        #region class varaibles and properties
        private bool m_forceShutdown;
        /// <summary>
        /// When true, Do appends /f to the shutdown arguments.
        /// </summary>
        public bool ForceSchutdown
        {
            get
            {
                return m_forceShutdown;
            }
            set
            {
                m_forceShutdown = value;
            }
        }
        private ShutdownTypes m_shutdownType;
        public ShutdownTypes ShutdownType
        {
            get
            {
                return m_shutdownType;
            }
            set
            {
                m_shutdownType = value;
            }
        }
        /// <summary>
        /// When true, Do passes -i to PsExec.
        /// </summary>
        private bool m_psExecInteractWithDesktop;
        public bool PSExecInteractWithDesktop
        {
            get
            {
                return m_psExecInteractWithDesktop;
            }
            set
            {
                m_psExecInteractWithDesktop = value;
            }
        }
        /// <summary>
        /// When false, the default, Do passes -d so PsExec does not wait for the remote command to
        /// finish.
        /// </summary>
        private bool m_psExecWaitForTermination;
        public bool PSExecWaitForTermination
        {
            get
            {
                return m_psExecWaitForTermination;
            }
            set
            {
                m_psExecWaitForTermination = value;
            }
        }
        /// <summary>
        /// When true, the default, Do passes -s to PsExec.
        /// </summary>
        private bool m_psExecRunAsLocalSystem;
        public bool PSExecRunAsLocalSystem
        {
            get
            {
                return m_psExecRunAsLocalSystem;
            }
            set
            {
                m_psExecRunAsLocalSystem = value;
            }
        }
        /// <summary>
        /// Do searches the PsExec standard error text for this value after replacing [ComputerName]
        /// with m_ComputerName. A match counts as success whatever the exit code is.
        /// </summary>
        private string m_psExecSuccessStatusMessage;
        public string PSExecSuccessStatusMessage
        {
            get
            {
                return m_psExecSuccessStatusMessage;
            }
            set
            {
                m_psExecSuccessStatusMessage = value;
            }
        }
        #endregion


        /// <summary>
        /// Shutdowns the local machine.
        /// </summary>
        /// <param name="flibProvider">Provider to access FLib methods</param>
        public FLibShutdown(FLibProvider flibProvider)
        {
            m_message = string.Empty;
            m_processTimeoutSeconds = 10;
            // Stored for logging, which UsePsExecExe and Do call through it.
            m_flibProvider = flibProvider;
            PSExecSuccessStatusMessage = "Shutdown scheduled successfully";
            ShutdownType = ShutdownTypes.Shutdown;
            PSExecInteractWithDesktop = false;
            PSExecRunAsLocalSystem = true;
            PSExecWaitForTermination = false;

            // PsExec is used by default only if PsExec.exe sits in the directory
            // FLibHelper.GetCurrentDirectory returns. Otherwise Do falls back to shutdown.exe.
            m_PSExecExe = Path.Combine(FLibHelper.GetCurrentDirectory(), "PsExec.exe");
            m_usePSExecExe = File.Exists(m_PSExecExe);
        }

        /// <summary>
        /// Shutdowns a remote machine.
        /// </summary>
        /// <param name="flibProvider">Provider to access FLib methods</param>
        /// <param name="ComputerName">The name of the remote machine to shutdown</param>
        public FLibShutdown(FLibProvider flibProvider, string ComputerName)
        {
            m_message = string.Empty;
            m_processTimeoutSeconds = 10;
            m_flibProvider = flibProvider;
            // A name here lets Do target the remote machine, either through PsExec or with the /M
            // switch.
            m_ComputerName = ComputerName;

            PSExecSuccessStatusMessage = "Shutdown scheduled successfully";
            ShutdownType = ShutdownTypes.Shutdown;
            PSExecInteractWithDesktop = false;
            PSExecRunAsLocalSystem = true;
            PSExecWaitForTermination = false;

            m_PSExecExe = Path.Combine(FLibHelper.GetCurrentDirectory(), "PsExec.exe");
            m_usePSExecExe = File.Exists(m_PSExecExe);
        }

        /// <summary>
        /// Gets/sets the computer name
        /// </summary>
        public string ComputerName
        {
            get { return this.m_ComputerName; }
            set { this.m_ComputerName = value; }
        }

        /// <summary>
        /// Gets/sets the message to add to the shutdown
        /// </summary>
        public string Message
        {
            get { return this.m_message; }
            set
            {
                // A value FLibValidation.IsString rejects is ignored, leaving the previous message
                // in place.
                if (FLibValidation.IsString(value))
                {
                    m_message = value;

                    // Longer messages are cut to their first 127 characters, so a 200-character
                    // message keeps characters 0 to 126.
                    if (m_message.Length > 127)
                    {
                        m_message = m_message.Substring(0, 127);
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the number of seconds to wait for the Psexec process used to execute the command.
        /// </summary>
        public int ProcessTimeoutSecondsSeconds
        {
            get { return this.m_processTimeoutSeconds; }
            set
            {
                // Negative values fall back to 10 seconds. Zero is kept, and Do then omits -n and
                // waits 0 ms, so a child that has not already exited is killed at once.
                m_processTimeoutSeconds = value;
                if (m_processTimeoutSeconds < 0)
                {
                    m_processTimeoutSeconds = 10;
                }
            }
        }

        /// <summary>
        /// Gets/sets the actual shutdown timeout seconds before executing the command
        /// </summary>
        public int TimeoutSeconds
        {
            get { return this.m_timeoutSeconds; }
            set
            {
                m_timeoutSeconds = value;
                // Anything outside 0 to 600 becomes 60, so 700 or -5 both give 60 while 600 is
                // kept.
                if (m_timeoutSeconds < 0 || m_timeoutSeconds > 600)
                {
                    m_timeoutSeconds = 60;
                }
            }
        }

        /// <summary>
        /// Gets/sets the indicator if PsExec needs to be used
        /// </summary>
        public bool UsePsExecExe
        {
            get { return this.m_usePSExecExe; }
            set
            {
                m_usePSExecExe = value;
                // Turning PsExec on is refused, and logged, when the local PsExec.exe is missing.
                // Turning it off always succeeds.
                if (m_usePSExecExe && !File.Exists(m_PSExecExe))
                {
                    m_usePSExecExe = false;
                    m_flibProvider.Logging.LogEvent("UsePsExecExe", "PSExecExe: " + m_usePSExecExe.ToString() + ", PSExec.exe not available, reverting to native shutdown, this might cause problems with certain OSes", FLibErrorLevels.Information);
                }
            }
        }

        /// <summary>
        /// Removes quotes and whitespace so a value cannot add further command line arguments
        /// </summary>
        private static string ToSafeArgument(string value)
        {
            if (value == null)
            {
                return null;
            }
            // Keeps every character except double quotes and whitespace, so a name typed as PC 01"
            // becomes PC01 and can only form one argument.
            return new string(Array.FindAll(value.ToCharArray(), c => c != '"' && !char.IsWhiteSpace(c)));
        }

        /// <summary>
        /// Execute the shutdown
        /// </summary>
        /// <returns></returns>
        public bool Do()
        {
            // Starts at int.MinValue so that any path which never records an exit code, such as an
            // exception or a null process, makes Do return false.
            int exitCode = int.MinValue;
            System.RuntimeMethodHandle currentMethod = MethodBase.GetCurrentMethod().MethodHandle;

            try
            {
                // mode cmdline-switch
                string args = string.Empty;
                // Picks the mode switch: /s for shutdown, /r for restart, /l for logoff. Any other
                // ShutdownTypes value throws, which the catch below logs.
                if (this.ShutdownType == ShutdownTypes.Shutdown)
                {
                    args = "/s";
                }
                else if (this.ShutdownType == ShutdownTypes.Restart)
                {
                    args = "/r";
                }
                else if (this.ShutdownType == ShutdownTypes.Logoff)
                {
                    args = "/l";
                }
                else
                {
                    throw new Exception("Invalid ShutdownTYpe");
                }

                // Forced Switch
                if (this.ForceSchutdown == true)
                {
                    args += " /f";
                }

                // Only the native path names the target with /M. The PsExec path already runs its
                // command on the remote machine.
                if (!this.m_usePSExecExe && FLibValidation.IsString(this.m_ComputerName))
                {
                    args += " /M \\\\" + ToSafeArgument(this.m_ComputerName);
                }

                // Timeout 
                if (this.ShutdownType != ShutdownTypes.Logoff)
                {
                    args += " /t " + this.m_timeoutSeconds.ToString();
                    args += " /d P:4:1";  // P=planned, 4=Operating System, 1=shutdown

                    // Message
                    if (FLibValidation.IsString(this.m_message))
                    {
                        // Double quotes in the message become apostrophes so the whole text stays
                        // inside the one quoted /c argument.
                        args += " /c \"" + this.m_message.Replace("\"", "'") + "\"";
                    }
                }
                

                if (m_usePSExecExe && FLibValidation.IsString(this.m_ComputerName))
                {
                    // The program PsExec is told to run is taken from the target's own share under
                    // Modules\FuncLib\PsTools. Its existence is checked over that UNC path before
                    // anything starts.
                    string PSExecExe = "\\\\" + ToSafeArgument(this.m_ComputerName) + "\\Modules\\FuncLib\\PsTools\\psexec.exe";
                    if (!System.IO.File.Exists(PSExecExe))
                    {
                        throw new Exception("PSExecExe: " + PSExecExe + " not found");
                    }

                   // PsExec parameters
                   string sargs = "\\\\" + ToSafeArgument(this.m_ComputerName);

                    if (this.PSExecInteractWithDesktop)
                    {
                        sargs += " -i";
                    }
                    if (PSExecRunAsLocalSystem)
                    {
                        sargs += " -s";
                    }
                    if (!PSExecWaitForTermination)
                    {
                        sargs += " -d";
                    }
                    // The -n value is the same process timeout used below for the local wait. It
                    // is left out when that timeout is 0.
                    if (this.m_processTimeoutSeconds > 0)
                    {
                        sargs += " -n " + this.m_processTimeoutSeconds.ToString();
                    }
                    // The finished PsExec command line is the target, the flags, the remote
                    // program path and then the shutdown arguments built above.
                    sargs += " " + PSExecExe + " " + args;


                    m_flibProvider.Logging.LogEvent(currentMethod, "Running: " + m_PSExecExe + " " + sargs + " ...", FLibErrorLevels.Information);

                    ProcessStartInfo processStartInfo = new ProcessStartInfo();
                    processStartInfo.CreateNoWindow = true;
                    processStartInfo.FileName = m_PSExecExe;
                    processStartInfo.Arguments = sargs;
                    // Redirection requires UseShellExecute to be false. CreateNoWindow keeps the
                    // PsExec console hidden.
                    processStartInfo.UseShellExecute = false;
                    processStartInfo.RedirectStandardOutput = true;
                    processStartInfo.RedirectStandardError = true;

                    Process process = Process.Start(processStartInfo);
                    // Both pipes are drained while PsExec runs, standard output by the async line
                    // reader and standard error by ReadToEndAsync. This stops the child from
                    // blocking on a full pipe before the timed wait ends.
                    process.BeginOutputReadLine();
                    System.Threading.Tasks.Task<string> errout = process.StandardError.ReadToEndAsync();
                    if (!process.WaitForExit(m_processTimeoutSeconds * 1000))
                    {
                        process.Kill();
                        process.WaitForExit();
                        m_flibProvider.Logging.LogEvent(currentMethod, "The process for shutting down " + m_ComputerName + " didnt finish within timeout of " + m_processTimeoutSeconds.ToString() + " seconds and has been KILLED", FLibErrorLevels.Error);
                    }

                    // With the default message, which has no [ComputerName] placeholder, Replace
                    // leaves the text unchanged and the plain sentence is searched for.
                    string success = this.PSExecSuccessStatusMessage.Replace("[ComputerName]", m_ComputerName);
                    // Reading Result blocks until standard error is closed, which happens once the
                    // process has exited or been killed.
                    exitCode = errout.Result.Contains(success) ? 0 : process.ExitCode;

                    m_flibProvider.Logging.LogEvent(currentMethod, "The process for shutting down " + m_ComputerName + " completed with exitcode: " + exitCode.ToString() + ".", exitCode == 0 ? FLibErrorLevels.Information : FLibErrorLevels.Error);
                }
                else
                {
                    // The native path always uses the shutdown.exe in the Windows system
                    // directory. It covers the local case and the remote case through /M.
                    string execname = Path.Combine(Environment.SystemDirectory, "shutdown.exe");
                    if (!System.IO.File.Exists(execname))
                    {
                        throw new Exception("PSExecExe: " + execname + " not found");
                    }

                    m_flibProvider.Logging.LogEvent(currentMethod, "Running: " + execname + " " + args + " ...", FLibErrorLevels.Information);

                    Process process = Process.Start(new ProcessStartInfo() { FileName = execname, Arguments = args, WindowStyle = ProcessWindowStyle.Hidden });
                    // Process.Start may return null. exitCode then stays int.MinValue and Do
                    // returns false.
                    if (process != null)
                    {
                        if (!process.WaitForExit(m_processTimeoutSeconds * 1000))
                        {
                            process.Kill();
                            process.WaitForExit();
                            m_flibProvider.Logging.LogEvent(currentMethod, "The process for shutting down " + m_ComputerName + " didnt finish within timeout of " + m_processTimeoutSeconds.ToString() + " seconds and has been KILLED", FLibErrorLevels.Error);
                        }
                        // After a kill this is the killed process's exit code, which is normally
                        // nonzero and so reported as failure.
                        exitCode = process.ExitCode;
                    }
                    else
                    {
                        m_flibProvider.Logging.LogEvent(currentMethod, "Starting process for collecting installed applications of computer " + m_ComputerName + ".", FLibErrorLevels.Error);
                    }
                    m_flibProvider.Logging.LogEvent(currentMethod, "The process for shutting down " + m_ComputerName + " completed with exitcode: " + exitCode.ToString() + ".", exitCode == 0 ? FLibErrorLevels.Information : FLibErrorLevels.Error);
                }

            }
            catch (Exception ex)
            {
                // Every exception from the try block ends here, logged with its stack trace. These
                // include an invalid ShutdownType, a missing executable and process start
                // failures.
                m_flibProvider.Logging.LogEvent(currentMethod, ex.Message, ex.StackTrace, FLibErrorLevels.Error);
            }

            // Result
            return exitCode == 0;
        }
    }
}
