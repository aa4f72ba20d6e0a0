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
		private readonly ConnectToSccmDialogViewModel m_viewModel;

		public ConnectToSccmDialog()
		{
			this.InitializeComponent();

			// The PasswordBox is handed over because its Password is not a bindable dependency
			// property. The view model reads it directly.
			this.m_viewModel = new ConnectToSccmDialogViewModel { PasswordBox = this.PasswordBox };
			// Setting DialogResult closes the window with true. It is done only while the window
			// is shown.
			this.m_viewModel.Closed += (sender, e) => { if (this.IsVisible) this.DialogResult = true; };
			this.DataContext = this.m_viewModel;
			this.Owner = Application.Current?.MainWindow;
		}

		/// <summary>
		/// The view model of the dialog (its caller gives it the model and the pane to connect).
		/// </summary>
		public ConnectToSccmDialogViewModel ViewModel => this.m_viewModel;
	}
}
