using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter.Core;

namespace weldeDor.sccmTeleporter.Model
{
    /// <summary>
    /// The content a content dialog works on and its export (through the model of the export settings).
    /// </summary>
    public class TeleporterModel
    {
        /// <summary>
        /// Gets or sets the content; its lines marked for export are exported.
        /// </summary>
        public ContentItem Content { get; set; }

        /// <summary>
        /// Writes the marked content to the file of the settings and copies its content folders as they say
        /// (errors: <see cref="SccmModel.LastError"/> of the settings' model).
        /// </summary>
        public void ExportContent(ExportContentData exportContentData)
        {
            exportContentData.SccmModel.ExportSccmContentToFile(CollectionViewUtilities.GetMarkedContent(Content, Content?.ExportMessage), exportContentData);
        }
    }
}
