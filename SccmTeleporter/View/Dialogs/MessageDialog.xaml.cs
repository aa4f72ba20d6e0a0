using System.Windows;
using Telerik.Windows.Controls;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
	/// <summary>
	/// Shows a message with an OK button (and a Cancel button if the buttons are <see cref="weldeDor.sccmTeleporter.DialogResult.Cancel"/>).
	/// </summary>
	public partial class MessageDialog : RadWindow
	{
		public MessageDialog(weldeDor.sccmTeleporter.DialogResult buttons, string title, string message)
		{
			this.InitializeComponent();
			this.Header = title;
			this.messageText.Text = message;
			// Cancel shows only for DialogResult.Cancel. Any other value shows the OK button
			// alone.
			this.cancelButton.Visibility = buttons == weldeDor.sccmTeleporter.DialogResult.Cancel ? Visibility.Visible : Visibility.Collapsed;
			// Without a running application the dialog has no owner.
			this.Owner = Application.Current?.MainWindow;
		}

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
