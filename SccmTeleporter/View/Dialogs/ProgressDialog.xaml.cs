using System.Windows;
using Telerik.Windows.Controls;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
	/// <summary>
	/// Shows the progress of a running action; its owner closes it when the action ends.
	/// </summary>
	public partial class ProgressDialog : RadWindow
	{
		public ProgressDialog(ProgressViewModel viewModel)
		{
			this.InitializeComponent();
			this.DataContext = viewModel;
			// Owned by the main window when an application runs, else it has no owner.
			this.Owner = Application.Current?.MainWindow;
		}
	}
}
