using System.Xml.Serialization;
using weldeDor.sccmTeleporter.DataContainer;
using weldeDor.sccmTeleporter.Model;

namespace weldeDor.sccmTeleporerr.DataContainer
{
    [System.Serializable()]
    public class ExportContentData : BasicContentData
    {
        public string File { get; set; }

        /// <summary>
        /// Number of additional directory levels for drivers
        /// </summary>
        public int AdditionalDriverDirDepth { get; set; }

        /// <summary>
        /// NonSerialized keeps the model out of binary serialization, and XmlIgnore on the property
        /// keeps it out of XML. It exists only while the program runs.
        /// </summary>
        [System.NonSerialized()]
        private SccmModel m_sccmModel;

        /// <summary>
        /// The model (connected to the source site) the export runs on; not part of the settings.
        /// </summary>
        [XmlIgnore]
        public SccmModel SccmModel
        {
            get { return m_sccmModel; }
            set { m_sccmModel = value; }
        }

        /// <summary>
        /// This runs after the BasicContentData constructor, so an export copies the whole path
        /// below the source unless this is changed.
        /// </summary>
        public ExportContentData()
        {
            // 0 means no directory levels are added to the driver paths.
            AdditionalDriverDirDepth = 0;
            IsApplicationCopyOnlyContentDir = false;
            IsPackageCopyContentOnlyContentDir = false;
            IsDriverCopyContentOnlyContentDir = false;
            IsOsImageCopyContentOnlyContentDir = false;
        }
    }
}
