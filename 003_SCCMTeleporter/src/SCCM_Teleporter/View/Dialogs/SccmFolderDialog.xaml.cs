using System.Xml.Serialization;

using Telerik.Windows.Controls;
using weldeDor.sccmTeleporter.Common;



namespace weldeDor.sccmTeleporter.View.Dialogs
{
	/// <summary>
	/// Interaktionslogik für SccmFolderDialog.xaml
	/// </summary>
	public partial class SccmFolderDialog : RadWindow
	{
		public SccmFolderDialog()
		{
			this.InitializeComponent();
		}
	}
}
