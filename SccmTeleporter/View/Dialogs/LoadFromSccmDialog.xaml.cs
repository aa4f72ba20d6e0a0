using System.Windows;
using Telerik.Windows.Controls;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
    /// <summary>
    ///     Interaction logic for LoadFromSccmDialog.xaml
    /// </summary>
    public partial class LoadFromSccmDialog : RadWindow
    {
        public LoadFromSccmDialog()
        {
            InitializeComponent();
            Header = "Load Data from SCCM";
        }

        /// <summary>
        /// The type or filter selected in the tree is the one the remove command drops.
        /// </summary>
        private void FilterTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Only a LoadFromSccmDialogViewModel takes the selection. With any other data context,
            // or none, the change is ignored.
            if (DataContext is LoadFromSccmDialogViewModel viewModel)
                viewModel.SelectedTreeViewItem = e.NewValue;
        }
    }
}
