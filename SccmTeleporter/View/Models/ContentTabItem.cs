using Telerik.Windows.Controls;
using weldeDor.sccmTeleporter.View.Extended.GridView;

namespace weldeDor.sccmTeleporter.View.Models
{
  /// <summary>
  /// Tab of a content pane with the grid that shows (and edits the rules of) its content.
  /// </summary>
  public class ContentTabItem : RadTabItem
  {
    /// <summary>
    /// The grid of the tab.
    /// </summary>
    public SccmObjectGridView LinkedSccmObjectGridView { get; set; }
  }
}
