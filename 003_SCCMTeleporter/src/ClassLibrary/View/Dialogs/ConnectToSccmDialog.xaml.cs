using System.Windows.Markup;
using System.Windows.Controls;

using System.Windows;
using Telerik.Windows.Controls;
using weldeDor.sccmTeleporter.Common;



namespace weldeDor.sccmTeleporter.View.Dialogs
{
	/// <summary>
	/// Interaktionslogik für ConnectToSccmDialog.xaml
	/// </summary>
	public partial class ConnectToSccmDialog : RadWindow
	{
		public ConnectToSccmDialog()
		{
			this.InitializeComponent();
		}
	}
}
