using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;
using SCCM.Automation.Filter;
using weldeDor.sccmTeleporter.DataContainer;
using CopyBehavior = weldeDor.sccmTeleporter.Model.CopyBehavior;
using SccmCollection = weldeDor.sccmTeleporter.Model.SccmCollection;
using SummaryData = weldeDor.sccmTeleporter.View.Dialogs.ImportContentDialogViewModel.SummaryData;

namespace weldeDor.sccmTeleporerr.DataContainer
{
    /// <summary>
    /// Import settings that are saved to and loaded from XML. The XmlIgnore members are choices of
    /// the running dialog and are never written.
    /// </summary>
    [System.Serializable()]
    public class ImportContentData : BasicContentData
    {
        public SccmFolder ApplicationSccmFolder { get; set; }
        public string ApplicationSccmFolderPattern { get; set; }

        public SccmFolder PackageSccmFolder { get; set; }
        public string PackageSccmFolderPattern { get; set; }

        public SccmFolder DriverSccmFolder { get; set; }
        public string DriverSccmFolderPattern { get; set; }

        public SccmFolder DriverPackageSccmFolder { get; set; }
        public string DriverPackageSccmFolderPattern { get; set; }

        public SccmFolder OSImageSccmFolder { get; set; }
        public string OSImageSccmFolderPattern { get; set; }

        public SccmFolder TasksequenceSccmFolder { get; set; }
        public string TasksequenceSccmFolderPattern { get; set; }

        public SccmFolder DeviceCollectionSccmFolder { get; set; }
        public string DeviceCollectionSccmFolderPattern { get; set; }

        public SccmFolder UserCollectionSccmFolder { get; set; }
        public string UserCollectionSccmFolderPattern { get; set; }

        public SccmFolder ApplicationUserCollectionSccmFolder { get; set; }
        /// <summary>
        /// While the field is null, the pattern follows the object pattern. E.g. with
        /// ApplicationSccmFolderPattern "{Source}" the getter returns "{Source}". Writing null
        /// restores the fallback. XmlSerializer writes the getter's value, so after Clone or Load
        /// the field holds that value explicitly and no longer follows the object pattern.
        /// </summary>
        private string m_applicationUserCollectionSccmFolderPattern;
        /// <summary>
        /// folder pattern of the collections the deployments need (default: the pattern of the deployed objects)
        /// </summary>
        public string ApplicationUserCollectionSccmFolderPattern { get { return m_applicationUserCollectionSccmFolderPattern ?? this.ApplicationSccmFolderPattern; } set { m_applicationUserCollectionSccmFolderPattern = value; } }

        public SccmFolder PackageUserCollectionSccmFolder { get; set; }
        private string m_packageUserCollectionSccmFolderPattern;
        /// <summary>
        /// folder pattern of the collections the deployments need (default: the pattern of the deployed objects)
        /// </summary>
        public string PackageUserCollectionSccmFolderPattern { get { return m_packageUserCollectionSccmFolderPattern ?? this.PackageSccmFolderPattern; } set { m_packageUserCollectionSccmFolderPattern = value; } }

        public SccmFolder TasksequenceUserCollectionSccmFolder { get; set; }
        private string m_tasksequenceUserCollectionSccmFolderPattern;
        /// <summary>
        /// folder pattern of the collections the deployments need (default: the pattern of the deployed objects)
        /// </summary>
        public string TasksequenceUserCollectionSccmFolderPattern { get { return m_tasksequenceUserCollectionSccmFolderPattern ?? this.TasksequenceSccmFolderPattern; } set { m_tasksequenceUserCollectionSccmFolderPattern = value; } }

        public SccmFolder ApplicationDeviceCollectionSccmFolder { get; set; }
        private string m_applicationDeviceCollectionSccmFolderPattern;
        /// <summary>
        /// folder pattern of the collections the deployments need (default: the pattern of the deployed objects)
        /// </summary>
        public string ApplicationDeviceCollectionSccmFolderPattern { get { return m_applicationDeviceCollectionSccmFolderPattern ?? this.ApplicationSccmFolderPattern; } set { m_applicationDeviceCollectionSccmFolderPattern = value; } }

