using weldeDor.sccmTeleporter.DataContainer;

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

        public ExportContentData()
        {
            AdditionalDriverDirDepth = 0;
            IsApplicationCopyOnlyContentDir = false;
            IsPackageCopyContentOnlyContentDir = false;
            IsDriverCopyContentOnlyContentDir = false;
            IsOsImageCopyContentOnlyContentDir = false;
        }
    }
}
