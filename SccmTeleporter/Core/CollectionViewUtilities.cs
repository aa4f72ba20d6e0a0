using System.Collections.Generic;
using System.Linq;
using SCCM.Automation;
using weldeDor.sccmTeleporter.Model;

namespace weldeDor.sccmTeleporter.Core
{
    /// <summary>
    /// Helpers for the content shown in the grids.
    /// </summary>
    public static class CollectionViewUtilities
    {
        /// <summary>
        /// The lines of the content marked for export; tells the message when there are none.
        /// </summary>
        public static List<SccmDataWrapper> GetMarkedContent(ContentItem contentItem, ContentMessage message)
        {
            // A null content item gives an empty list; a null ItemList on a content item would
            // still throw.
            var markedContent = contentItem?.ItemList.Where(c => c.ExportState == ExportState.Marked).ToList() ?? new List<SccmDataWrapper>();

            // The message is only ever set, never cleared when lines are found; a null message is
            // allowed.
            if (markedContent.Count == 0 && message != null)
                message.ErrorMessage = "No content is marked for export.";

            return markedContent;
        }
    }
}
