using System.Windows.Controls;

namespace weldeDor.sccmTeleporter.View.Controls
{
  /// <summary>
  /// Interaction logic for SplashScreen.xaml
  /// </summary>
  public partial class SplashScreen : UserControl
  {

    
    public SplashScreen()
    {
      
      // Builds the controls declared in SplashScreen.xaml; named elements stay null until this
      // runs.
      InitializeComponent();
    }
  }
}