        public SccmFolder PackageDeviceCollectionSccmFolder { get; set; }
        private string m_packageDeviceCollectionSccmFolderPattern;
        /// <summary>
        /// folder pattern of the collections the deployments need (default: the pattern of the deployed objects)
        /// </summary>
        public string PackageDeviceCollectionSccmFolderPattern { get { return m_packageDeviceCollectionSccmFolderPattern ?? this.PackageSccmFolderPattern; } set { m_packageDeviceCollectionSccmFolderPattern = value; } }

        public SccmFolder TasksequenceDeviceCollectionSccmFolder { get; set; }
        private string m_tasksequenceDeviceCollectionSccmFolderPattern;
        /// <summary>
        /// folder pattern of the collections the deployments need (default: the pattern of the deployed objects)
        /// </summary>
        public string TasksequenceDeviceCollectionSccmFolderPattern { get { return m_tasksequenceDeviceCollectionSccmFolderPattern ?? this.TasksequenceSccmFolderPattern; } set { m_tasksequenceDeviceCollectionSccmFolderPattern = value; } }


        public bool IsImportApplicationDeployments { get; set; }
        public bool IsImportPackageDeployments { get; set; }
        public bool IsImportTasksequenceDeployments { get; set; }



        public bool IsSearchNameRegex { get; set; }
        public string ApplicationNameSearch { get; set; }
        public string ApplicationNameReplace { get; set; }
        public string ApplicationDirectorySearch { get; set; }
        public string ApplicationDirectoryReplace { get; set; }

        public string PackageNameSearch { get; set; }
        public string PackageNameReplace { get; set; }
        public string PackageDirectorySearch { get; set; }
        public string PackageDirectoryReplace { get; set; }

        public string DriverNameSearch { get; set; }
        public string DriverNameReplace { get; set; }
        public string DriverDirectorySearch { get; set; }
        public string DriverDirectoryReplace { get; set; }

        public string DriverPackageNameSearch { get; set; }
        public string DriverPackageNameReplace { get; set; }

        public string OSImageNameSearch { get; set; }
        public string OSImageNameReplace { get; set; }
        public string OSImageDirectorySearch { get; set; }
        public string OSImageDirectoryReplace { get; set; }

        public string TasksequenceNameSearch { get; set; }
        public string TasksequenceNameReplace { get; set; }


        public bool IsNamingExtendedMode { get; set; }
        public string NameSimpleSearch { get; set; }
        public string NameSimpleReplace { get; set; }
        public string DirectorySimpleSearch { get; set; }
        public string DirectorySimpleReplace { get; set; }

        public SccmDistributionPointGroup DistributionPointGroup { get; set; }

        /// <summary>
        /// Options for drivers
        /// </summary>
        public bool IsDuplicateDriverAllowed { get; set; }

        /// <summary>
        /// The constructor sets Rollback, which is one of the entries in ErrorBehaviorList.
        /// </summary>
        public ErrorBehavior OnImportError { get; set; }

        public bool IsClearOwner { get; set; }
        public string NewOwner { get; set; }


        public string ApplicationUserLimitToCollectionId { get; set; }
        public string ApplicationDeviceLimitToCollectionId { get; set; }

        public bool IsImportApplicationCollectionIncludeRules { get; set; }
        public bool IsImportApplicationCollectionExcludeRules { get; set; }
        public bool IsImportApplicationCollectionQueryRules { get; set; }
        public bool IsImportApplicationLimitingToCollection { get; set; }

        public string PackageUserLimitToCollectionId { get; set; }
        public string PackageDeviceLimitToCollectionId { get; set; }

        public bool IsImportPackagetLimitingToCollection { get; set; }
        public bool IsImportPackageCollectionIncludeRules { get; set; }
        public bool IsImportPackageCollectionExcludeRules { get; set; }
        public bool IsImportPackageCollectionQueryRules { get; set; }

        public string TasksequenceUserLimitToCollectionId { get; set; }
        public string TasksequenceDeviceLimitToCollectionId { get; set; }

        public bool IsImportTasksequenceLimitingToCollection { get; set; }

        public string DeviceCollectionLimitToCollectionId { get; set; }
        public bool IsImportDeviceCollectionLimitingToCollection { get; set; }
        public bool IsImportDeviceCollectionIncludeRules { get; set; }
        public bool IsImportDeviceCollectionExcludeRules { get; set; }
        public bool IsImportDeviceCollectionDirectRules { get; set; }
        public bool IsImportDeviceCollectionQueryRules { get; set; }

