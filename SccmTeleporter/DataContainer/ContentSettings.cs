using System.Collections.Generic;

namespace weldeDor.sccmTeleporter.DataContainer
{
    /// <summary>
    /// The content settings of an export or import per object type (copy, overwrite, source and target paths), each with
    /// whether it is read-only (fixed by mandatory settings). <see cref="BasicContentData"/>'s members read and write them.
    /// </summary>
    [System.Serializable()]
    public class ContentSettings
    {
        /// <summary>
        /// Every setting starts as a new object, so the BasicContentData members can use it without
        /// a null check.
        /// </summary>
        public CopyContentSettings ApplicationCopyContentSettings { get; set; } = new CopyContentSettings();
        public OverwriteExistingSettings ApplicationOverwriteExistingSettings { get; set; } = new OverwriteExistingSettings();
        public PathListSetting ApplicationSourcePaths { get; set; } = new PathListSetting();
        public PathSetting ApplicationTargetPath { get; set; } = new PathSetting();

        public CopyContentSettings DeploymentPackageCopyContentSettings { get; set; } = new CopyContentSettings();
        public OverwriteExistingSettings DeploymentPackageOverwriteExistingSettings { get; set; } = new OverwriteExistingSettings();
        public PathListSetting DeploymentPackageSourcePaths { get; set; } = new PathListSetting();
        public PathSetting DeploymentPackageTargetPath { get; set; } = new PathSetting();

        public CopyContentSettings DriverCopyContentSettings { get; set; } = new CopyContentSettings();
        public OverwriteExistingSettings DriverOverwriteExistingSettings { get; set; } = new OverwriteExistingSettings();
        public PathListSetting DriverSourcePaths { get; set; } = new PathListSetting();
        public PathSetting DriverTargetPath { get; set; } = new PathSetting();
        public PathSetting DriverPackageTargetPath { get; set; } = new PathSetting();

        public CopyContentSettings OsImageCopyContentSettings { get; set; } = new CopyContentSettings();
        public OverwriteExistingSettings OsImageOverwriteExistingSettings { get; set; } = new OverwriteExistingSettings();
        public PathListSetting OsImageSourcePaths { get; set; } = new PathListSetting();
        public PathSetting OsImageTargetPath { get; set; } = new PathSetting();
    }

    /// <summary>
    /// Whether the content folders are copied (the whole path below the source, or only the content folder).
    /// </summary>
    [System.Serializable()]
    public class CopyContentSettings
    {
        public bool IsCopyContent { get; set; }
        public bool IsOnlyContentDirCopy { get; set; }
        /// <summary>
        /// IsReadOnly is only a flag. Nothing in these classes refuses a write when it is set.
        /// </summary>
        public bool IsReadOnly { get; set; }
    }

    /// <summary>
    /// Whether content that exists at the target is overwritten.
    /// </summary>
    [System.Serializable()]
    public class OverwriteExistingSettings
    {
        public bool IsOverwriteContent { get; set; }
        public bool IsReadOnly { get; set; }
    }

    /// <summary>
    /// A folder path.
    /// </summary>
    [System.Serializable()]
    public class PathSetting
    {
        public string Path { get; set; }
        public bool IsReadOnly { get; set; }
    }

    /// <summary>
    /// Folder paths; the first is the one used.
    /// </summary>
    [System.Serializable()]
    public class PathListSetting
    {
        /// <summary>
        /// The list starts empty, so FirstPath reads null until a path is added.
        /// </summary>
        public List<PathSetting> Paths { get; set; } = new List<PathSetting>();
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// The first path (setting it replaces the first path or adds it).
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string FirstPath
        {
            // An empty list gives null rather than an exception.
            get { return Paths.Count > 0 ? Paths[0].Path : null; }
            set
            {
                // Only the first entry is changed and the others stay as they are. With an empty
                // list, setting "\\srv\src" leaves Paths.Count at 1, and setting null still adds
                // an entry that holds null.
                if (Paths.Count > 0)
                    Paths[0].Path = value;
                else
                    Paths.Add(new PathSetting { Path = value });
            }
        }
    }
}
