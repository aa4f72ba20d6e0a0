using System.Windows;
using Telerik.Windows.Controls;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
	/// <summary>
	/// Asks for a line of text; <see cref="PromptResult"/> tells whether it was confirmed.
	/// </summary>
	public partial class PromptDialog : RadWindow
	{
		public PromptDialog(string title, string message)
		{
			this.InitializeComponent();
			this.Header = title;
			this.messageText.Text = message;
			this.Owner = Application.Current?.MainWindow;
			// Focus is set on Loaded because the text box can't take focus before the window is
			// shown.
			this.Loaded += (s, e) => this.valueBox.Focus();
		}

		/// <summary>
		/// OK if the text was confirmed, else Cancel.
		/// </summary>
		public weldeDor.sccmTeleporter.DialogResult PromptResult { get; private set; } = weldeDor.sccmTeleporter.DialogResult.Cancel;

		/// <summary>
		/// The text entered.
		/// </summary>
		public string TextValue => this.valueBox.Text;

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			// The result is set before DialogResult, whose setting closes the window. Any other
			// way of closing leaves the default Cancel.
			this.PromptResult = weldeDor.sccmTeleporter.DialogResult.OK;
			this.DialogResult = true;
		}
	}
}
