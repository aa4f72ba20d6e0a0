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
    public SaveLayoutControl()
    {
      InitializeComponent();
    }
  }

  public class SaveLayoutControlViewModel : BasicViewModel
  {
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
    public string Name
    {
      get { return _Name; }
      set { _Name = value; }
    }



    public SaveLayoutControlViewModel()
    {
      
    }
    
  }
}
