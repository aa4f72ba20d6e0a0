/*
 * Options window whose OK button has the embedded layout control's view model save, then sets
 * DialogResult to true so callers see the dialog as accepted.
 */
using System.Windows;
using Telerik.Windows.Controls;
using weldeDor.sccmTeleporter.View.Controls;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
    /// <summary>
    ///     Interaction logic for OptionsDialog.xaml
    /// </summary>
    public partial class OptionsDialog : RadWindow
    {
        public OptionsDialog()
        {
            InitializeComponent();
            Header = "Options";
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            ((SaveLayoutControlViewModel)saveLayoutControl.DataContext).Save();
            DialogResult = true;
        }
    }
}
