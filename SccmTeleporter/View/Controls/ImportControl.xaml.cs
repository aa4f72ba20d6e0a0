/*
 * Code-behind of the import control; constructing it only loads the control's markup.
 */
using FuncLib;
using weldeDor.sccmTeleporter.DataContainer;
using weldeDor.sccmTeleporter.View.Main;
using weldeDor.sccmTeleporter.View.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace weldeDor.sccmTeleporter.View.Controls
{
  /// <summary>
  /// Interaktionslogik für ImportControl.xaml
  /// </summary>
  public partial class ImportControl : UserControl
  {
    


    public ImportControl()
    {
      // Builds the elements declared in the XAML; named elements are null until this has run.
      InitializeComponent();
    }


    
  }
}
