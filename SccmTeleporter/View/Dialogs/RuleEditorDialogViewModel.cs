/*
 * View model for the rule editor dialog; it adds nothing to BasicViewModel.
 */
using weldeDor.sccmTeleporter.View.Main;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
  public class RuleEditorDialogViewModel : BasicViewModel
  {


    public RuleEditorDialogViewModel()
    {

    }
  }





}
