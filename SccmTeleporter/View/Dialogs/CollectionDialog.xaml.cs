using System.Windows;
using Telerik.Windows.Controls;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
    /// <summary>
    /// Picks a collection of the connected site by its folder (view model: <see cref="CollectionDialogViewModel"/>).
    /// </summary>
    public partial class CollectionDialog : RadWindow
    {
        public CollectionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any item that is not a folder, or a cleared selection, sets SelectedFolder to null, and
        /// that disables OK through CanOk.
        /// </summary>
        private void FolderTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ((CollectionDialogViewModel)DataContext).SelectedFolder = e.NewValue as SccmCollectionFolder;
        }
    }
}
