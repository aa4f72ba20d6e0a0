using System.ComponentModel;
using Telerik.Windows.Controls;

namespace weldeDor.sccmTeleporter.View.Extended.GridView
{
  /// <summary>
  /// Grid of SCCM objects (content lines).
  /// </summary>
  public class SccmObjectGridView : RadGridView
  {
    /// <summary>
    /// True while a row is being edited or added and not yet committed.
    /// </summary>
    public bool HasPendingChanges()
    {
      // Edits and new rows both count until they are committed or cancelled.
      IEditableCollectionView view = Items;
      return view.IsEditingItem || view.IsAddingNew;
    }
  }
}
