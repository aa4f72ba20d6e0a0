/*
 * Code-behind of a Telerik RadWindow dialog; constructing it only loads the window's markup.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
  /// <summary>
  /// Interaktionslogik für RuleEditorDialog.xaml
  /// </summary>
  public partial class RuleEditorDialog : RadWindow
  {
    
    public RuleEditorDialog()
    {
      InitializeComponent();
    }
  }
}
