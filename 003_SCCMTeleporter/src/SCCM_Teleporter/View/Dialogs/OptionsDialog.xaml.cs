using Telerik.Windows.Controls;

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
    }
}
