/*
 * Declares the content flags and the source and target paths that BasicContentData implements over
 * its settings, and the ErrorBehavior choice used by the import settings.
 */
namespace weldeDor.sccmTeleporerr.DataContainer
{
    public interface IContentData
    {
        bool IsApplicationCopyContent { get; set; }

        bool IsApplicationCopyOnlyContentDir { get; set; }

        bool IsApplicationOverwriteExistingContent { get; set; }


        bool IsPackageCopyContent { get; set; }

        bool IsPackageCopyContentOnlyContentDir { get; set; }

        bool IsPackageOverwriteExistingContent { get; set; }


        bool IsDriverCopyContent { get; set; }

        bool IsDriverCopyContentOnlyContentDir { get; set; }

        bool IsDriverOverwriteExistingContent { get; set; }


        bool IsOsImageCopyContent { get; set; }

        bool IsOsImageCopyContentOnlyContentDir { get; set; }

        bool IsOsImageOverwriteExistingContent { get; set; }


        string ApplicationSource { get; set; }

        string ApplicationTarget { get; set; }


        string PackageSource { get; set; }

        string PackageTarget { get; set; }


        string DriverSource { get; set; }

        string DriverTarget { get; set; }

        /// <summary>
        /// Only drivers declare a package target in addition to their plain target.
        /// </summary>
        string DriverPackageTarget { get; set; }


        string OSImageSource { get; set; }

        string OSImageTarget { get; set; }
    }

    /// <summary>
    /// ImportContentData sets OnImportError to Rollback by default and offers both values, Continue
    /// first, in its ErrorBehaviorList.
    /// </summary>
    [System.Serializable()]
    public enum ErrorBehavior
    {
        Continue = 0,
        Rollback = 1
    }
}
