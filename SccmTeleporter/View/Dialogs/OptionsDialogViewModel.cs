/*
 * Lists the option pages the dialog offers; there is only one page, named "Layout".
 */
using FuncLib;
using weldeDor.sccmTeleporter.DataContainer;
using weldeDor.sccmTeleporter.Logic.Manager;
using weldeDor.sccmTeleporter.View.Main;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Telerik.Windows.Controls;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
  /// <summary>
  /// The pages of the options dialog.
  /// </summary>
  public class OptionsDialogViewModel: BasicViewModel
  {
    readonly List<string> _OptionsList;
    public List<string> OptionsList
    {
      get
      {
        // Returns the same list instance each time, so callers that change it change the dialog's
        // pages.
        return _OptionsList;
      }
    }
    

    public OptionsDialogViewModel()
    {
      _OptionsList = new List<string> { "Layout" };
    }
    
  }
}
