/*
 * Code-behind for the share browser window; it only loads the window's XAML layout and wires no
 * handlers.
 */
using Telerik.Windows.Controls;
using weldeDor.sccmTeleporter.Common;
using System.Windows;
using ShareBrowser;



namespace weldeDor.sccmTeleporter.View.Dialogs
{
	/// <summary>
	/// Interaktionslogik für ShareBrowserDialog.xaml
	/// </summary>
	public partial class ShareBrowserDialog : RadWindow
	{
		public ShareBrowserDialog()
		{
			this.InitializeComponent();
		}
	}
}
