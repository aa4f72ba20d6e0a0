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
		/// <summary>
		/// The data context must be a SccmFolderDialogViewModel. The selection handler casts to it
		/// and throws on any other type. A tree item that is not a SccmFolder clears the selection.
		/// </summary>
		public SccmFolderDialog()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// the folder picked in the tree is the selected folder of the view model
		/// </summary>
		private void SccmFolderTreeView_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
		{
			((SccmFolderDialogViewModel)this.DataContext).SelectedSccmFolder = e.NewValue as SCCM.Automation.Filter.SccmFolder;
		}
	}
}
