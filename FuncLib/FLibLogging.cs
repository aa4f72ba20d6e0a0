using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Net;
using System.Net.Mail;
using System.Threading;
using System.Runtime.CompilerServices;

namespace FuncLib
{
	/// <summary>
	/// Handles FuncLib's logging functionality.
	/// </summary>
	public sealed class FLibLogging
	{
		#region " Public Events "

		private LoggedEventHandler m_Logged;
		/// <summary>
		/// Raised when an event is logged.
		/// </summary>
		public event LoggedEventHandler Logged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				// Lock-free subscribe. The combined delegate is built from a snapshot and
				// published only if m_Logged still holds that snapshot. If another thread changed
				// it meanwhile, CompareExchange returns the newer value and the loop retries on
				// it, so no concurrent add or remove is lost.
				LoggedEventHandler currentHandler = m_Logged;
				LoggedEventHandler expectedHandler;
				do
				{
					expectedHandler = currentHandler;
					LoggedEventHandler combinedHandler = (LoggedEventHandler)Delegate.Combine(expectedHandler, value);
					currentHandler = Interlocked.CompareExchange(ref m_Logged, combinedHandler, expectedHandler);
				}
				while ((object)currentHandler != expectedHandler);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				// Same compare-and-retry scheme as add. Removing a handler that was never added
				// leaves the list unchanged, and removing the last one sets m_Logged to null.
				LoggedEventHandler currentHandler = m_Logged;
				LoggedEventHandler expectedHandler;
				do
				{
					expectedHandler = currentHandler;
					LoggedEventHandler remainingHandler = (LoggedEventHandler)Delegate.Remove(expectedHandler, value);
					currentHandler = Interlocked.CompareExchange(ref m_Logged, remainingHandler, expectedHandler);
				}
				while ((object)currentHandler != expectedHandler);
			}
		}

		#endregion

		#region " Private Fields "

		// used by the mailing functionality
		private bool m_SendMailOnError = false;
		private string m_MailSender;
		private string m_MailServer;
		private string m_MailUsername;
		private string m_MailPassword;
		private string m_MailSubject;
		private string m_MailBody;
		private string m_MailRecipients;

		// logging
		private bool m_DisableLogging = false;

		private readonly FLibProvider m_flibProvider;

		private string m_EventLogComponent;
		private string m_EventLogName;
		private string m_EventLogSource;
		private FLibLoggingLevels m_EventLoggingLevel;

		private bool m_Log2Sql = false;
		private string m_LogDBConnectionString;
		private string m_DatabaseConnectionName;

		private string m_LogFile;
		private string m_LogFilePrefix;
		private FLibLoggingLevels m_LoggingLevel;
		private int m_MaxLogFileSize;
		private string m_RequestingUser;
		private bool m_use2012Format = false;

		#endregion

		#region " Constructors "

		/// <summary>
		/// Initializes a new instance of the FLibLogging class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FLibLogging(FLibProvider flibProvider)
		{
			// Defaults: only errors go to the event log, every level goes to "<application
			// name>.log" in the current directory, and the file rotates at 2048000 bytes.
			m_EventLogComponent = FLibHelper.GetApplicationInfo();
			m_EventLogName = "Application";
			m_EventLogSource = FLibHelper.GetApplicationName();
			m_EventLoggingLevel = FLibLoggingLevels.Errors;
			m_LogFile = Path.Combine(FLibHelper.GetCurrentDirectory(), FLibHelper.GetApplicationName() + ".log");
			m_LogFilePrefix = string.Empty;
			m_LoggingLevel = FLibLoggingLevels.Full;
			m_MaxLogFileSize = 2048000; // about 2 MB
			m_RequestingUser = FLibHelper.GetRequestingUser();
			m_flibProvider = flibProvider;
		}

		#endregion

		#region " Public Properties "

		public string DatabaseConnectionName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_DatabaseConnectionName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_DatabaseConnectionName = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetLogFile(string Prefix)
		{
			if (FLibValidation.IsString(Prefix))
			{
				// The prefix goes in front of the file name, not the directory: "C:\Logs\App.log"
				// with prefix "Svc" gives "C:\Logs\Svc.App.log". Otherwise the base path is
				// returned unchanged.
				return Path.Combine(Path.GetDirectoryName(m_LogFile), Prefix + "." + Path.GetFileName(m_LogFile));
			}
			else
			{
				return m_LogFile;
			}
		}

		/// <summary>
		/// Gets or Sets a value determining if the logfile should
		/// use the new 2012 format.
		/// </summary>
		public bool Use2012Format
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_use2012Format;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_use2012Format = value;
			}
		}

		/// <summary>
		/// Gets or sets the log level for events that will be written to the Windows event log
		/// </summary>
		public FLibLoggingLevels EventLoggingLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_EventLoggingLevel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_EventLoggingLevel = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the Event Log in the Windows Event Log in which log entries will be written
		/// </summary>
		public string EventLogName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_EventLogName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_EventLogName = value;
			}
		}

		/// <summary>
		/// Gets or sets the source name, used when writing log entries to the Windows Event Log, of the event
		/// </summary>
		public string EventLogSource
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_EventLogSource;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_EventLogSource = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string GetFunctionName(RuntimeMethodHandle MethodHandle)
		{
			// Yields "DeclaringType.Method", with the type name including its namespace.
			return MethodBase.GetMethodFromHandle(MethodHandle).DeclaringType + "." + MethodBase.GetMethodFromHandle(MethodHandle).Name;
		}

		/// <summary>
		/// Gets or sets a value indicating whether or not log events will be written to the database for the logfile
		/// </summary>
		public bool Log2Sql
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_Log2Sql;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_Log2Sql = value;
			}
		}

		/// <summary>
		/// Gets or sets the connectionstring to use when writing log events to a database.
		/// </summary>
		public string LogDBConnectionString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_LogDBConnectionString;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_LogDBConnectionString = value;
			}
		}

		/// <summary>
		/// Gets or sets the full name, including path, of the file event log events will be logged in
		/// </summary>
		public string Logfile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Returns the prefixed path, while the setter stores the base path, so the value
				// read back differs from the value set whenever a prefix applies.
				return GetLogFile(m_LogFilePrefix);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_LogFile = value;
			}
		}

		/// <summary>
		/// Gets or sets the FLibLogging's logfile prefix.
		/// </summary>
		public string LogfilePrefix
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_LogFilePrefix;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_LogFilePrefix = value;
			}
		}

		/// <summary>
		/// Gets or sets the component name, used when writing log entries to the Windows Event Log
		/// </summary>
		public string EventLogComponent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_EventLogComponent;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_EventLogComponent = value;
			}
		}

		/// <summary>
		/// Gets or sets the log level for events that will be written to the logfile
		/// </summary>
		public FLibLoggingLevels LoggingLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_LoggingLevel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_LoggingLevel = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum logfile size to use
		/// </summary>
		public int MaxLogFileSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_MaxLogFileSize;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_MaxLogFileSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the requesting user (to be written to the logfile)
		/// </summary>
		public string RequestingUser
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_RequestingUser;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_RequestingUser = value;
			}
		}

		/// <summary>
		/// Indicates if error events should result in outgoing mail(s)
		/// </summary>
		public bool SendMailOnError
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_SendMailOnError;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_SendMailOnError = value;
			}
		}

		/// <summary>
		/// The sender address of outgoing event mails
		/// </summary>
		public string MailSender
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_MailSender;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_MailSender = value;
			}
		}

		/// <summary>
		/// The SMTP server used to send event mails
		/// </summary>
		public string MailServer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_MailServer;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_MailServer = value;
			}
		}

		/// <summary>
		/// Mailservers that requires the authenticated SMTP-protocol to be used (such
		/// as Istone/Tele2 do) might need to set this property
		/// </summary>
		public string MailUsername
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_MailUsername;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_MailUsername = value;
			}
		}

		/// <summary>
		/// Mailservers that requires the authenticated SMTP-protocol to be used (such
		/// as Istone/Tele2 do) might need to set this property
		/// </summary>
		public string MailPassword
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_MailPassword;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_MailPassword = value;
			}
		}

		/// <summary>
		/// Outgoing mail subject (%1 will be replaced with FLibHelper.GetApplicationInfo,
		/// %2 will be replaced with the event message, %3 will be replaced with the
		/// stack trace and %4 will be replaced with the date/time (in string format))
		/// </summary>
		public string MailSubject
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_MailSubject;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_MailSubject = value;
			}
		}

		/// <summary>
		/// Outgoing mail body (%1 will be replaced with FLibHelper.GetApplicationInfo,
		/// %2 will be replaced with the event message, %3 will be replaced with the
		/// stack trace and %4 will be replaced with the date/time (in string format))
		/// </summary>
		public string MailBody
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_MailBody;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_MailBody = value;
			}
		}

		/// <summary>
		/// The recipients of event mails sent from FLibLogging in case of error events.
		/// You may specify more than one recipient separated by commas (,) or semicolons (;)
		/// </summary>
		public string MailRecipients
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_MailRecipients;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_MailRecipients = value;
			}
		}

		/// <summary>
		/// Used internally by FLib to disable logging when calling LogEvent from
		/// within LogEvent.
		/// </summary>
		public bool DisableLogging
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return m_DisableLogging;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_DisableLogging = value;
			}
		}

		#endregion

		#region " Public Methods "

		#region " LogInfo "

		/// <summary>
		/// Raises a informational event(s)
		/// </summary>
		/// <param name="MethodHandle">The name of the function within the FLibFunctions subclasses that call LogInfo, should be called using the MethodInfo.GetCurrentMethod.MethodHandle construct</param>
		/// <param name="Parameters">An array of parameters that should be written to the event log</param>
		/// <param name="RetValue">If set to true, "0" is written to the logfile. Otherwise "1" is written to the logfile. Obviously this funciton is not intended to be used by you.</param>
		/// <remarks>Instead of calling this method directly, you should use one of the other LogInfo overload methods.</remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogInfo(RuntimeMethodHandle MethodHandle, object[] Parameters, bool RetValue)
		{
			string FunctionName = GetFunctionName(MethodHandle);

			// true maps to return code 0 and false to 1.
			LogInfo(FunctionName, Parameters, RetValue ? 0 : 1);
		}

		/// <summary>
		/// Raises a informational event(s)
		/// </summary>
		/// <param name="FunctionName">The name of the function within the FLibFunctions subclasses that call LogInfo</param>
		/// <param name="Parameters">An array of parameters that should be written to the event log</param>
		/// <remarks>Instead of calling this method directly, you should use one of the other LogInfo overload methods.</remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogInfo(string FunctionName, object[] Parameters)
		{
			// int.MinValue is logged as the return code when the caller supplies none.
			LogInfo(FunctionName, Parameters, int.MinValue);
		}

		/// <summary>
		/// Raises a informational event(s)
		/// </summary>
		/// <param name="MethodHandle">The name of the function within the FLibFunctions subclasses that call LogInfo, should be called using the MethodInfo.GetCurrentMethod.MethodHandle construct</param>
		/// <param name="Parameters">An array of parameters that should be written to the event log</param>
		/// <param name="ReturnCode">A FLibHelper.RETURNCODES return code</param>
		/// <remarks>Instead of calling this method directly, you should use one of the other LogInfo overload methods.</remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogInfo(RuntimeMethodHandle MethodHandle, object[] Parameters, int ReturnCode)
		{
			string FunctionName = GetFunctionName(MethodHandle);

			LogInfo(FunctionName, Parameters, ReturnCode);
		}

		/// <summary>
		/// Raises a informational event(s)
		/// </summary>
		/// <param name="FunctionName">The name of the function within the FLibFunctions subclasses that call LogInfo</param>
		/// <param name="Parameters">An array of parameters that should be written to the event log</param>
		/// <param name="ReturnCode">A FLibHelper.RETURNCODES return code</param>
		/// <remarks>Instead of calling this method directly, you should use one of the other LogInfo overload methods.</remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogInfo(string FunctionName, object[] Parameters, int ReturnCode)
		{
			// Parameter lines are written only at LoggingLevel Full.
			if (m_LoggingLevel != FLibLoggingLevels.Full || DisableLogging)
				return;

			string ReturnString = string.Empty;
			if ((Parameters != null))
			{
				// Null elements are replaced with string.Empty in the caller's array itself.
				// Example: {"a", null, 5} gives "a, , 5".
				for (int i = 0; i <= Parameters.GetUpperBound(0); i++)
				{
					if (Parameters.GetValue(i) == null)
						Parameters.SetValue(string.Empty, i);
					ReturnString += Convert.ToString(Parameters.GetValue(i)).Trim();
					if ((i < Parameters.GetUpperBound(0)))
						ReturnString += ", ";
				}
			}

			LogEvent(string.Empty, FunctionName + " Parameters: " + ReturnString + " returned " + ReturnCode.ToString(), FLibErrorLevels.Information);
		}

		/// <summary>
		/// Raises a informational event(s)
		/// </summary>
		/// <param name="MethodHandle">The name of the function within the FLibFunctions subclasses that call LogInfo, should be called using the MethodInfo.GetCurrentMethod.MethodHandle construct</param>
		/// <param name="Parameters">An array of parameters that should be written to the event log</param>
		/// <param name="ReturnValue">The return value of the method that called this method</param>
		/// <remarks>Instead of calling this method directly, you should use one of the other LogInfo overload methods.</remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogInfo(RuntimeMethodHandle MethodHandle, object[] Parameters, string ReturnValue)
		{
			string FunctionName = GetFunctionName(MethodHandle);

			LogInfo(FunctionName, Parameters, ReturnValue);
		}

		/// <summary>
		/// Raises a informational event(s)
		/// </summary>
		/// <param name="FunctionName">The name of the function within the FLibFunctions subclasses that call LogInfo</param>
		/// <param name="Parameters">An array of parameters that should be written to the event log</param>
		/// <param name="ReturnValue">The return value of the method that called this method</param>
		/// <remarks>Instead of calling this method directly, you should use one of the other LogInfo overload methods.</remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogInfo(string FunctionName, object[] Parameters, string ReturnValue)
		{
			if (m_LoggingLevel != FLibLoggingLevels.Full || DisableLogging)
				return;

			string ReturnString = string.Empty;
			if ((Parameters != null))
			{
				for (int i = 0; i <= Parameters.GetUpperBound(0); i++)
				{
					if (Parameters.GetValue(i) == null)
						Parameters.SetValue(string.Empty, i);
					ReturnString += Convert.ToString(Parameters.GetValue(i)).Trim();
					if ((i < Parameters.GetUpperBound(0)))
						ReturnString += ", ";
				}
			}

			LogEvent(string.Empty, FunctionName + " Parameters: " + ReturnString + " returned " + ReturnValue, FLibErrorLevels.Information);
		}

		#endregion

		#region " LogEvent "

		/// <summary>
		/// Records a event
		/// </summary>
		/// <param name="MethodHandle">The name of the method that called this method, should be called using the MethodInfo.GetCurrentMethod.MethodHandle construct</param>
		/// <param name="Message">The message to record</param>
		/// <param name="Level">The event type, Information, Warning or Error</param>
		/// <remarks>The event will only be recorded if it satisfies the EventLoggingLevel property setting (for Windows event log entries) or the LoggingLevel property setting (for logfile entries).</remarks>
		/// <seealso cref="LogEvent(string, string, FLibErrorLevels)">LogEvent(string, string, FLibErrorLevels)</seealso>
		/// <seealso cref="LogEvent(RuntimeMethodHandle, string, string, FLibErrorLevels)">LogEvent(RuntimeMethodHandle, string, string, FLibErrorLevels)</seealso>
		/// <seealso cref="LogEvent(string, string, string, FLibErrorLevels)">LogEvent(string, string, string, FLibErrorLevels)</seealso>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogEvent(RuntimeMethodHandle MethodHandle, string Message, FLibErrorLevels Level)
		{
			// The " invoked:" suffix ends up between the method name and the message, since
			// LogEvent joins them with a space.
			string FunctionName = GetFunctionName(MethodHandle) + " invoked:";
			LogEvent(FunctionName, Message, string.Empty, Level);
		}

		/// <summary>
		/// Records a event
		/// </summary>
		/// <param name="FunctionName">The name of the method (including name and containing type) that called this method</param>
		/// <param name="Message">The message to record</param>
		/// <param name="Level">The event type, Information, Warning or Error</param>
		/// <remarks>The event will only be recorded if it satisfies the EventLoggingLevel property setting (for Windows event log entries) or the LoggingLevel property setting (for logfile entries).</remarks>
		/// <seealso cref="LogEvent(string, string, string, FLibErrorLevels)">LogEvent(string, string, string, FLibErrorLevels)</seealso>
		/// <seealso cref="LogEvent(RuntimeMethodHandle, string, FLibErrorLevels)">LogEvent(RuntimeMethodHandle, string, FLibErrorLevels)</seealso>
		/// <seealso cref="LogEvent(RuntimeMethodHandle, string, string, FLibErrorLevels)">LogEvent(RuntimeMethodHandle, string, string, FLibErrorLevels)</seealso>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogEvent(string FunctionName, string Message, FLibErrorLevels Level)
		{

			LogEvent(FunctionName, Message, string.Empty, Level);
		}

		/// <summary>
		/// Records a event
		/// </summary>
		/// <param name="MethodHandle">The name of the method that called this method, should be called using the MethodInfo.GetCurrentMethod.MethodHandle construct</param>
		/// <param name="Message">The message to record</param>
		/// <param name="StackTrace">A stacktrace that leads up to the event being raised</param>
		/// <param name="Level">The event type, Information, Warning or Error</param>
		/// <remarks>The event will only be recorded if it satisfies the EventLoggingLevel property setting (for Windows event log entries) or the LoggingLevel property setting (for logfile entries).</remarks>
		/// <seealso cref="LogEvent(string, string, FLibErrorLevels)">LogEvent(string, string, FLibErrorLevels)</seealso>
		/// <seealso cref="LogEvent(RuntimeMethodHandle, string, FLibErrorLevels)">LogEvent(RuntimeMethodHandle, string, FLibErrorLevels)</seealso>
		/// <seealso cref="LogEvent(string, string, string, FLibErrorLevels)">LogEvent(string, string, string, FLibErrorLevels)</seealso>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogEvent(RuntimeMethodHandle MethodHandle, string Message, string StackTrace, FLibErrorLevels Level)
		{
			string FunctionName = GetFunctionName(MethodHandle) + " invoked:";

			LogEvent(FunctionName, Message, StackTrace, Level);
		}

		/// <summary>
		/// Records a event
		/// </summary>
		/// <param name="FunctionName">The name of the method (including name and containing type) that called this method</param>
		/// <param name="Message">The message to record</param>
		/// <param name="StackTrace">A stacktrace that leads up to the event being raised</param>
		/// <param name="Level">The event type, Information, Warning or Error</param>
		/// <remarks>The event will only be recorded if it satisfies the EventLoggingLevel property setting (for Windows event log entries) or the LoggingLevel property setting (for logfile entries).</remarks>
		/// <seealso cref="LogEvent(string, string, FLibErrorLevels)">LogEvent(string, string, FLibErrorLevels)</seealso>
		/// <seealso cref="LogEvent(RuntimeMethodHandle, string, FLibErrorLevels)">LogEvent(RuntimeMethodHandle, string, FLibErrorLevels)</seealso>
		/// <seealso cref="LogEvent(RuntimeMethodHandle, string, string, FLibErrorLevels)">LogEvent(RuntimeMethodHandle, string, string, FLibErrorLevels)</seealso>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogEvent(string FunctionName, string Message, string StackTrace, FLibErrorLevels Level)
		{
			// Everything up to the event log write is inside this try, so an event log failure is
			// swallowed and the entry still reaches WriteLogFile. The early return below, however,
			// leaves the method and skips the logfile as well.
			try
			{

				// ignore if logging is disabled
				if (m_LoggingLevel == FLibLoggingLevels.None || DisableLogging)
					return;


				// A blank name adds no prefix; LogInfo relies on this by passing string.Empty.
				if (FunctionName.Trim().Length > 0)
				{
					Message = FunctionName + " " + Message;
				}

				// can we write to the NT event log?
				if ((m_EventLoggingLevel == FLibLoggingLevels.Errors && (Level == FLibErrorLevels.Error)) || (m_EventLoggingLevel == FLibLoggingLevels.ErrorsAndWarnings && ((Level == FLibErrorLevels.Error || Level == FLibErrorLevels.Warning))) || (m_EventLoggingLevel == FLibLoggingLevels.Full))
				{
					EventLog el = null;

					// A source is registered to a single log. If it is bound to a log other than
					// m_EventLogName (compared case-insensitively), it is removed so the next
					// block can register it under the requested name.
					if (EventLog.SourceExists(m_EventLogSource) && EventLog.LogNameFromSourceName(m_EventLogSource, ".").ToUpper() != m_EventLogName.ToUpper())
					{
						EventLog.DeleteEventSource(m_EventLogSource);
					}

					if (!EventLog.SourceExists(m_EventLogSource))
					{
						// try to create it, in which case administrative mode is necessary,
						// if that doesn't work, use "Application" instead of what user specified
						EventLog.CreateEventSource(m_EventLogSource, m_EventLogName);
						if (!EventLog.SourceExists(m_EventLogSource))
						{
							EventLog.CreateEventSource(m_EventLogSource, "Application");
							// Fallback log, used when the source did not appear under the
							// requested name.
							el = new EventLog("Application") { Source = m_EventLogSource };
						}
						else
						{
							el = new EventLog(m_EventLogName) { Source = m_EventLogSource };
						}
					}
					else
					{
						el = new EventLog(m_EventLogName) { Source = m_EventLogSource };
					}

					switch (Level)
					{
						case FLibErrorLevels.Information:
							{
								if (m_EventLoggingLevel == FLibLoggingLevels.Full)
									el.WriteEntry(Message, EventLogEntryType.Information);
								break;
							}
						case FLibErrorLevels.Warning:
							{
								if (m_EventLoggingLevel == FLibLoggingLevels.ErrorsAndWarnings || m_EventLoggingLevel == FLibLoggingLevels.Full)
									el.WriteEntry(Message, EventLogEntryType.Warning);
								break;
							}

						case FLibErrorLevels.Error:
							{
								el.WriteEntry(Message, EventLogEntryType.Error);
								break;
							}
						// Any level outside the three known ones is recorded as an error.
						default:
							{
								el.WriteEntry(Message, EventLogEntryType.Error);
								break;
							}
					}
					el.Dispose();
				}
			}
			catch
			{
			}

			WriteLogFile(Message, StackTrace, Level);
		}

		#endregion

		#region " WriteLogFile "

		/// <summary>
		/// Writes an entry in the active logfile (used internally by FLib and not by you)
		/// </summary>
		/// <param name="Message">The message to be written</param>
		/// <param name="StackTrace">A stacktrace that leads up to the event being raised</param>
		/// <param name="Level">The type of event</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteLogFile(string Message, string StackTrace, FLibErrorLevels Level)
		{
			try
			{

				// Subscribers are notified before the DisableLogging and LoggingLevel checks, so a
				// direct call still raises Logged while file logging is off. A handler that throws
				// lands in the catch below, and nothing is written for this entry.
				OnLogged(Message, StackTrace, Level);

				// "\n" by default; Use2012Format switches to "\r\n".
				string LineDelimiter = "\n";
				// used to help me unravel data in a logfile
				if (m_use2012Format)
					LineDelimiter = "\r\n";

				string strLogMessage = string.Empty;

				// Ignore if logging is disabled
				if (m_LoggingLevel == FLibLoggingLevels.None || DisableLogging)
					return;

				// If the maximumlogfilesize setting is less than 100 k then it is probably/definitely
				// invalid - set/reset to default setting
				if (m_MaxLogFileSize < 102400)
					m_MaxLogFileSize = 2048000; // 2 MB in use here

				// Check to see if the logfile already exist, if it does, check it's size, if too big
				// then rename it to a .log1 file, replacing any previous one, so there should always
				// be a valid/active logfile.

				if (File.Exists(Logfile))
				{
					FileInfo fileinfo = new FileInfo(Logfile);
					if (fileinfo.Length >= m_MaxLogFileSize)
					{
						string LogFileRename = Path.ChangeExtension(Logfile, "log1");
						if (File.Exists(LogFileRename))
							File.Delete(LogFileRename);
						fileinfo.MoveTo(LogFileRename);
					}
				}

				// Build up date strings
				DateTime now = System.DateTime.Now;
				// Zero-padding keeps the stamp fixed width; for example, 9 seconds gives "09". The
				// date follows the line delimiter in month/day/year order.
				string hours = now.Hour.ToString().PadLeft(2, '0');
				string minutes = now.Minute.ToString().PadLeft(2, '0');
				string seconds = now.Second.ToString().PadLeft(2, '0');
				string month = now.Month.ToString().PadLeft(2, '0');
				string day = now.Day.ToString().PadLeft(2, '0');
				string year = now.Year.ToString().PadLeft(4, '0');

				// Refreshed on every write, so a value assigned through RequestingUser is
				// overwritten here.
				m_RequestingUser = FLibHelper.GetRequestingUser();
				// With LoggingLevel Errors, Information and Warning leave strLogMessage empty. The
				// append below still runs and creates the file if it is missing, but adds no text.
				// Only errors carry the stack trace.
				switch (Level)
				{
					case FLibErrorLevels.Information:
						{
							if (m_LoggingLevel == FLibLoggingLevels.Full)
								strLogMessage = @"Information: User '" + m_RequestingUser + "' wrote: " + Message + " at " + hours + ":" + minutes + ":" + seconds + LineDelimiter + month + "/" + day + "/" + year + " " + m_EventLogComponent + " (" + FLibEnums.ToInt(Level).ToString() + ")" + LineDelimiter;
							break;
						}
					case FLibErrorLevels.Warning:
						{
							if (m_LoggingLevel == FLibLoggingLevels.ErrorsAndWarnings || m_LoggingLevel == FLibLoggingLevels.Full)
								strLogMessage = @"Warning: User '" + m_RequestingUser + "' wrote: " + Message + " at " + hours + ":" + minutes + ":" + seconds + LineDelimiter + month + "/" + day + "/" + year + " " + m_EventLogComponent + " (" + FLibEnums.ToInt(Level).ToString() + ")" + LineDelimiter;
							break;
						}
					case FLibErrorLevels.Error:
						{
							strLogMessage = @"Error: User '" + m_RequestingUser + "' wrote: " + Message + @". The stacktrace was: " + StackTrace + " at " + hours + ":" + minutes + ":" + seconds + LineDelimiter + month + "/" + day + "/" + year + " " + m_EventLogComponent + " (" + FLibEnums.ToInt(Level).ToString() + ")" + LineDelimiter;
							break;
						}
				}

				// Write to log
				StreamWriter sw = new StreamWriter(Logfile, true);
				sw.Write(strLogMessage);
				sw.Flush();
				sw.Close();

				// Database logging needs Log2Sql plus either a connection string or a connection
				// name on a provider with a data link layer.
				if ((m_Log2Sql && FLibValidation.IsString(m_LogDBConnectionString)) || (m_Log2Sql && FLibValidation.IsString(m_DatabaseConnectionName) && m_flibProvider.HasDataLinkLayer))
				{
					// The batch looks up the application and component type values and calls
					// FLib_Logging_AddEvent. It commits only when the procedure returns 0; any
					// other exit value rolls back.
					StringBuilder strSp = new StringBuilder();
					strSp.AppendLine("BEGIN TRAN");
					strSp.AppendLine("DECLARE @AppValue int");
					strSp.AppendLine("SELECT  @AppValue = TypeValue from T_Logging_Event_Type where [TypeName] = 'Application' and [TypeDescription] = 'Application value by FLibLogging'");
					strSp.AppendLine("DECLARE @CompValue int");
					strSp.AppendLine("SELECT  @CompValue = TypeValue from T_Logging_Event_Type where [TypeName] = 'Component' and [TypeDescription] = 'Component value by FLibLogging'");
					strSp.AppendLine("DECLARE @StackTrace nvarchar(MAX)");
					strSp.AppendLine("SELECT  @StackTrace = CAST('StackTrace' as nvarchar(MAX))");
					strSp.AppendLine("DECLARE @EntryValue nvarchar(MAX)");
					strSp.AppendLine("SELECT  @EntryValue = CAST('EntryValue' as nvarchar(MAX))");
					strSp.AppendLine("DECLARE @Level nvarchar(MAX)");
					strSp.AppendLine("SELECT  @Level = CAST('Level' as nvarchar(MAX))");
					strSp.AppendLine("DECLARE @intID int");
					strSp.AppendLine("DECLARE @ExitVal int");
					strSp.AppendLine("EXEC  @ExitVal = FLib_Logging_AddEvent @intID OUTPUT, @CompValue /* Component*/, @AppValue /* Application*/, @Level /* Level*/, @EntryValue /* Message*/, @StackTrace /* StackTrace*/");
					strSp.AppendLine("IF @ExitVal <> 0");
					strSp.AppendLine("	ROLLBACK TRAN");
					strSp.AppendLine("ELSE");
					strSp.AppendLine("	COMMIT TRAN");
					string SP = strSp.ToString();

					// The quoted markers 'Level', 'EntryValue' and 'StackTrace' are replaced by
					// literals. Single quotes in the values are doubled so the text stays inside
					// its literal; for example, it's becomes 'it''s'. StackTrace must be non-null
					// here, otherwise the exception skips both the database write and the mail.
					SP = SP.Replace("'Level'", "'" + FLibEnums.ToString(Level) + "'");
					SP = SP.Replace("'EntryValue'", "'" + Message.Replace("'", "''") + "'");
					SP = SP.Replace("'StackTrace'", "'" + StackTrace.Replace("'", "''") + "'");

					// The named connection through the provider is preferred. The raw connection
					// string is used only when that name is unset, the provider has no data link
					// layer, or the name is not valid.
					if (m_Log2Sql && FLibValidation.IsString(m_DatabaseConnectionName) && m_flibProvider.HasDataLinkLayer && m_flibProvider.IsValidDatabaseConnectionName(m_DatabaseConnectionName))
					{
						m_flibProvider.DataLinkLayerClient.ExecuteNonQuery1(m_DatabaseConnectionName, SP, 30, true, FLibDateTimeAccessToken.Get());
					}
					else if (m_Log2Sql && FLibValidation.IsString(m_LogDBConnectionString))
					{
						using (SqlConnection Cnn = new SqlConnection(m_LogDBConnectionString))
						using (SqlCommand Cmd = new SqlCommand(SP, Cnn))
						{
							Cnn.Open();
							Cmd.ExecuteNonQuery();
							if (Cnn.State == ConnectionState.Open)
							{
								Cnn.Close();
							}
						}
					}
				}

				if (SendMailOnError && Level == FLibErrorLevels.Error)
				{
					var smtpClient = new SmtpClient(this.MailServer);
					// Without a username, the process's default network credentials are sent.
					smtpClient.Credentials = (FLibValidation.IsString(this.MailUsername) ? new NetworkCredential(this.MailUsername, this.MailPassword) : CredentialCache.DefaultNetworkCredentials);
					MailMessage Mail = new MailMessage();
					Mail.From = new MailAddress(this.MailSender);
					string[] arrRecipients = new string[0];
					// Only one separator kind is used: if any comma is present the list is split
					// on commas only, otherwise on semicolons. Blank entries are dropped, and
					// entries failing IsMailAddress are skipped without notice. MailRecipients
					// must not be null, or no mail is sent.
					if ((this.MailRecipients.Contains(",")))
					{
						arrRecipients = this.MailRecipients.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
					}
					else if ((this.MailRecipients.Contains(";")))
					{
						arrRecipients = this.MailRecipients.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
					}
					else
					{
						arrRecipients = new[] { this.MailRecipients };
					}
					for (int i = 0, loopTo = arrRecipients.Length - 1; i <= loopTo; i++)
					{
						string recipient = arrRecipients[i].Trim();
						if (FLibValidation.IsMailAddress(recipient))
							Mail.To.Add(recipient);
					}
					// Placeholders are replaced in order %1 to %4. %4 is the same timestamp as the
					// logfile line, formatted with the current culture. MailSubject and MailBody
					// must be set, since a null template stops the mail.
					Mail.Subject = MailSubject.Replace("%1", FLibHelper.GetApplicationInfo()).Replace("%2", Message).Replace("%3", StackTrace).Replace("%4", now.ToString());
					Mail.IsBodyHtml = false;
					Mail.BodyEncoding = System.Text.Encoding.UTF8;
					Mail.Body = MailBody.Replace("%1", FLibHelper.GetApplicationInfo()).Replace("%2", Message).Replace("%3", StackTrace).Replace("%4", now.ToString());
					smtpClient.Send(Mail);
				}

			}
			catch
			{
			}
		}

		#endregion

		#endregion

		#region " Private Events "

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnLogged(string message, string stacktrace, FLibErrorLevels level)
		{
			// Read the field once so a concurrent remove cannot turn it null between the check and
			// the call.
			LoggedEventHandler LoggedEvent = m_Logged;
			if (LoggedEvent != null)
			{
				LoggedEvent(message, stacktrace, level);
			}
		}
		#endregion
	}
}