        public string UserCollectionLimitToCollectionId { get; set; }
        public bool IsImportUserCollectionLimitingToCollection { get; set; }
        public bool IsImportUserCollectionIncludeRules { get; set; }
        public bool IsImportUserCollectionExcludeRules { get; set; }
        public bool IsImportUserCollectionDirectRules { get; set; }
        public bool IsImportUserCollectionQueryRules { get; set; }

        public bool IsImportApplicationSupersedence { get; set; }

        public bool IsImportScriptWithHeigherVersion { get; set; }
        public bool IsImportScriptAutoApprove { get; set; }

        /// <summary>
        /// read-only state of the folder settings (set by mandatory settings)
        /// </summary>
        public bool IsApplicationSccmFolderReadOnly { get; set; }
        public bool IsApplicationSccmFolderPatternReadOnly { get; set; }
        public bool IsPackageSccmFolderReadOnly { get; set; }
        public bool IsPackageSccmFolderPatternReadOnly { get; set; }
        public bool IsDriverSccmFolderReadOnly { get; set; }
        public bool IsDriverSccmFolderPatternReadOnly { get; set; }
        public bool IsDriverPackageSccmFolderReadOnly { get; set; }
        public bool IsDriverPackageSccmFolderPatternReadOnly { get; set; }
        public bool IsOSImageSccmFolderReadOnly { get; set; }
        public bool IsOSImageSccmFolderPatternReadOnly { get; set; }
        public bool IsTasksequenceSccmFolderReadOnly { get; set; }
        public bool IsTasksequenceSccmFolderPatternReadOnly { get; set; }
        public bool IsDeviceCollectionSccmFolderReadOnly { get; set; }
        public bool IsDeviceCollectionSccmFolderPatternReadOnly { get; set; }
        public bool IsUserCollectionSccmFolderReadOnly { get; set; }
        public bool IsUserCollectionSccmFolderPatternReadOnly { get; set; }
        public bool IsCollectionSccmFolderReadOnly { get; set; }
        public bool IsCollectionSccmFolderPatternReadOnly { get; set; }

        /// <summary>
        /// import the direct rules (members) of the collections the deployments of applications / packages need
        /// </summary>
        public bool IsImportApplicationCollectionMembers { get; set; }
        public bool IsImportPackageCollectionMembers { get; set; }

        /// <summary>
        /// content comes straight from the source site (no content file): its content must be copied
        /// </summary>
        public bool IsDirectTeleportApplications { get; set; }
        public bool IsDirectTeleportPackages { get; set; }
        public bool IsDirectTeleportDriver { get; set; }
        public bool IsDirectTeleportOsImage { get; set; }

        /// <summary>
        /// deploy to the picked collections (<see cref="SelectedCollectionIds"/> for devices, <see cref="SelectedUserCollectionId"/> for users)
        /// instead of the collections of the source deployments
        /// </summary>
        public bool IsImportForOneCollection { get; set; }
        /// <summary>
        /// The picked collections are not saved. After Clone or Load they are null until they are
        /// picked again.
        /// </summary>
        [XmlIgnore]
        public List<SccmCollection> SelectedCollectionIds { get; set; }
        [XmlIgnore]
        public SccmCollection SelectedUserCollectionId { get; set; }

        /// <summary>
        /// the summary shows the objects with their dependencies (else one flat list)
        /// </summary>
        public bool IsSelectedHierarchy { get; set; }

        /// <summary>
        /// the summary the import dialog shows: the objects with the objects they need, and all objects (not saved)
        /// </summary>
        [XmlIgnore]
        [field: System.NonSerialized()]
        public List<SummaryData> Hierarchy { get; set; }
        [XmlIgnore]
        [field: System.NonSerialized()]
        public List<SummaryData> Objects { get; set; }

        /// <summary>
        /// choices of the target site and of the dialog (not saved)
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<SccmCollection> DeviceCollections { get; set; } = new ObservableCollection<SccmCollection>();
        [XmlIgnore]
        public ObservableCollection<SccmCollection> UserCollections { get; set; } = new ObservableCollection<SccmCollection>();
        [XmlIgnore]
        public ObservableCollection<SccmDistributionPointGroup> DistributionPointGroupList { get; set; } = new ObservableCollection<SccmDistributionPointGroup>();
        [XmlIgnore]
        public List<ErrorBehavior> ErrorBehaviorList { get; set; } = new List<ErrorBehavior> { ErrorBehavior.Continue, ErrorBehavior.Rollback };
        /// <summary>
        /// The strings are the labels shown for the two copy choices.
        /// </summary>
        [XmlIgnore]
        public List<CopyBehavior> CopyBehaviorList { get; set; } = new List<CopyBehavior> { new CopyBehavior(true, "Copy content"), new CopyBehavior(false, "Do not copy content") };

