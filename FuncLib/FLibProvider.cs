/*
 * Checks a caller-supplied string against one derived from the library file's own MD5 digest
 * before anything else is created, then holds the logging object and, once a URL is set, a WCF
 * client for the data link layer service plus the database connection list fetched from it.
 * Setting DataLinkLayerURL is what builds the client and loads the list.
 * IsValidDatabaseConnectionName reads both fields, so it can only answer true after that. Both
 * constructors run the same check first.
 */
using FuncLib.DataLinkLayerService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;

namespace FuncLib
{
	public sealed class FLibProvider
	{
		private FLibLogging m_logging;
		private DataLinkLayerClient m_dataLinkLayerClient;
		/// <summary>
		/// Filled only on the first successful URL set; later URL changes keep this list, so it can
		/// come from a different service than the current client.
		/// </summary>
		private List<DatabaseConnection> m_databaseConnectionList;
		private string m_dataLinkLayerURL;
		private bool m_hasDataLinkLayer;
		/// <summary>
		/// True after a URL passed validation and the connection list load returned; set false
		/// after a rejected URL, while the previous client and URL stay in place.
		/// </summary>
		public bool HasDataLinkLayer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.m_hasDataLinkLayer;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.m_hasDataLinkLayer = value;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FLibProvider(string hash)
		{
			// The caller must pass exactly the string GetHash yields, compared case-sensitively;
			// on a mismatch the exception stops construction and no logging object is made.
			if (hash != this.GetHash())
			{
				throw new DllNotFoundException("There has been a problem loading the functional library file.");
			}
			this.m_logging = new FLibLogging(this);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FLibProvider(string hash, string EventLogName)
		{
			if (hash != this.GetHash())
			{
				throw new DllNotFoundException("There has been a problem loading the functional library file.");
			}
			this.m_logging = new FLibLogging(this);
			// Only this constructor assigns EventLogName; the one-argument one leaves whatever
			// FLibLogging sets itself.
			this.m_logging.EventLogName = EventLogName;
		}
		
		public FLibLogging Logging
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.m_logging;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.m_logging = value;
			}
		}
		
		public DataLinkLayerClient DataLinkLayerClient
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.m_dataLinkLayerClient;
			}
		}
		
		public string DataLinkLayerURL
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.m_dataLinkLayerURL;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// A value failing FLibValidation.IsString leaves the URL, client and list as they
				// were and only clears HasDataLinkLayer.
				if (FLibValidation.IsString(value))
				{
					this.m_dataLinkLayerURL = value;
					EndpointAddress remoteAddress = new EndpointAddress(this.m_dataLinkLayerURL);
					BasicHttpBinding basicHttpBinding = new BasicHttpBinding();
					// Buffer, message and reader quotas are raised to int.MaxValue so large
					// replies are not refused by the binding's defaults; nesting depth stays at
					// 32.
					basicHttpBinding.MaxBufferPoolSize = 2147483647L;
					basicHttpBinding.MaxBufferSize = 2147483647;
					basicHttpBinding.MaxReceivedMessageSize = 2147483647L;
					basicHttpBinding.ReaderQuotas.MaxArrayLength = 2147483647;
					basicHttpBinding.ReaderQuotas.MaxBytesPerRead = 2147483647;
					basicHttpBinding.ReaderQuotas.MaxDepth = 32;
					basicHttpBinding.ReaderQuotas.MaxNameTableCharCount = 2147483647;
					basicHttpBinding.ReaderQuotas.MaxStringContentLength = 2147483647;
					// Credentials travel at the HTTP transport level as Windows authentication,
					// using the process's default network credentials set below and letting the
					// service impersonate the caller.
					basicHttpBinding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
					basicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
					basicHttpBinding.Security.Message.ClientCredentialType = BasicHttpMessageCredentialType.UserName;
					basicHttpBinding.Security.Message.AlgorithmSuite = SecurityAlgorithmSuite.Default;
					Binding binding = basicHttpBinding;
					this.m_dataLinkLayerClient = new DataLinkLayerClient(binding, remoteAddress);
					this.m_dataLinkLayerClient.ClientCredentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Impersonation;
					this.m_dataLinkLayerClient.ClientCredentials.Windows.ClientCredential = CredentialCache.DefaultNetworkCredentials;
					// The list is fetched only while null. If GetDatabaseConnections throws, the
					// exception reaches the caller with the new client already stored and
					// HasDataLinkLayer left unchanged.
					if (this.m_databaseConnectionList == null)
					{
						this.m_databaseConnectionList = new List<DatabaseConnection>(this.m_dataLinkLayerClient.GetDatabaseConnections().DatabaseConnectionList);
					}
					this.HasDataLinkLayer = true;
					return;
				}
				this.HasDataLinkLayer = false;
			}
		}
		
		public List<DatabaseConnection> DatabaseConnectionList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.m_databaseConnectionList;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsValidDatabaseConnectionName(string DatabaseConnectionName)
		{
			bool result;
			try
			{
				// Without a successful URL set there is nothing to search, so the answer is false
				// rather than an exception.
				if (this.m_dataLinkLayerClient == null || this.m_databaseConnectionList == null)
				{
					result = false;
				}
				else
				{
					// Matching is case-insensitive by upper-casing both sides, so "sales" matches
					// an entry named "Sales". A null argument or an entry with a null Name throws,
					// lands in the catch and gives false.
					DatabaseConnectionName = DatabaseConnectionName.ToUpper();
					using (List<DatabaseConnection>.Enumerator enumerator = this.DatabaseConnectionList.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							if (enumerator.Current.Name.ToUpper() == DatabaseConnectionName)
							{
								return true;
							}
						}
					}
					result = false;
				}
			}
			catch
			{
				result = false;
			}
			return result;
		}
		
		/// <summary>
		/// Produces the string both constructors compare against, built from the MD5 digest of
		/// FuncLib.dll in the assembly directory.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal string GetHash()
		{
			byte[] array;
			try
			{
				FileStream fileStream = new FileStream(Path.Combine(FLibHelper.GetAssemblyDirectory(), "FuncLib.dll"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
				MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
				array = md5CryptoServiceProvider.ComputeHash(fileStream);
				fileStream.Close();
			}
			catch
			{
				// If opening or hashing the file throws, these fixed 16 bytes take the place of
				// the digest, so a missing file still yields a string.
				array = new byte[]
				{
					37,
					29,
					31,
					36,
					38,
					45,
					8,
					47,
					10,
					1,
					3,
					38,
					30,
					32,
					37,
					39
				};
			}
			// Both values are written as upper-case GUID strings wrapped in braces, 38 characters
			// each, so they line up character for character.
			string str = ("{" + new Guid(36, 28, 30, 35, 37, 44, 7, 46, 9, 0, 2).ToString() + "}").ToUpper();
			string str2 = ("{" + new Guid(array).ToString() + "}").ToUpper();
			string text = string.Empty;
			int num = 0;
			int num2 = 0;
			// Each pair of characters is XORed and written as two hex digits, so 38 characters
			// give a 76-character result.
			for (int i = 0; i < str2.Length; i++)
			{
				num = Convert.ToChar(str2.Substring(i, 1));
				num2 = Convert.ToChar(str.Substring(i, 1));
				int value = Convert.ToChar(num ^ num2);
				text += value.ToString("X2").ToUpper();
			}
			return text;
		}
	}
}
