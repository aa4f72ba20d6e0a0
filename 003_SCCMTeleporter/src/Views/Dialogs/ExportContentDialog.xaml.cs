using Telerik.Windows.Controls;
using weldeDor.sccmTeleporter.Common;



namespace weldeDor.sccmTeleporter.View.Dialogs
{
	/// <summary>
	/// Interaktionslogik für ExportContentDialog.xaml
	/// </summary>
	public partial class ExportContentDialog : RadWindow
	{
		public ExportContentDialog()
		{
			this.InitializeComponent();
		}
	}
}
