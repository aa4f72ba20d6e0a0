/*
 * Exposes the copy, overwrite and path options for applications, packages, drivers and OS images
 * as flat properties that read and write straight through to the ContentSettings object in
 * Settings. The flat properties keep no state of their own and all are marked XmlIgnore, so XML
 * serialization writes and reads only Settings, and the flat values come back with it. A derived
 * constructor runs after this one, so ExportContentData's false values replace the true ones set
 * here.
 */
using System.Xml.Serialization;
using weldeDor.sccmTeleporerr.DataContainer;

namespace weldeDor.sccmTeleporter.DataContainer
{
    [System.Serializable()]
    public class BasicContentData : IContentData
    {
        /// <summary>
        /// The settings the members below read and write (with their read-only state).
        /// </summary>
        public ContentSettings Settings { get; set; } = new ContentSettings();

        /// <summary>
        /// Turns on copying only the content directory for all four object types; the property
        /// initializer has already created Settings before this body runs, so each setter writes
        /// into that object.
        /// </summary>
        public BasicContentData()
        {
            IsApplicationCopyOnlyContentDir = true;
            IsPackageCopyContentOnlyContentDir = true;
            IsDriverCopyContentOnlyContentDir = true;
            IsOsImageCopyContentOnlyContentDir = true;
        }

        /// <summary>
        /// Each getter and setter pair goes to the same Settings member, so a value set here reads
        /// back unchanged through Settings.ApplicationCopyContentSettings.IsCopyContent; if
        /// Settings is set to null, any of these accessors throws NullReferenceException.
        /// </summary>
        [XmlIgnore]
        public bool IsApplicationCopyContent { get { return Settings.ApplicationCopyContentSettings.IsCopyContent; } set { Settings.ApplicationCopyContentSettings.IsCopyContent = value; } }

        [XmlIgnore]
        public bool IsApplicationCopyOnlyContentDir { get { return Settings.ApplicationCopyContentSettings.IsOnlyContentDirCopy; } set { Settings.ApplicationCopyContentSettings.IsOnlyContentDirCopy = value; } }

        /// <summary>
        /// Overwrite flags live in settings objects separate from the copy flags of the same type,
        /// e.g. ApplicationOverwriteExistingSettings rather than ApplicationCopyContentSettings.
        /// </summary>
        [XmlIgnore]
        public bool IsApplicationOverwriteExistingContent { get { return Settings.ApplicationOverwriteExistingSettings.IsOverwriteContent; } set { Settings.ApplicationOverwriteExistingSettings.IsOverwriteContent = value; } }


        [XmlIgnore]
        public bool IsPackageCopyContent { get { return Settings.DeploymentPackageCopyContentSettings.IsCopyContent; } set { Settings.DeploymentPackageCopyContentSettings.IsCopyContent = value; } }

        [XmlIgnore]
        public bool IsPackageCopyContentOnlyContentDir { get { return Settings.DeploymentPackageCopyContentSettings.IsOnlyContentDirCopy; } set { Settings.DeploymentPackageCopyContentSettings.IsOnlyContentDirCopy = value; } }

        [XmlIgnore]
        public bool IsPackageOverwriteExistingContent { get { return Settings.DeploymentPackageOverwriteExistingSettings.IsOverwriteContent; } set { Settings.DeploymentPackageOverwriteExistingSettings.IsOverwriteContent = value; } }


        [XmlIgnore]
        public bool IsDriverCopyContent { get { return Settings.DriverCopyContentSettings.IsCopyContent; } set { Settings.DriverCopyContentSettings.IsCopyContent = value; } }

        [XmlIgnore]
        public bool IsDriverCopyContentOnlyContentDir { get { return Settings.DriverCopyContentSettings.IsOnlyContentDirCopy; } set { Settings.DriverCopyContentSettings.IsOnlyContentDirCopy = value; } }

        [XmlIgnore]
        public bool IsDriverOverwriteExistingContent { get { return Settings.DriverOverwriteExistingSettings.IsOverwriteContent; } set { Settings.DriverOverwriteExistingSettings.IsOverwriteContent = value; } }


        [XmlIgnore]
        public bool IsOsImageCopyContent { get { return Settings.OsImageCopyContentSettings.IsCopyContent; } set { Settings.OsImageCopyContentSettings.IsCopyContent = value; } }

        [XmlIgnore]
        public bool IsOsImageCopyContentOnlyContentDir { get { return Settings.OsImageCopyContentSettings.IsOnlyContentDirCopy; } set { Settings.OsImageCopyContentSettings.IsOnlyContentDirCopy = value; } }

        [XmlIgnore]
        public bool IsOsImageOverwriteExistingContent { get { return Settings.OsImageOverwriteExistingSettings.IsOverwriteContent; } set { Settings.OsImageOverwriteExistingSettings.IsOverwriteContent = value; } }


        /// <summary>
        /// Source properties go through FirstPath of a SourcePaths object, while target properties
        /// use Path of a single TargetPath object.
        /// </summary>
        [XmlIgnore]
        public string ApplicationSource { get { return Settings.ApplicationSourcePaths.FirstPath; } set { Settings.ApplicationSourcePaths.FirstPath = value; } }

        [XmlIgnore]
        public string ApplicationTarget { get { return Settings.ApplicationTargetPath.Path; } set { Settings.ApplicationTargetPath.Path = value; } }


        [XmlIgnore]
        public string PackageSource { get { return Settings.DeploymentPackageSourcePaths.FirstPath; } set { Settings.DeploymentPackageSourcePaths.FirstPath = value; } }

        [XmlIgnore]
        public string PackageTarget { get { return Settings.DeploymentPackageTargetPath.Path; } set { Settings.DeploymentPackageTargetPath.Path = value; } }


        [XmlIgnore]
        public string DriverSource { get { return Settings.DriverSourcePaths.FirstPath; } set { Settings.DriverSourcePaths.FirstPath = value; } }

        [XmlIgnore]
        public string DriverTarget { get { return Settings.DriverTargetPath.Path; } set { Settings.DriverTargetPath.Path = value; } }

        /// <summary>
        /// Drivers have a second target next to DriverTarget, mapped to its own
        /// DriverPackageTargetPath object in Settings.
        /// </summary>
        [XmlIgnore]
        public string DriverPackageTarget { get { return Settings.DriverPackageTargetPath.Path; } set { Settings.DriverPackageTargetPath.Path = value; } }


        [XmlIgnore]
        public string OSImageSource { get { return Settings.OsImageSourcePaths.FirstPath; } set { Settings.OsImageSourcePaths.FirstPath = value; } }

        [XmlIgnore]
        public string OSImageTarget { get { return Settings.OsImageTargetPath.Path; } set { Settings.OsImageTargetPath.Path = value; } }
    }
}
