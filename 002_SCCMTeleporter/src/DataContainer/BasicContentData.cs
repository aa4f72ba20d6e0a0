using weldeDor.sccmTeleporerr.DataContainer;

namespace weldeDor.sccmTeleporter.DataContainer
{
    [System.Serializable()]
    public class BasicContentData : IContentData
    {
        public bool IsApplicationCopyContent { get; set; }

        public bool IsApplicationCopyOnlyContentDir { get; set; } = true;

        public bool IsApplicationOverwriteExistingContent { get; set; }


        public bool IsPackageCopyContent { get; set; }

        public bool IsPackageCopyContentOnlyContentDir { get; set; } = true;

        public bool IsPackageOverwriteExistingContent { get; set; }


        public bool IsDriverCopyContent { get; set; }

        public bool IsDriverCopyContentOnlyContentDir { get; set; } = true;

        public bool IsDriverOverwriteExistingContent { get; set; }


        public bool IsOsImageCopyContent { get; set; }

        public bool IsOsImageCopyContentOnlyContentDir { get; set; } = true;

        public bool IsOsImageOverwriteExistingContent { get; set; }


        public string ApplicationSource { get; set; }

        public string ApplicationTarget { get; set; }


        public string PackageSource { get; set; }

        public string PackageTarget { get; set; }


        public string DriverSource { get; set; }

        public string DriverTarget { get; set; }

        public string DriverPackageTarget { get; set; }


        public string OSImageSource { get; set; }

        public string OSImageTarget { get; set; }
    }
}
