/*
 * Code-behind for the license information window; it only loads the window's XAML layout.
 */
using System.Xml.Serialization;

using Telerik.Windows.Controls;
using weldeDor.sccmTeleporter.Common;



namespace weldeDor.sccmTeleporter.View.Dialogs
{
	/// <summary>
	/// Interaktionslogik für LicenseInformationDialog.xaml
	/// </summary>
	public partial class LicenseInformationDialog : RadWindow
	{
		public LicenseInformationDialog()
		{
			this.InitializeComponent();
		}
	}
}
