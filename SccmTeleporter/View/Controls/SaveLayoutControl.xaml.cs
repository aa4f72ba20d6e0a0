using SCCMTeleporter.Properties;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter.DataContainer;
using weldeDor.sccmTeleporter.Logic.Manager;
using weldeDor.sccmTeleporter.View.Main;

namespace weldeDor.sccmTeleporter.View.Controls
{
  /// <summary>
  /// Interaction logic for SaveLayoutControl.xaml
  /// </summary>
  public partial class SaveLayoutControl
  {
    /// <summary>
    /// InitializeComponent loads the markup; the view model below is a separate class that is not
    /// created here.
    /// </summary>
    public SaveLayoutControl()
    {
      InitializeComponent();
    }
  }

  /// <summary>
  /// What is kept of the layout between runs: the tabs, and whether the panes connect to their last sites on start.
  /// </summary>
  public class SaveLayoutControlViewModel : BasicViewModel
  {
    /// <summary>
    /// These setters raise no change notification.
    /// </summary>
    bool m_isSaveTabs;
    public bool IsSaveTabs
    {
      get { return m_isSaveTabs; }
      set { m_isSaveTabs = value; }
    }

    bool _IsAutoConnect;
    public bool IsAutoConnect
    {
      get { return _IsAutoConnect; }
      set { _IsAutoConnect = value; }
    }

    string _Name;
    /// <summary>
    /// Name is neither read from nor written to the settings by this class.
    /// </summary>
    public string Name
    {
      get { return _Name; }
      set { _Name = value; }
    }



    public SaveLayoutControlViewModel()
    {
      // Auto-connect is read from the export pane's view data only; missing view data counts as
      // off.
      m_isSaveTabs = Settings.Default.SaveTabs;
      _IsAutoConnect = Settings.Default.ExportViewData?.AutoLoadContent == true;
    }

    /// <summary>
    /// Keeps the choices in the user settings (the auto-connect choice in the view data of both panes).
    /// </summary>
    public void Save()
    {
      Settings.Default.SaveTabs = m_isSaveTabs;
      // Missing view data is created first, so the two assignments below never hit null.
      Settings.Default.ExportViewData = Settings.Default.ExportViewData ?? new ViewData();
      Settings.Default.ImportViewData = Settings.Default.ImportViewData ?? new ViewData();
      Settings.Default.ExportViewData.AutoLoadContent = _IsAutoConnect;
      Settings.Default.ImportViewData.AutoLoadContent = _IsAutoConnect;
      // Nothing is persisted until this call; setting the properties alone changes only memory.
      Settings.Default.Save();
    }

  }
}
