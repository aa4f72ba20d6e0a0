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
    }
}
