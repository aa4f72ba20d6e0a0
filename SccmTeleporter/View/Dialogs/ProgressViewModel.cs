using System.Windows.Input;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
	/// <summary>
	/// Title and message of a running action, and the command that cancels it (if it can be canceled).
	/// </summary>
	public class ProgressViewModel : BasicViewModel
	{
		private string m_message;

		public string Title { get; }

		public string Message
		{
			get { return this.m_message; }
			set
			{
				this.m_message = value;
				this.OnPropertyChanged();
			}
		}

		public bool IsCancelable { get; }

		public ICommand CancelCommand { get; }

		public ProgressViewModel(string title, string message, StopActionDelegate cancel = null)
		{
			this.Title = title;
			this.m_message = message;
			this.IsCancelable = cancel != null;
			// Without a cancel delegate the command can never execute and IsCancelable is false.
			this.CancelCommand = new RelayCommand(o => cancel?.Invoke(), o => cancel != null);
		}
	}
}
