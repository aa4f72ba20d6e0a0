/*
 * Drives the connection dialog. It reads the saved connections once, copies a chosen entry into
 * the shared SccmModel and the password box, and on Connect checks the password and connects
 * through the model. On success it saves the connection, hands the model to the content view model
 * and raises Closed. The caller must assign SccmModel, ContentControlViewModel and PasswordBox
 * before a selection or a connect, since those paths write into them. Errors go to ErrorMessage; a
 * license error also shows an alert, and any other exception offers to continue, in which case
 * nothing is saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Input;
using weldeDor.sccmTeleporter.Common;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter.Control.Command;
using weldeDor.sccmTeleporter.Log;
using weldeDor.sccmTeleporter.Model;
using System.ComponentModel;

using System.ComponentModel.Design;
using System.Windows;
using Telerik.Windows.Controls.GridView;
using System.Windows.Controls;
using weldeDor.sccmTeleporter.View.Controls;



namespace weldeDor.sccmTeleporter.View.Dialogs
{
	public partial class ConnectToSccmDialogViewModel : BasicViewModel
	{
		#region Fields and properties

		/// <summary>
		/// A successful connect saves the connection unless the user clears this.
		/// </summary>
		bool m_isRememberConnection = true;


		/// <summary>
		/// Holds the last problem reported by the password check or OnConnect; it is replaced on
		/// each new failure.
		/// </summary>
		string m_errorMessage;


		SccmConnectionData m_selectedSccmConnectionData;


		/// <summary>
		/// The server name lives only here and is passed to SccmConnect; the user name is also
		/// mirrored into the model by the User setter.
		/// </summary>
		string m_server;
		string m_user;

		/// <summary>
		/// m_initialSet makes the PasswordChanged subscription happen once, on the first box
		/// assigned; later boxes are stored but not subscribed.
		/// </summary>
		PasswordBox m_passwordBox;
		bool m_initialSet;


		//---- Input Values
		SccmModel m_sccmModel;

		ContentControlViewModel m_contentControlViewModel;
		/// <summary>
		/// Taking the user name straight into m_user skips the User setter, so the model's
		/// credential type is left as it is; the assigned model must not be null.
		/// </summary>
		public SccmModel SccmModel { get { return this.m_sccmModel; } set { this.m_sccmModel = value; this.m_user = value.SccmUser; } }
		public ContentControlViewModel ContentControlViewModel { get { return this.m_contentControlViewModel; } set { this.m_contentControlViewModel = value; } }


		//---- Output
		readonly ObservableCollection<SccmConnectionData> m_sccmConnectionList;
		public ObservableCollection<SccmConnectionData> SccmConnectionList { get { return this.m_sccmConnectionList; } }

		public SccmConnectionData SelectedSccmConnectionData
		{
			get
			{
				return this.m_selectedSccmConnectionData;
			}

			set
			{
				this.m_selectedSccmConnectionData = value;
				
				// A null selection only raises the change notification and leaves server, user and
				// model untouched.
				if (value != null)
				{
					this.Server							= value.SccmServer;
					this.User							= value.SccmUser;
					this.m_sccmModel.SccmPassword		= value.SccmPassword;
					// Needs PasswordBox to be set. A saved entry without a password empties the
					// box instead of keeping the old text, and setting the box raises
					// PasswordChanged, which copies the box text into the model again (an empty
					// string for a null password).
					this.PasswordBox.Password			= value.SccmPassword ?? string.Empty;
					// Must come after User is assigned, because the User setter picks the
					// credential type from whether the name is empty. This line then lets the
					// saved type win; for example, an entry with no user but a saved custom type
					// ends with CredCustom.
					this.m_sccmModel.CredentialType		= value.SelectedContextType;
					this.m_sccmModel.UncShare			= value.UncShare;
					this.m_sccmModel.SccmSiteCode		= value.SiteCode;

					this.m_sccmModel.AppFolderFilter	= value.AppFolderFilter;
					this.m_sccmModel.DpFolderFilter		= value.DpFolderFilter;
					this.m_sccmModel.CpFolderFilter		= value.CpFolderFilter;
					this.m_sccmModel.UpFolderFilter		= value.UpFolderFilter;
					this.m_sccmModel.QInFolderFilter	= value.QInFolderFilter;
					this.m_sccmModel.QUsFolderFilter	= value.QUsFolderFilter;
					this.m_sccmModel.QStFolderFilter	= value.QStFolderFilter;
					this.m_sccmModel.QAlFolderFilter	= value.QAlFolderFilter;
					this.m_sccmModel.QMsFolderFilter	= value.QMsFolderFilter;
					this.m_sccmModel.QSuFolderFilter	= value.QSuFolderFilter;
					this.m_sccmModel.TaFolderFilter		= value.TaFolderFilter;
					this.m_sccmModel.ScFolderFilter		= value.ScFolderFilter;
				}

				this.OnPropertyChanged(m=>m.SelectedSccmConnectionData);
			}
		}

		public string ErrorMessage
		{
			get
			{
				return this.m_errorMessage;
			}

			private set
			{
				this.m_errorMessage = value;

				this.OnPropertyChanged(m=>m.ErrorMessage);
			}
		}

		public string Server
		{
			get
			{
				return this.m_server;
			}

			set
			{
				this.m_server = value;
				this.OnPropertyChanged(m=>m.Server);
			}
		}

		public string User
		{
			get
			{
				return this.m_user;
			}

			set
			{
				this.m_user = value;
				// Every user change is pushed into the model and decides the credential type: a
				// null or empty name means CredCurrentUser, and any other name means CredCustom.
				this.m_sccmModel.SccmUser = value;
				this.m_sccmModel.CredentialType = string.IsNullOrEmpty(value) ? CredentialType.CredCurrentUser : CredentialType.CredCustom;
				this.OnPropertyChanged(m=>m.User);
			}
		}

		public PasswordBox PasswordBox
		{
			get
			{
				return this.m_passwordBox;
			}

			set
			{
				this.m_passwordBox = value;

				if (m_initialSet == false)
				{
					value.PasswordChanged += this.PwBox_PasswordChanged;
					m_initialSet = true;
				}

				this.OnPropertyChanged(m => m.PasswordBox);
			}
		}

		public bool IsRememberConnection
		{
			get
			{
				return this.m_isRememberConnection;
			}

			set
			{
				this.m_isRememberConnection = value;

				this.OnPropertyChanged(m => m.IsRememberConnection);
			}
		}



		///<summary>Specifies the command, that is invoked to proceed</summary>
		public ICommand ConnectCommand
		{
			get;
			private set;
		}

		///<summary>Specifies the command, that is invoked to remove connections</summary>
		public ICommand RemoveConnectionCommand
		{
			get;
			private set;
		}

		/// <summary>
		/// Event if dialog closes
		/// </summary>
		public event EventHandler Closed;

		#endregion



		public ConnectToSccmDialogViewModel()
		{
			//---- Commands
			this.ConnectCommand			= new DelegateCommand(o => this.OnConnect());
			this.RemoveConnectionCommand	= new DelegateCommand(this.OnRemoveConnection);

			// The saved connections are read only here; later changes go through this collection
			// and are written back with SccmConnection.Write.
			this.m_sccmConnectionList		= new ObservableCollection<SccmConnectionData>(SccmConnection.ReadSccmConnectionList());
		}

		/// <summary>
		/// Method for command execution
		/// </summary>
		private void OnConnect()
		{
			//---- Password check
			if (this.PasswordBox.Password.Length == 0 &&
				this.m_sccmModel.CredentialType == CredentialType.CredCustom)
			{
				// Only custom credentials need a password; with current-user credentials an empty
				// box is accepted.
				this.PasswordMustBeSetted();

				return;
			}


			try
			{
				// The password goes over as the box's SecurePassword, together with the content
				// control's mode.
				if (this.m_sccmModel.SccmConnect(this.Server, this.User, this.PasswordBox.SecurePassword, this.m_contentControlViewModel.ControlMode) == true)
				{
					// Saving comes before the model is handed on and the dialog closes;
					// RememberConnection logs its own failures, so a save error does not stop the
					// close.
					this.RememberConnection();

					//---- Update ViewModels
					this.m_contentControlViewModel.UpdateSccmModel(this.m_sccmModel);

					//---- Close Dialog
					this.Close();
				}
				else
				{
					// A false result leaves the dialog open with this message, so the user can
					// correct the input and try again.
					this.ErrorMessage = "Couldn't connect to SCCM server. Please check parameters and try again.";
				}
			}
			catch (LicenseException ex)
			{
				// A license failure shows its message both in the dialog and in a modal alert, and
				// it does not offer to continue.
				this.ErrorMessage = ex.Message;

				//---- Display error message
				Telerik.Windows.Controls.RadWindow.Alert(new Telerik.Windows.Controls.DialogParameters
															{ 
																Content = ex.Message, 
																Header = "License error", 
																OkButtonContent = "Ok"
															});
			}
			catch (Exception ex)
			{
				// Confirm reports the answer through its callback. Only a true answer hands the
				// model on and closes the dialog, and this path never calls RememberConnection.
				bool? dialogResult = null;

				this.ErrorMessage = ex.Message;

				Telerik.Windows.Controls.RadWindow.Confirm("Fehler bei der Verbindung mit SCCM.\n" + ex.Message + "\n" + ex.StackTrace + "\n\nMöchten Sie die Verbindung trotzdem herstellen?", (sender, args) =>
				{
					dialogResult = args.DialogResult;

					//---- Connect anyway: update ViewModels and close dialog
					if (dialogResult == true)
					{
						this.m_contentControlViewModel.UpdateSccmModel(this.m_sccmModel);

						this.Close();
					}
				});
			}
		}

		/// <summary>
		/// Remembers the connection (if wanted) with the site code of the connected site
		/// </summary>
		private void RememberConnection()
		{
			try
			{
				if (this.IsRememberConnection == true)
				{
					SccmConnectionData sccmConnectionData = new SccmConnectionData
																{
																	SccmServer			= this.Server,
																	SccmUser			= this.m_sccmModel.SccmUser,
																	SccmPassword		= this.m_sccmModel.SccmPassword,
																	SelectedContextType	= this.m_sccmModel.CredentialType,
																	UncShare			= this.m_sccmModel.UncShare,
																	SiteCode			= this.m_sccmModel.SccmSiteCode,

																	AppFolderFilter		= this.m_sccmModel.AppFolderFilter,
																	DpFolderFilter		= this.m_sccmModel.DpFolderFilter,
																	CpFolderFilter		= this.m_sccmModel.CpFolderFilter,
																	UpFolderFilter		= this.m_sccmModel.UpFolderFilter,
																	QInFolderFilter		= this.m_sccmModel.QInFolderFilter,
																	QUsFolderFilter		= this.m_sccmModel.QUsFolderFilter,
																	QStFolderFilter		= this.m_sccmModel.QStFolderFilter,
																	QAlFolderFilter		= this.m_sccmModel.QAlFolderFilter,
																	QMsFolderFilter		= this.m_sccmModel.QMsFolderFilter,
																	QSuFolderFilter		= this.m_sccmModel.QSuFolderFilter,
																	TaFolderFilter		= this.m_sccmModel.TaFolderFilter,
																	ScFolderFilter		= this.m_sccmModel.ScFolderFilter
																};

					// The first saved entry with the same server and site code is replaced. The
					// new entry is appended at the end instead of taking the old entry's place,
					// and the whole list is then written, password field included.
					SccmConnectionData existSccmConnectionData = this.m_sccmConnectionList.Where(c=> c.SccmServer == sccmConnectionData.SccmServer && c.SiteCode == sccmConnectionData.SiteCode).FirstOrDefault();

					if (existSccmConnectionData != null)
					{
						this.m_sccmConnectionList.Remove(existSccmConnectionData);
					}

					this.m_sccmConnectionList.Add(sccmConnectionData);

					SccmConnection.Write(this.m_sccmConnectionList);

					SccmConnection.ShowEncryptedPasswords = false;
					SccmConnection.ReadSccmConnectionList();
				}
			}
			catch (Exception e)
			{
					//---- Write Log files
					FileLogger.Instance.WriteException(e.Message + "\n\n" + e.StackTrace, (int)FuncLib.FLibErrorLevels.Error);
			}
		}

		/// <summary>
		/// Method for command execution
		/// </summary>
		private void OnRemoveConnection(object o)
		{
			// If o is not a SccmConnectionData, the cast gives null, Remove finds nothing, and the
			// unchanged list is still written.
			SccmConnectionData sccmConnectionData = o as SccmConnectionData;


			this.m_sccmConnectionList.Remove(sccmConnectionData);

			SccmConnection.Write(this.m_sccmConnectionList);
		}

		/// <summary>
		/// Closes the dialog with given result
		/// </summary>
		private void Close()
		{
			//---- Invoke com.Closed Event
			if (this.Closed != null)
			{
				// The dialog view handles this event by setting its DialogResult to true while it
				// is visible, which closes the window.
				this.Closed(this, new EventArgs());
			}
		}

		/// <summary>
		/// Tells the user that custom credentials need a password
		/// </summary>
		private void PasswordMustBeSetted()
		{
			this.ErrorMessage = "Please enter the password of the user.";
		}

		private void PwBox_PasswordChanged(object sender, RoutedEventArgs args)
		{
			// Mirrors each edit of the box into the model as plain text, which RememberConnection
			// later saves.
			this.m_sccmModel.SccmPassword = this.PasswordBox.Password;
		}
	}
}
