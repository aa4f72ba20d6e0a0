/*
 * Code-behind for the About window: a hyperlink in it opens its absolute address through the
 * shell, and the navigation event is marked handled.
 */
using System.Diagnostics;
using System.Windows.Navigation;

using Telerik.Windows.Controls;



namespace weldeDor.sccmTeleporter.View.Dialogs
{
	/// <summary>
	/// Interaktionslogik für AboutDialog.xaml
	/// </summary>
	public partial class AboutDialog : RadWindow
	{
		public AboutDialog()
		{
			this.InitializeComponent();
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			e.Handled = true;
		}
	}
}
