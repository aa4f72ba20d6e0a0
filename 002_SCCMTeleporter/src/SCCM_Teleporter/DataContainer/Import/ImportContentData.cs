using SCCM.Automation.Filter;
using weldeDor.sccmTeleporter.DataContainer;

namespace weldeDor.sccmTeleporerr.DataContainer
{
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
        public string ApplicationUserCollectionSccmFolderPattern { get { return this.ApplicationSccmFolderPattern; } }

        public SccmFolder PackageUserCollectionSccmFolder { get; set; }
        public string PackageUserCollectionSccmFolderPattern { get { return this.PackageSccmFolderPattern; } }

        public SccmFolder TasksequenceUserCollectionSccmFolder { get; set; }
        public string TasksequenceUserCollectionSccmFolderPattern { get { return this.TasksequenceSccmFolderPattern; } }

        public SccmFolder ApplicationDeviceCollectionSccmFolder { get; set; }
        public string ApplicationDeviceCollectionSccmFolderPattern { get { return this.ApplicationSccmFolderPattern; } }

        public SccmFolder PackageDeviceCollectionSccmFolder { get; set; }
        public string PackageDeviceCollectionSccmFolderPattern { get { return this.PackageSccmFolderPattern; } }

        public SccmFolder TasksequenceDeviceCollectionSccmFolder { get; set; }
        public string TasksequenceDeviceCollectionSccmFolderPattern { get { return this.TasksequenceSccmFolderPattern; } }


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

        public ImportContentData()
        {
            OnImportError = ErrorBehavior.Rollback; // Set default value

            IsClearOwner = true; // Set default value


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

            ApplicationSccmFolderPattern = "{Source}"; // Set default value
            PackageSccmFolderPattern = "{Source}"; // Set default value
            DriverSccmFolderPattern = "{Source}"; // Set default value
            DriverPackageSccmFolderPattern = "{Source}"; // Set default value
            OSImageSccmFolderPattern = "{Source}"; // Set default value
            TasksequenceSccmFolderPattern = "{Source}"; // Set default value
            UserCollectionSccmFolderPattern = "{Source}"; // Set default value
            DeviceCollectionSccmFolderPattern = "{Source}"; // Set default value
        }
    }
}