        public ImportContentData()
        {
            OnImportError = ErrorBehavior.Rollback; // Set default value

            IsClearOwner = true; // Set default value


            // The limiting defaults also fill any value missing from a loaded file, because
            // XmlSerializer runs this constructor before reading.
            IsImportApplicationLimitingToCollection = true;
            ApplicationDeviceLimitToCollectionId = "SMS00001"; // Set default value to All Systems collection
            ApplicationUserLimitToCollectionId = "SMS00002"; // Set default value to All Users Collection

            IsImportPackagetLimitingToCollection = true;
            PackageDeviceLimitToCollectionId = "SMS00001"; // Set default value to All Systems collection
            PackageUserLimitToCollectionId = "SMS00002"; // Set default value to All Users Collection

            IsImportTasksequenceLimitingToCollection = true;
            TasksequenceDeviceLimitToCollectionId = "SMS00001"; // Set default value to All Systems collection
            TasksequenceUserLimitToCollectionId = "SMS00002"; // Set default value to All Users Collection

            IsImportDeviceCollectionLimitingToCollection = true;
            DeviceCollectionLimitToCollectionId = "SMS00001"; // Set default value to All Systems collection

            IsImportUserCollectionLimitingToCollection = true;
            UserCollectionLimitToCollectionId = "SMS00002"; // Set default value to All Users Collection

            IsImportDeviceCollectionIncludeRules = true;
            IsImportDeviceCollectionExcludeRules = true;
            IsImportDeviceCollectionQueryRules = true;
            IsImportDeviceCollectionDirectRules = true;

            IsImportUserCollectionIncludeRules = true;
            IsImportUserCollectionExcludeRules = true;
            IsImportUserCollectionQueryRules = true;
            IsImportUserCollectionDirectRules = true;

            // "{Source}" is also what the deployment collection patterns fall back to while they
            // are unset.
            ApplicationSccmFolderPattern = "{Source}"; // Set default value
            PackageSccmFolderPattern = "{Source}"; // Set default value
            DriverSccmFolderPattern = "{Source}"; // Set default value
            DriverPackageSccmFolderPattern = "{Source}"; // Set default value
            OSImageSccmFolderPattern = "{Source}"; // Set default value
            TasksequenceSccmFolderPattern = "{Source}"; // Set default value
            UserCollectionSccmFolderPattern = "{Source}"; // Set default value
            DeviceCollectionSccmFolderPattern = "{Source}"; // Set default value
        }

        /// <summary>
        /// a copy of the settings (what <see cref="SaveTeleporterSettings"/> writes)
        /// </summary>
        public ImportContentData Clone()
        {
            // The copy goes through XML, so only the saved members are carried over, and saved
            // objects such as folders become new instances. Every saved member type must be
            // XML-serializable, or the serializer throws.
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(typeof(ImportContentData)).Serialize(stream, this);
                // The stream is rewound because Deserialize reads from the current position, which
                // is the end after Serialize.
                stream.Position = 0;
                return (ImportContentData)new XmlSerializer(typeof(ImportContentData)).Deserialize(stream);
            }
        }

        /// <summary>
        /// reads import settings from an XML file
        /// </summary>
        public ImportContentData LoadTeleporterSettings(string file)
        {
            // The object this is called on is left unchanged. The settings come back as a new
            // object built through the constructor defaults.
            using (var stream = File.OpenRead(file))
            {
                return (ImportContentData)new XmlSerializer(typeof(ImportContentData)).Deserialize(stream);
            }
        }

        /// <summary>
        /// writes the import settings to an XML file
        /// </summary>
        public void SaveTeleporterSettings(string file)
        {
            // File.Create overwrites existing settings of that name.
            using (var stream = File.Create(file))
            {
                new XmlSerializer(typeof(ImportContentData)).Serialize(stream, this);
            }
        }
    }
}
