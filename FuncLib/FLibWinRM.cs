/*
 * Runs a PowerShell script on a computer over WinRM and turns the returned PSObjects into a
 * string, a list of property dictionaries or a DataTable. Callers set the target, credentials and
 * script, call RunPowerShellScript, then pass PSObjectCollection to a GetScriptResult method; the
 * instance keeps the last output and the last Exception between those calls. With a UserName, the
 * host is first added to the local TrustedHosts list and a Negotiate runspace is opened with that
 * credential; otherwise a Kerberos runspace uses the current identity. Failures are logged through
 * the FLibProvider and reported as false instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace FuncLib
{
    public class FLibWinRM
    {
        private FLibWinRMProtocols	m_Protocol;
        private int 				m_Port;
        private string 				m_ComputerName;
        private string 				m_PowerShellScript;
        private string 				m_UserName;
        private string 				m_Password;
        /// <summary>
        /// Holds the exception from the last failed run or result read; it is reset to null on
        /// success.
        /// </summary>
        private Exception 			m_Exception;
        private readonly FLibProvider m_flibProvider;
		/// <summary>
		/// Output of the last successful Invoke; it is null until the first run, and a failed run
		/// leaves the earlier output in place.
		/// </summary>
		private Collection<PSObject> m_PSObjectCollection;
		/// <summary>
		/// When true, Out-String is appended to the pipeline, so the output arrives as formatted
		/// text instead of objects.
		/// </summary>
		private bool				m_GetResultString;

		#region Properties
		public FLibWinRMProtocols Protocol
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
			get { return m_Protocol; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_Protocol = value; }
        }

        public int Port
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_Port; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_Port = value; }
        }

        public string ComputerName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_ComputerName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_ComputerName = value; }
        }

        public string PowerShellScript
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_PowerShellScript; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_PowerShellScript = value; }
        }

        public string UserName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_UserName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_UserName = value; }
        }

        public string Password
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_Password; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_Password = value; }
        }

        public Exception Exception
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_Exception; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { m_Exception = value; }
        }

        public Collection<PSObject> PSObjectCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_PSObjectCollection; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { m_PSObjectCollection = value; }
        }

		public bool GetResultString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {return m_GetResultString; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {m_GetResultString = value; }
        }
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
        public FLibWinRM(FLibProvider funcLibProvider)
        {
            m_flibProvider = funcLibProvider;
			// The defaults target the local machine on WinRM HTTP port 5985, with no credentials.
			this.Protocol = FLibWinRMProtocols.http;
            this.Port = 5985;
            this.ComputerName = Environment.MachineName;
            this.Exception = null;
            this.m_PSObjectCollection = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RunPowerShellScript(List<string> ParameterList = null)
        {
            MethodBase thisMethodBase = MethodBase.GetCurrentMethod();
            Runspace remoteRunspace = null;          
            string protocol;

			try
            {
                // Maps the enum onto the transport prefix of the WS-Management URI; any other
                // value fails the run through the catch below.
                switch (this.Protocol)
                {
                    case FLibWinRMProtocols.http:
                        protocol = "HTTP";
						break;
                    case FLibWinRMProtocols.https:
                        protocol = "HTTPS";
						break;
                    default:
                        throw new Exception(@"Check FLibWinRM.cs, you have not defined the FLibWinRM.Protocol yet.");
                }

                if (FLibValidation.IsString(this.UserName))
				{
					if (!SetTrustedHost())
						throw new Exception("The computer '" + this.ComputerName + "' is not added to trusted hosts.");

					openRunspace(string.Format(@"{0}://{1}:{2}/wsman", protocol, this.ComputerName, this.Port), "http://schemas.microsoft.com/powershell/Microsoft.PowerShell", this.UserName, this.Password, out remoteRunspace, AuthenticationMechanism.Negotiate);
				}
				else
				{
					openRunspace(string.Format(@"{0}://{1}:{2}/wsman", protocol, this.ComputerName, this.Port), out remoteRunspace);
				}

                using (PowerShell powerShellCommand = PowerShell.Create())
                {
                    powerShellCommand.Runspace = remoteRunspace;
                    powerShellCommand.AddScript(this.PowerShellScript);
					// Parameters are added only when the list has entries, and AddParameters binds
					// them to the script by position.
					if (ParameterList != null && ParameterList.Count > 0)
                        powerShellCommand.AddParameters(ParameterList);

					/* Invoke a PowerShell script. Add a cmdlet to the pipeline that converts the output objects to be returned to
					 * a string format. The output object has a string representation provided by an override of ToString() when converting to a string.
					 */
                    if (GetResultString)
                        powerShellCommand.AddCommand(@"Out-String");

                    // Invoke runs synchronously, and its output replaces any earlier
                    // PSObjectCollection.
                    this.PSObjectCollection = powerShellCommand.Invoke();
                }
                this.Exception = null;
				
                return true;
            }
            catch (Exception exception)
            {
                this.Exception = exception;
                this.m_flibProvider.Logging.LogEvent(thisMethodBase.MethodHandle, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
                return false;
            }
            finally
            {
                // Close is called only on a runspace that reached Opened, and Dispose runs in
                // every case, so a failure in Open or Invoke still disposes the runspace.
                if (remoteRunspace != null && remoteRunspace.RunspaceStateInfo.State == RunspaceState.Opened)
				{
                    remoteRunspace.Close();
				}
				if (remoteRunspace != null)
					remoteRunspace.Dispose();
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<Dictionary<string, object>>	GetScriptResultPropertiesList(Collection<PSObject> psObjectCollection)
		{
			List<Dictionary<string, object>> results = new List<Dictionary<string, object>>();

			foreach (PSObject psObject in psObjectCollection)
				{
					// Names are matched case-insensitively, and only Property and NoteProperty
					// members are kept; when two names differ only in case, the first one seen
					// wins. Each PSObject yields one dictionary, in collection order.
					Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
					foreach (PSPropertyInfo psPropertyInfo in psObject.Properties)
					{
						if (psPropertyInfo.MemberType == PSMemberTypes.Property || psPropertyInfo.MemberType == PSMemberTypes.NoteProperty)
						{
							if (!row.ContainsKey(psPropertyInfo.Name))
								row.Add(psPropertyInfo.Name, psPropertyInfo.Value);
						}
					}
					results.Add(row);
			}
			return results;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DataTable GetScriptResultDataTable(Collection<PSObject> psObjectCollection)
		{
			// Null or empty input yields a table with no columns and no rows.
			if (psObjectCollection == null || psObjectCollection.Count == 0)
				return new DataTable();

			// Get the most commen types used in .Net
			List<Type>		validTypes = new List<Type>()
						{
							typeof(Boolean),
							typeof(Byte),
							typeof(Char),
							typeof(DateTime),
							typeof(Decimal),
							typeof(Double),
							typeof(Int16),
							typeof(Int32),
							typeof(Int64),
							typeof(SByte),
							typeof(Single),
							typeof(String),
							typeof(TimeSpan),
							typeof(UInt16),
							typeof(UInt32),
							typeof(UInt64)
						};

			DataTable resultTable = new DataTable();
			int			PropertyOrMethodCount = 0;
			bool		IsValidResult = false;
			#region Fill the collumn structure
			// First pass: the union of property names across all objects becomes the column set,
			// in first-seen order, and each column's type comes from the first object that has
			// that property.
			foreach (PSObject psObject in psObjectCollection)
			{
				foreach (PSPropertyInfo psPropertyInfo in psObject.Properties)
				{
					IsValidResult = true;
					if (IsValidPSPropertyInfo(psPropertyInfo) && 
						!resultTable.Columns.Contains(psPropertyInfo.Name))
					{
						// Type.GetType resolves the property's .NET type name; a type outside
						// validTypes, or a name that does not resolve (null), falls back to a
						// string column, so System.Int32 stays Int32 but
						// System.Collections.Hashtable becomes string.
						Type columnType = Type.GetType(psPropertyInfo.TypeNameOfValue);
						if (!validTypes.Contains(columnType))
							columnType = typeof(string);
						resultTable.Columns.Add(psPropertyInfo.Name, columnType);
					}
				}

				#region If nothing matches, format the returend object/string to a string in the column named RESULT.
				// IsValidResult is never reset, so RESULTn columns are added only for objects seen
				// before the first object with any property; the text fallback below runs only
				// when no object has properties.
				if (!IsValidResult)
				{
					resultTable.Columns.Add("RESULT" + PropertyOrMethodCount.ToString(), typeof(string));
					PropertyOrMethodCount++;
				}
				#endregion
			}
			#endregion

			#region Fill the data
			if (IsValidResult)
			{
				foreach (PSObject psObject in psObjectCollection)
				{
					DataRow resultRow = resultTable.NewRow();
					foreach (PSPropertyInfo psPropertyInfo in psObject.Properties)
					{
						// Second pass: one row per object, and a property is copied only when it
						// passes the filter, has a non-null value and already has a column.
						if (IsValidPSPropertyInfo(psPropertyInfo, true) &&
							resultTable.Columns.Contains(psPropertyInfo.Name))
						{
							// A value the column type rejects is skipped, which leaves that cell
							// as DBNull.
							try
							{
								resultRow[psPropertyInfo.Name] = psPropertyInfo.Value;
							}
							catch { }
						}
					}
					resultTable.Rows.Add(resultRow);
				}
			}
			else
			{
				#region Do the formatting we would like
				// Fallback: all objects go into a single row, with object n's ToString text in
				// column RESULTn, so three plain strings give one row holding RESULT0 to RESULT2.
				DataRow resultRow = resultTable.NewRow();
				PropertyOrMethodCount = 0;

				foreach (PSObject psObject in psObjectCollection)
				{
					resultRow["RESULT" + PropertyOrMethodCount.ToString()] = psObject.ToString();
					PropertyOrMethodCount++;
				}

				resultTable.Rows.Add(resultRow);
				#endregion
			}
			#endregion
			// AcceptChanges marks the added rows as Unchanged, so the returned table has no
			// pending changes.
			resultTable.AcceptChanges();

			return resultTable;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetScriptResultString(Collection<PSObject> psObjectCollection)
		{
			if (psObjectCollection == null || psObjectCollection.Count == 0)
				return string.Empty;

			// Only the first object's text is returned, and later objects are ignored; a null
			// first element gives an empty string.
			if (psObjectCollection[0] != null)
			{
				return psObjectCollection[0].ToString();
			}
			else
			{
				return string.Empty;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetScriptResultString()
		{
			MethodBase thisMethodBase = MethodBase.GetCurrentMethod();
			try
			{
				// Clears any earlier error before reading; on failure the error is logged and
				// stored in Exception, and an empty string is returned.
				this.Exception = null;
				return GetScriptResultString(this.PSObjectCollection);
			}
			catch (Exception exception)
			{
				m_flibProvider.Logging.LogEvent(thisMethodBase.MethodHandle, exception.Message, exception.StackTrace, FLibErrorLevels.Error);
				this.Exception = exception;
			}

			return string.Empty;
		}

		#region WSMAN
		[MethodImpl(MethodImplOptions.NoInlining)]
        private static void openRunspace(string uri, string schema, string username, string password, out Runspace remoteRunspace, AuthenticationMechanism authenticationMechanism)
        {
			// PSCredential takes a SecureString, so the plain password is copied into one
			// character by character; a null password throws here and fails the run.
			System.Security.SecureString  secureString = new System.Security.SecureString(); 
			foreach (char c in password)
			{
				secureString.AppendChar(c);
			}

			PSCredential cred = new PSCredential(username, secureString);
            WSManConnectionInfo connectionInfo = new WSManConnectionInfo(new Uri(uri), schema, cred);
            connectionInfo.AuthenticationMechanism = authenticationMechanism;
			connectionInfo.ProxyAuthentication = AuthenticationMechanism.Negotiate;
			remoteRunspace = RunspaceFactory.CreateRunspace(connectionInfo);
            remoteRunspace.Open();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void openRunspace(string uri, out Runspace remoteRunspace)
        {
            WSManConnectionInfo connectionInfo = new WSManConnectionInfo(new Uri(uri));
            // Without credentials the connection uses the default shell schema and the caller's
            // own identity, authenticated with Kerberos.
            connectionInfo.AuthenticationMechanism = AuthenticationMechanism.Kerberos;
            connectionInfo.ProxyAuthentication = AuthenticationMechanism.Negotiate;
            remoteRunspace = RunspaceFactory.CreateRunspace(connectionInfo);
            remoteRunspace.Open();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
        private bool SetTrustedHost()
        {
            // The name is pasted between single quotes in the PowerShell command below, so any
            // name with a character other than letters, digits, '.', '-', ':' or brackets returns
            // false; an empty name skips this test.
            if (!string.IsNullOrEmpty(this.ComputerName) && !Regex.IsMatch(this.ComputerName, @"^[A-Za-z0-9.\-:\[\]]+$"))
                return false;

            // The script appends the host with -Concatenate only when the comma-split TrustedHosts
            // list lacks it; the call blocks until the hidden process exits, and a non-zero exit
            // code returns false.
            var proc = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = "powershell",
                Arguments = "-NoProfile -Command \"if (((Get-Item WSMan:\\localhost\\Client\\TrustedHosts).Value -split ',') -notcontains '" + this.ComputerName + "') { Set-Item WSMan:\\localhost\\Client\\TrustedHosts -Value '" + this.ComputerName + "' -Concatenate -Force }\"",
                WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden
            });
            proc.WaitForExit();
            return proc.ExitCode == 0;
        }
		#endregion

		#region Private methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool		IsValidPSPropertyInfo(PSPropertyInfo psPropertyInfo, bool CheckValue = false)
		{
			// Rejects NoteProperty entries named get_* and Property entries named set_*; with
			// CheckValue, a null value is also rejected, so the DataTable fill leaves such cells
			// empty.
			if (psPropertyInfo.MemberType == PSMemberTypes.NoteProperty && psPropertyInfo.Name.StartsWith("get_"))
				return false;
			if (psPropertyInfo.MemberType == PSMemberTypes.Property && psPropertyInfo.Name.StartsWith("set_"))
				return false;
			if (CheckValue)
				return psPropertyInfo.Value != null;

			return true;
		}
		#endregion
	}
   }
