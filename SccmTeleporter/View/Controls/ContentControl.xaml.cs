/*
 * Code-behind of a tabbed grid control that passes its ControlMode dependency property on to the
 * ContentControlViewModel set as its DataContext. Before a tab is left, the grid linked to that
 * tab is asked for pending changes, and the user may cancel the switch. Key presses on the grid go
 * to the view model's commands, and the grid's bring-into-view requests are swallowed.
 */
using weldeDor.sccmTeleporter.DataContainer;
using weldeDor.sccmTeleporter.Logic.Manager;
using weldeDor.sccmTeleporter.View.Dialogs;
using weldeDor.sccmTeleporter.View.Extended.GridView;
using weldeDor.sccmTeleporter.View.Main;
using weldeDor.sccmTeleporter.View.Models;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace weldeDor.sccmTeleporter.View.Controls
{
  /// <summary>
  /// Interaction logic for ContentControl.xaml
  /// </summary>
  public partial class ContentControl : UserControl
  {
    public static readonly DependencyProperty ControlModeProperty;

    static ContentControl()
    {
      // No default value is given, so the mode starts at the default of ContentControlMode until
      // it is set.
      ControlModeProperty = DependencyProperty.Register("ControlMode", typeof(ContentControlMode), typeof(ContentControl), new PropertyMetadata(OnControlModeChanged));
    }

    /// <summary>
    /// Only a change of the property reaches the view model. A view model attached as DataContext
    /// later gets no value from here, and any other DataContext is ignored.
    /// </summary>
    static void OnControlModeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      //---- the control's mode is the mode of its view model
      if ((dependencyObject as ContentControl)?.DataContext is ContentControlViewModel viewModel)
        viewModel.ControlMode = (ContentControlMode)dependencyPropertyChangedEventArgs.NewValue;
    }



    public ContentControlMode ControlMode
    {
      get
      {
        return (ContentControlMode)GetValue(ControlModeProperty);
      }
      set
      {
        SetValue(ControlModeProperty, value);
      }
    }


    public ContentControl()
    {
      InitializeComponent();
      
    }

    private void RadTabControl_PreviewSelectionChanged(object sender, Telerik.Windows.Controls.RadSelectionChangedEventArgs e)
    {
      RadTabControl tabControl = (sender as RadTabControl);
      // Only the first removed item counts. If nothing was removed, or the item is not a
      // ContentTabItem, no check is made and the switch goes ahead.
      ContentTabItem deselectedItem = (e.OriginalRemovedItems != null && e.OriginalRemovedItems.Count > 0)
        ? e.OriginalRemovedItems[0] as ContentTabItem
        : null;
      // A change that another handler has already marked handled is not asked about again.
      if (deselectedItem != null && e.Handled == false
        && deselectedItem.LinkedSccmObjectGridView.HasPendingChanges())
      {
        // Read before the question is shown, so the tab that is still selected can be restored.
        int selectedIndex = tabControl.SelectedIndex;

        Telerik.Windows.Controls.MessageBoxShowResult result = InformationBubbleManager.ShowError($"There are not saved rules on the editor-mask of tab: \"{deselectedItem.Header}\". Sure to change the tab?", "Not saved changes", Telerik.Windows.Controls.MessageBoxButtons.YesNo);
        if (result == MessageBoxShowResult.No)
        {
          // Answering No cancels the switch by marking the preview handled and writing back the
          // earlier index; any other answer lets the new tab be selected.
          e.Handled = true;
          tabControl.SelectedIndex = selectedIndex;
        }
      }
    }

    private void SccmObjectGridView_ElementExportingToDocument(object sender, GridViewElementExportingToDocumentEventArgs e)
    {
    }

    private void SccmObjectGridView_ElementExporting(object sender, GridViewElementExportingEventArgs e)
    {
    }

    private void contentGridView_Loaded(object sender, RoutedEventArgs e)
    {
      
    }

    private void SccmObjectGridView_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
    {
      //---- keep the grid where it is when a cell is clicked
      e.Handled = true;
    }

    private void SccmObjectGridView_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      //---- a key on the grid shows the information panel (the view model's grid key commands)
      (DataContext as ContentControlViewModel)?.GridKeyDownCommand.Execute(e);
    }

    /// <summary>
    /// With no ContentControlViewModel as DataContext, the key release is dropped, just as the key
    /// press is above.
    /// </summary>
    private void SccmObjectGridView_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
    {
      (DataContext as ContentControlViewModel)?.GridKeyUpCommand.Execute(e);
    }
  }
}
