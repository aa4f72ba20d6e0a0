using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SCCM.Automation;
using SCCM.Automation.Filter;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter.Model;
using weldeDor.sccmTeleporter.View.Controls;

namespace weldeDor.sccmTeleporter.Core
{
    /// <summary>
    /// Reads and writes the program's files: content files (.smc, through <see cref="SccmModel"/>) and name filters (.sf).
    /// </summary>
    public class Serializer
    {
        /// <summary>
        /// Loads a content file into a new <see cref="ContentItem"/> (null if the file holds no content); for an export
        /// the lines are marked for export.
        /// </summary>
        public ContentItem LoadContent(string fileName, ContentControlMode mode)
        {
            // A null from the model means the file held no content. ToList builds one list, so the
            // marking below and the item type both work on the same objects.
            var content = new SccmModel().LoadSccmContentFromFile(fileName)?.ToList();
            if (content == null)
                return null;

            // Only an export marks the lines. An import keeps the export state the file was loaded
            // with.
            if (mode == ContentControlMode.Export)
                content.ForEach(c => c.ExportState = ExportState.Marked);

            // The item is named after the file without folder or extension, e.g. "C:\x\apps.smc"
            // gives "apps".
            var contentItem = new ContentItem(Path.GetFileNameWithoutExtension(fileName));
            contentItem.ReplaceImportContent(content, fileName, ContentItem.GetContentItemType(content));
            return contentItem;
        }

        /// <summary>
        /// Saves the content of the item to a content file (no content folders copied) through the given model (the one connected to the
        /// content's site, else a new one); returns false if it failed (the error: <see cref="SccmModel.LastError"/>).
        /// </summary>
        public bool SaveContent(ContentItem contentItem, string fileName, SccmModel sccmModel = null)
        {
            sccmModel = sccmModel ?? new SccmModel();
            // The export data carries only the file and the model, so every content setting keeps
            // the ExportContentData defaults and content is not copied.
            sccmModel.ExportSccmContentToFile(contentItem.ItemList.ToList(), new ExportContentData { File = fileName, SccmModel = sccmModel });
            // Success is judged only by LastError being null after the export.
            return sccmModel.LastError == null;
        }

        /// <summary>
        /// Saves name filters to a filter file (XML).
        /// </summary>
        public void SaveFilter(List<Filter> filterList, string fileName)
        {
            // File.Create overwrites an existing file of that name.
            using (var stream = File.Create(fileName))
            {
                // The file holds the XML form of List<Filter>, and reading it needs an
                // XmlSerializer for that same type.
                new XmlSerializer(typeof(List<Filter>)).Serialize(stream, filterList);
            }
        }
    }
}
