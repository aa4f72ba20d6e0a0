using System;
using System.Xml.Serialization;
using System.Windows.Input;
using weldeDor.sccmTeleporter.Common;
using weldeDor.sccmTeleporter.Control.Command;
using weldeDor.sccmTeleporter.Log;
using weldeDor.sccmTeleporter.Model;

using System.ComponentModel.Design;



namespace weldeDor.sccmTeleporter.View.Dialogs
{
	/// <summary>
	/// OK only raises Closed. It carries no result and changes no state of this model.
	/// </summary>
	public class ShareBrowserDialogViewModel : BasicViewModel
	{
		#region Properties

		///<summary>Specifies the command, that is invoked to proceed</summary>
		public ICommand OkCommand
		{
			get;
			set;
		}

		/// <summary>
		/// Event if dialog closes
		/// </summary>
		public event EventHandler Closed;

		#endregion



		public ShareBrowserDialogViewModel()
		{
			//---- Commands
			this.OkCommand = new DelegateCommand(this.OnOk);
		}

		/// <summary>
		/// Method for command execution
		/// </summary>
		private void OnOk(object o)
		{
			this.Close();
		}

		/// <summary>
		/// Closes the dialog with given result
		/// </summary>
		protected void Close()
		{
			//---- Invoke com.Closed Event
			if (this.Closed != null)
			{
				// With no handler subscribed, OK has no visible effect.
				this.Closed(this, new EventArgs());
			}
		}
	}
}
