/*
 * Backs a WPF content dialog that lists SCCM objects to export or import and lets the user choose,
 * per content kind, whether content is copied, whether existing content is overwritten, and which
 * source and target paths apply. SetContent loads the items and derives the Contains flags the
 * view binds to. Init resets every setting, a loaded settings file refills them through
 * SettingsChooser and InitMandatorySettingsPropeties, and UpdateContentSettings pushes them into
 * the shared content data. ValidateImportSetting and ValidateExportSetting turn the current
 * settings into messages appended to a caller-owned list. Browse and folder commands open pickers
 * that unlock the matching path field and write the choice back through its property, while
 * navigation state follows SelectedViewItem's position in ViewItems.
 */
using SCCM.Automation;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter.DataContainer;
using weldeDor.sccmTeleporter.Model;
using weldeDor.sccmTeleporter.WindowManager;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
    public partial class BasicContentDialogViewModel : BasicViewModel
    {
        #region private members
        /// <summary>
        /// The model starts with its own DataCollector. The validation methods read this field
        /// directly, so replacing it through the SccmModel setter changes what they check, while a
        /// derived class overriding the virtual getter does not.
        /// </summary>
        protected SccmModel m_sccmModel = new SccmModel() { DataCollector = new DataCollector() };
        /// <summary>
        /// Target of UpdateContentSettings and the object the SettingsChooser provider callback
        /// returns. While it is null, UpdateContentSettings returns at once and the provider hands
        /// back null.
        /// </summary>
        protected IContentData m_contentData;
        protected IContentData m_mandatoryContentData;

        /// <summary>
        /// Copied into SettingsChooser.IsFileMandatory only when Init runs, so AreSettingsMandatory
        /// has to be set before Init for the chooser to see it.
        /// </summary>
        private bool m_areSettingsMandatory;

        /// <summary>
        /// Uses the file dialog filter format of a description, a bar, then a wildcard pattern.
        /// SettingsChooser reads it through a delegate on each use, so a change made through
        /// FileFilter applies to the next dialog.
        /// </summary>
        protected string m_settingsFileFilter = "Sccm Content Settings (*.sccmcs)|*.sccmcs";
        #region content filter settings
        /// <summary>
        /// These object-type flags back the Contains properties; SetContent recomputes all of them
        /// except the dependency and supersedence flags each time content is loaded.
        /// </summary>
        private bool m_containsApplications;
        private bool m_containsPackages;
        private bool m_containsApplicationsWithContent;
        private bool m_containsApplicationsWithDependencies;
        private bool m_containsApplicationsWithSupersedence;
        private bool m_containsPackagesWithContent;
        private bool m_containsDrivers;
        private bool m_containsDriverPackages;
        private bool m_containsOsImages;
        private bool m_containsTasksequence;
        private bool m_containsUserCollection;
        private bool m_containsDeviceCollection;
        private bool m_containsStatusQuery;
        private bool m_containsSystemQuery;
        private bool m_containsScripts;

        // Deployments
        private bool m_containsApplicationDeployments;
        /// <summary>
        /// Deployment flags change only through their public setters, which raise PropertyChanged
        /// when the value differs; SetContent does not derive them.
        /// </summary>
        private bool m_containsPackageDeployments;
        private bool m_containsTasksequenceDeployments;

        // User/Device Deployments
        private bool m_hasApplicationUserDeployments;
        /// <summary>
        /// The user/device deployment flags follow the same pattern: set from outside, notified on
        /// change, never recomputed here.
        /// </summary>
        private bool m_hasApplicationDeviceDeployments;
        private bool m_hasPackageUserDeployments;
        private bool m_hasPackageDeviceDeployments;
        private bool m_hasTasksequenceUserDeployments;
        private bool m_hasTasksequenceDeviceDeployments;
        #endregion

        /// <summary>
        /// List of all available object types
        /// </summary>
        private ObservableCollection<SCCMObjectContainerTypes> m_objectTypes = null;
        /// <summary>
        /// Ordered list the dialog steps through; the Import, Previous and Next visibility getters
        /// compare SelectedViewItem's index in it, and they dereference it, so it must be assigned
        /// before those getters are read.
        /// </summary>
        private ObservableCollection<ImportViewItem> m_viewItems = null;
        /// <summary>
        /// Protected, so a derived dialog can assign it directly, which bypasses the notifications
        /// and the settings sync that the SelectedViewItem setter performs.
        /// </summary>
        protected ImportViewItem m_selectedViewItem;
        #endregion

        #region dependency properties

        #region IsApplicationCopyContentOnlyContentDir
        /// <summary>
        /// Every copy and overwrite flag and its ReadOnly twin in this region starts true, raises
        /// PropertyChanged under its own name only when the value actually changes, is forced to
        /// false by ResetSettingsPropeties and is loaded from a settings file by
        /// InitMandatorySettingsPropeties.
        /// </summary>
        private bool m_isApplicationCopyContentOnlyContentDir = true;
        public bool IsApplicationCopyContentOnlyContentDir
        {
            get
            {
                return m_isApplicationCopyContentOnlyContentDir;
            }
            set
            {
                if (m_isApplicationCopyContentOnlyContentDir != value)
                {
                    m_isApplicationCopyContentOnlyContentDir = value;
                    // The string must match the property name exactly because bindings look it up
                    // by name; renaming the property means renaming this literal too.
                    OnPropertyChanged("IsApplicationCopyContentOnlyContentDir");
                }
            }
        }
        #endregion
        #region IsApplicationCopyContent
        /// <summary>
        /// Together with the only-content-dir flag, decides in the validators whether application
        /// copy settings count as valid: with copyContent true either flag suffices, with false
        /// both must be off.
        /// </summary>
        private bool m_isApplicationCopyContent = true;
        public bool IsApplicationCopyContent
        {
            get
            {
                return m_isApplicationCopyContent;
            }
            set
            {
                if (m_isApplicationCopyContent != value)
                {
                    m_isApplicationCopyContent = value;
                    OnPropertyChanged("IsApplicationCopyContent");
                }
            }
        }
        #endregion
        #region IsApplicationCopyContentReadOnly
        /// <summary>
        /// Read by ValidateImportSetting: when this is false and both application copy flags are
        /// off, the copy-required message can be added, subject to the server check.
        /// </summary>
        private bool m_isApplicationCopyContentReadOnly = true;
        public bool IsApplicationCopyContentReadOnly
        {
            get
            {
                return m_isApplicationCopyContentReadOnly;
            }
            set
            {
                if (m_isApplicationCopyContentReadOnly != value)
                {
                    m_isApplicationCopyContentReadOnly = value;
                    OnPropertyChanged("IsApplicationCopyContentReadOnly");
                }
            }
        }
        #endregion
        #region IsApplicationOverwriteExistingContent
        /// <summary>
        /// Required by ValidateImportSetting whenever the application copy settings count as valid;
        /// leaving it false then adds the overwrite message.
        /// </summary>
        private bool m_isApplicationOverwriteExistingContent = true;
        public bool IsApplicationOverwriteExistingContent
        {
            get
            {
                return m_isApplicationOverwriteExistingContent;
            }
            set
            {
                if (m_isApplicationOverwriteExistingContent != value)
                {
                    m_isApplicationOverwriteExistingContent = value;
                    OnPropertyChanged("IsApplicationOverwriteExistingContent");
                }
            }
        }
        #endregion
        #region IsApplicationOverwriteExistingContentReadOnly
        /// <summary>
        /// Only reset and loaded in this class; neither validator reads it.
        /// </summary>
        private bool m_isApplicationOverwriteExistingContentReadOnly = true;
        public bool IsApplicationOverwriteExistingContentReadOnly
        {
            get
            {
                return m_isApplicationOverwriteExistingContentReadOnly;
            }
            set
            {
                if (m_isApplicationOverwriteExistingContentReadOnly != value)
                {
                    m_isApplicationOverwriteExistingContentReadOnly = value;
                    OnPropertyChanged("IsApplicationOverwriteExistingContentReadOnly");
                }
            }
        }
        #endregion
        #region IsPackageCopyContentOnlyContentDir
        /// <summary>
        /// The package, driver and OS image flags below mirror the application ones and are checked
        /// the same way by ValidateImportSetting with their own values.
        /// </summary>
        private bool m_isPackageCopyContentOnlyContentDir = true;
        public bool IsPackageCopyContentOnlyContentDir
        {
            get
            {
                return m_isPackageCopyContentOnlyContentDir;
            }
            set
            {
                if (m_isPackageCopyContentOnlyContentDir != value)
                {
                    m_isPackageCopyContentOnlyContentDir = value;
                    OnPropertyChanged("IsPackageCopyContentOnlyContentDir");
                }
            }
        }
        #endregion
        #region IsPackageCopyContent
        private bool m_isPackageCopyContent = true;
        public bool IsPackageCopyContent
        {
            get
            {
                return m_isPackageCopyContent;
            }
            set
            {
                if (m_isPackageCopyContent != value)
                {
                    m_isPackageCopyContent = value;
                    OnPropertyChanged("IsPackageCopyContent");
                }
            }
        }
        #endregion
        #region IsPackageCopyContentReadOnly
        /// <summary>
        /// Plays the same role for packages as IsApplicationCopyContentReadOnly does for
        /// applications in the copy-required check.
        /// </summary>
        private bool m_isPackageCopyContentReadOnly = true;
        public bool IsPackageCopyContentReadOnly
        {
            get
            {
                return m_isPackageCopyContentReadOnly;
            }
            set
            {
                if (m_isPackageCopyContentReadOnly != value)
                {
                    m_isPackageCopyContentReadOnly = value;
                    OnPropertyChanged("IsPackageCopyContentReadOnly");
                }
            }
        }
        #endregion
        #region IsPackageOverwriteExistingContent
        private bool m_isPackageOverwriteExistingContent = true;
        public bool IsPackageOverwriteExistingContent
        {
            get
            {
                return m_isPackageOverwriteExistingContent;
            }
            set
            {
                if (m_isPackageOverwriteExistingContent != value)
                {
                    m_isPackageOverwriteExistingContent = value;
                    OnPropertyChanged("IsPackageOverwriteExistingContent");
                }
            }
        }
        #endregion
        #region IsPackageOverwriteExistingContentReadOnly
        private bool m_isPackageOverwriteExistingContentReadOnly = true;
        public bool IsPackageOverwriteExistingContentReadOnly
        {
            get
            {
                return m_isPackageOverwriteExistingContentReadOnly;
            }
            set
            {
                if (m_isPackageOverwriteExistingContentReadOnly != value)
                {
                    m_isPackageOverwriteExistingContentReadOnly = value;
                    OnPropertyChanged("IsPackageOverwriteExistingContentReadOnly");
                }
            }
        }
        #endregion
        #region IsDriverCopyContentOnlyContentDir
        private bool m_isDriverCopyContentOnlyContentDir = true;
        public bool IsDriverCopyContentOnlyContentDir
        {
            get
            {
                return m_isDriverCopyContentOnlyContentDir;
            }
            set
            {
                if (m_isDriverCopyContentOnlyContentDir != value)
                {
                    m_isDriverCopyContentOnlyContentDir = value;
                    OnPropertyChanged("IsDriverCopyContentOnlyContentDir");
                }
            }
        }
        #endregion
        #region IsDriverCopyContent
        private bool m_isDriverCopyContent = true;
        public bool IsDriverCopyContent
        {
            get
            {
                return m_isDriverCopyContent;
            }
            set
            {
                if (m_isDriverCopyContent != value)
                {
                    m_isDriverCopyContent = value;
                    OnPropertyChanged("IsDriverCopyContent");
                }
            }
        }
        #endregion
        #region IsDriverCopyContentReadOnly
        /// <summary>
        /// Plays the same role for drivers in the copy-required check of ValidateImportSetting.
        /// </summary>
        private bool m_isDriverCopyContentReadOnly = true;
        public bool IsDriverCopyContentReadOnly
        {
            get
            {
                return m_isDriverCopyContentReadOnly;
            }
            set
            {
                if (m_isDriverCopyContentReadOnly != value)
                {
                    m_isDriverCopyContentReadOnly = value;
                    OnPropertyChanged("IsDriverCopyContentReadOnly");
                }
            }
        }
        #endregion
        #region IsDriverOverwriteExistingContent
        private bool m_isDriverOverwriteExistingContent = true;
        public bool IsDriverOverwriteExistingContent
        {
            get
            {
                return m_isDriverOverwriteExistingContent;
            }
            set
            {
                if (m_isDriverOverwriteExistingContent != value)
                {
                    m_isDriverOverwriteExistingContent = value;
                    OnPropertyChanged("IsDriverOverwriteExistingContent");
                }
            }
        }
        #endregion
        #region IsDriverOverwriteExistingContentReadOnly
        private bool m_isDriverOverwriteExistingContentReadOnly = true;
        public bool IsDriverOverwriteExistingContentReadOnly
        {
            get
            {
                return m_isDriverOverwriteExistingContentReadOnly;
            }
            set
            {
                if (m_isDriverOverwriteExistingContentReadOnly != value)
                {
                    m_isDriverOverwriteExistingContentReadOnly = value;
                    OnPropertyChanged("IsDriverOverwriteExistingContentReadOnly");
                }
            }
        }
        #endregion
        #region IsOsImageCopyContentOnlyContentDir
        private bool m_isOsImageCopyContentOnlyContentDir = true;
        public bool IsOsImageCopyContentOnlyContentDir
        {
            get
            {
                return m_isOsImageCopyContentOnlyContentDir;
            }
            set
            {
                if (m_isOsImageCopyContentOnlyContentDir != value)
                {
                    m_isOsImageCopyContentOnlyContentDir = value;
                    OnPropertyChanged("IsOsImageCopyContentOnlyContentDir");
                }
            }
        }
        #endregion
        #region IsOsImageCopyContent
        private bool m_isOsImageCopyContent = true;
        public bool IsOsImageCopyContent
        {
            get
            {
                return m_isOsImageCopyContent;
            }
            set
            {
                if (m_isOsImageCopyContent != value)
                {
                    m_isOsImageCopyContent = value;
                    OnPropertyChanged("IsOsImageCopyContent");
                }
            }
        }
        #endregion
        #region IsOsImageCopyContentReadOnly
        /// <summary>
        /// Plays the same role for OS images in the copy-required check of ValidateImportSetting.
        /// </summary>
        private bool m_isOsImageCopyContentReadOnly = true;
        public bool IsOsImageCopyContentReadOnly
        {
            get
            {
                return m_isOsImageCopyContentReadOnly;
            }
            set
            {
                if (m_isOsImageCopyContentReadOnly != value)
                {
                    m_isOsImageCopyContentReadOnly = value;
                    OnPropertyChanged("IsOsImageCopyContentReadOnly");
                }
            }
        }
        #endregion
        #region IsCopyContent
        /// <summary>
        /// Returns its own field, initialized to true; it has no setter, raises no notification,
        /// and none of the per-type copy flags feed into it.
        /// </summary>
        private bool m_isAnyCopyContentMode = true;
        public bool IsCopyContent
        {
            get
            {
                return m_isAnyCopyContentMode;
            }
        }
        #endregion
        #region IsOsImageOverwriteExistingContent
        private bool m_isOsImageOverwriteExistingContent = true;
        public bool IsOsImageOverwriteExistingContent
        {
            get
            {
                return m_isOsImageOverwriteExistingContent;
            }
            set
            {
                if (m_isOsImageOverwriteExistingContent != value)
                {
                    m_isOsImageOverwriteExistingContent = value;
                    OnPropertyChanged("IsOsImageOverwriteExistingContent");
                }
            }
        }
        #endregion
        #region IsOsImageOverwriteExistingContentReadOnly
        private bool m_isOsImageOverwriteExistingContentReadOnly = true;
        public bool IsOsImageOverwriteExistingContentReadOnly
        {
            get
            {
                return m_isOsImageOverwriteExistingContentReadOnly;
            }
            set
            {
                if (m_isOsImageOverwriteExistingContentReadOnly != value)
                {
                    m_isOsImageOverwriteExistingContentReadOnly = value;
                    OnPropertyChanged("IsOsImageOverwriteExistingContentReadOnly");
                }
            }
        }
        #endregion
        #region ApplicationSource
        /// <summary>
        /// Path properties start null; ResetSettingsPropeties sets them to empty strings and
        /// InitMandatorySettingsPropeties can set a source to null when the settings hold no path.
        /// The validators use String.IsNullOrEmpty, so null and empty are treated alike.
        /// </summary>
        private string m_applicationSource;
        public string ApplicationSource
        {
            get
            {
                return m_applicationSource;
            }
            set
            {
                if (m_applicationSource != value)
                {
                    m_applicationSource = value;
                    OnPropertyChanged("ApplicationSource");
                }
            }
        }
        #endregion
        #region IsApplicationSourceReadOnly
        /// <summary>
        /// Source and target ReadOnly flags are cleared by OnBrowse and OnOpenFolderDialog before
        /// their picker opens; the value they held before that decides the share browser's
        /// construction in OnOpenShareBrowser.
        /// </summary>
        private bool m_isApplicationSourceReadOnly = true;
        public bool IsApplicationSourceReadOnly
        {
            get
            {
                return m_isApplicationSourceReadOnly;
            }
            set
            {
                if (m_isApplicationSourceReadOnly != value)
                {
                    m_isApplicationSourceReadOnly = value;
                    OnPropertyChanged("IsApplicationSourceReadOnly");
                }
            }
        }
        #endregion
        #region ApplicationTarget
        /// <summary>
        /// Required non-empty by ValidateExportSetting only when the application copy settings
        /// count as valid.
        /// </summary>
        private string m_applicationTarget;
        public string ApplicationTarget
        {
            get
            {
                return m_applicationTarget;
            }
            set
            {
                if (m_applicationTarget != value)
                {
                    m_applicationTarget = value;
                    OnPropertyChanged("ApplicationTarget");
                }
            }
        }
        #endregion
        #region IsApplicationTargetReadOnly
        private bool m_isApplicationTargetReadOnly = true;
        public bool IsApplicationTargetReadOnly
        {
            get
            {
                return m_isApplicationTargetReadOnly;
            }
            set
            {
                if (m_isApplicationTargetReadOnly != value)
                {
                    m_isApplicationTargetReadOnly = value;
                    OnPropertyChanged("IsApplicationTargetReadOnly");
                }
            }
        }
        #endregion
        #region PackageSource
        private string m_packageSource;
        public string PackageSource
        {
            get
            {
                return m_packageSource;
            }
            set
            {
                if (m_packageSource != value)
                {
                    m_packageSource = value;
                    OnPropertyChanged("PackageSource");
                }
            }
        }
        #endregion
        #region IsPackageSourceReadOnly
        private bool m_isPackageSourceReadOnly = true;
        public bool IsPackageSourceReadOnly
        {
            get
            {
                return m_isPackageSourceReadOnly;
            }
            set
            {
                if (m_isPackageSourceReadOnly != value)
                {
                    m_isPackageSourceReadOnly = value;
                    OnPropertyChanged("IsPackageSourceReadOnly");
                }
            }
        }
        #endregion
        #region PackageTarget
        /// <summary>
        /// Required non-empty by ValidateExportSetting only when the package copy settings count as
        /// valid.
        /// </summary>
        private string m_packageTarget;
        public string PackageTarget
        {
            get
            {
                return m_packageTarget;
            }
            set
            {
                if (m_packageTarget != value)
                {
                    m_packageTarget = value;
                    OnPropertyChanged("PackageTarget");
                }
            }
        }
        #endregion
        #region IsPackageTargetReadOnly
        private bool m_isPackageTargetReadOnly = true;
        public bool IsPackageTargetReadOnly
        {
            get
            {
                return m_isPackageTargetReadOnly;
            }
            set
            {
                if (m_isPackageTargetReadOnly != value)
                {
                    m_isPackageTargetReadOnly = value;
                    OnPropertyChanged("IsPackageTargetReadOnly");
                }
            }
        }
        #endregion
        #region DriverSource
        private string m_driverSource;
        public string DriverSource
        {
            get
            {
                return m_driverSource;
            }
            set
            {
                if (m_driverSource != value)
                {
                    m_driverSource = value;
                    OnPropertyChanged("DriverSource");
                }
            }
        }
        #endregion
        #region IsDriverSourceReadOnly
        private bool m_isDriverSourceReadOnly = true;
        public bool IsDriverSourceReadOnly
        {
            get
            {
                return m_isDriverSourceReadOnly;
            }
            set
            {
                if (m_isDriverSourceReadOnly != value)
                {
                    m_isDriverSourceReadOnly = value;
                    OnPropertyChanged("IsDriverSourceReadOnly");
                }
            }
        }
        #endregion
        #region DriverTarget
        private string m_driverTarget;
        public string DriverTarget
        {
            get
            {
                return m_driverTarget;
            }
            set
            {
                if (m_driverTarget != value)
                {
                    m_driverTarget = value;
                    OnPropertyChanged("DriverTarget");
                }
            }
        }
        #endregion
        #region IsDriverTargetReadOnly
        private bool m_isDriverTargetReadOnly = true;
        public bool IsDriverTargetReadOnly
        {
            get
            {
                return m_isDriverTargetReadOnly;
            }
            set
            {
                if (m_isDriverTargetReadOnly != value)
                {
                    m_isDriverTargetReadOnly = value;
                    OnPropertyChanged("IsDriverTargetReadOnly");
                }
            }
        }
        #endregion
        #region DriverPackageTarget
        /// <summary>
        /// The only path ValidateExportSetting checks for driver packages, and it is required
        /// whenever that type is validated, regardless of any copy flag; no matching source
        /// property exists.
        /// </summary>
        private string m_driverPackageTarget;
        public string DriverPackageTarget
        {
            get
            {
                return m_driverPackageTarget;
            }
            set
            {
                if (m_driverPackageTarget != value)
                {
                    m_driverPackageTarget = value;
                    OnPropertyChanged("DriverPackageTarget");
                }
            }
        }
        #endregion
        #region IsDriverPackageTargetReadOnly
        private bool m_isDriverPackageTargetReadOnly = true;
        public bool IsDriverPackageTargetReadOnly
        {
            get
            {
                return m_isDriverPackageTargetReadOnly;
            }
            set
            {
                if (m_isDriverPackageTargetReadOnly != value)
                {
                    m_isDriverPackageTargetReadOnly = value;
                    OnPropertyChanged("IsDriverPackageTargetReadOnly");
                }
            }
        }
        #endregion
        #region OSImageSource
        private string m_osImageSource;
        public string OSImageSource
        {
            get
            {
                return m_osImageSource;
            }
            set
            {
                if (m_osImageSource != value)
                {
                    m_osImageSource = value;
                    OnPropertyChanged("OSImageSource");
                }
            }
        }
        #endregion
        #region IsOSIamgeSourceReadOnly
        private bool m_isOSIamgeSourceReadOnly = true;
        public bool IsOSIamgeSourceReadOnly
        {
            get
            {
                return m_isOSIamgeSourceReadOnly;
            }
            set
            {
                if (m_isOSIamgeSourceReadOnly != value)
                {
                    m_isOSIamgeSourceReadOnly = value;
                    OnPropertyChanged("IsOSIamgeSourceReadOnly");
                }
            }
        }
        #endregion
        #region OSImageTarget
        /// <summary>
        /// Required non-empty by ValidateExportSetting only when the OS image copy settings count
        /// as valid.
        /// </summary>
        private string m_osImageTarget;
        public string OSImageTarget
        {
            get
            {
                return m_osImageTarget;
            }
            set
            {
                if (m_osImageTarget != value)
                {
                    m_osImageTarget = value;
                    OnPropertyChanged("OSImageTarget");
                }
            }
        }
        #endregion
        #region IsOSImageTargetReadOnly
        private bool m_isOSImageTargetReadOnly = true;
        public bool IsOSImageTargetReadOnly
        {
            get
            {
                return m_isOSImageTargetReadOnly;
            }
            set
            {
                if (m_isOSImageTargetReadOnly != value)
                {
                    m_isOSImageTargetReadOnly = value;
                    OnPropertyChanged("IsOSImageTargetReadOnly");
                }
            }
        }
        #endregion
        #region HasContent
        /// <summary>
        /// Mirrors HasItems; neither has a setter, so SetContent raises both names explicitly after
        /// loading content.
        /// </summary>
        public bool HasContent
        {
            get
            {
                return HasItems;
            }
        }
        #endregion
        // -------------------- object types ----------------------------------
        #region ContainsApplications
        public bool ContainsApplications
        {
            get
            {
                return m_containsApplications;
            }
            // Private, and SetContent is the one place in this class that assigns it, from the
            // normalized ObjectTypes.
            private set
            {
                if (m_containsApplications != value)
                {
                    m_containsApplications = value;
                    OnPropertyChanged("ContainsApplications");
                }
            }
        }
        #endregion
        #region ContainsApplicationsWithContent
        /// <summary>
        /// SetContent sets this true when at least one application object has a deployment type
        /// with a non-empty content location; the public setter also lets callers override it.
        /// </summary>
        public bool ContainsApplicationsWithContent
        {
            get
            {
                return m_containsApplicationsWithContent;
            }
            set
            {
                if (m_containsApplicationsWithContent != value)
                {
                    m_containsApplicationsWithContent = value;
                    OnPropertyChanged("ContainsApplicationsWithContent");
                }
            }
        }
        #endregion
        #region ContainsApplicationsWithDependencies
        public bool ContainsApplicationsWithDependencies
        {
            get
            {
                return m_containsApplicationsWithDependencies;
            }
            set
            {
                if (m_containsApplicationsWithDependencies != value)
                {
                    m_containsApplicationsWithDependencies = value;
                    OnPropertyChanged("ContainsApplicationsWithDependencies");
                }
            }
        }
        #endregion
        #region ContainsApplicationsWithSupersedence
        public bool ContainsApplicationsWithSupersedence
        {
            get
            {
                return m_containsApplicationsWithSupersedence;
            }
            set
            {
                if (m_containsApplicationsWithSupersedence != value)
                {
                    m_containsApplicationsWithSupersedence = value;
                    OnPropertyChanged("ContainsApplicationsWithSupersedence");
                }
            }
        }
        #endregion
        #region ContainsPackages
        public bool ContainsPackages
        {
            get
            {
                return m_containsPackages;
            }
            private set
            {
                if (m_containsPackages != value)
                {
                    m_containsPackages = value;
                    OnPropertyChanged("ContainsPackages");
                }
            }
        }
        #endregion
        #region ContainsPackagesWithContent
        /// <summary>
        /// SetContent derives this from packages with a non-empty SourcePath, testing the raw
        /// ObjectType rather than the normalized one.
        /// </summary>
        public bool ContainsPackagesWithContent
        {
            get
            {
                return m_containsPackagesWithContent;
            }
            set
            {
                if (m_containsPackagesWithContent != value)
                {
                    m_containsPackagesWithContent = value;
                    OnPropertyChanged("ContainsPackagesWithContent");
                }
            }
        }
        #endregion
        #region ContainsDrivers
        public bool ContainsDrivers
        {
            get
            {
                return m_containsDrivers;
            }
            private set
            {
                if (m_containsDrivers != value)
                {
                    m_containsDrivers = value;
                    OnPropertyChanged("ContainsDrivers");
                }
            }
        }
        #endregion
        #region ContainsDriverPackages
        public bool ContainsDriverPackages
        {
            get
            {
                return m_containsDriverPackages;
            }
            private set
            {
                if (m_containsDriverPackages != value)
                {
                    m_containsDriverPackages = value;
                    OnPropertyChanged("ContainsDriverPackages");
                }
            }
        }
        #endregion
        #region ContainsOsImages
        /// <summary>
        /// The property is spelled ContainsOSImages while its field and region use OsImages;
        /// bindings and the notification string use the property spelling.
        /// </summary>
        public bool ContainsOSImages
        {
            get
            {
                return m_containsOsImages;
            }
            private set
            {
                if (m_containsOsImages != value)
                {
                    m_containsOsImages = value;
                    OnPropertyChanged("ContainsOSImages");
                }
            }
        }
        #endregion
        #region ContainsTasksequence
        public bool ContainsTasksequence
        {
            get
            {
                return m_containsTasksequence;
            }
            private set
            {
                if (m_containsTasksequence != value)
                {
                    m_containsTasksequence = value;
                    OnPropertyChanged("ContainsTasksequence");
                }
            }
        }
        #endregion
        #region ContainsDeviceCollection
        public bool ContainsDeviceCollection
        {
            get
            {
                return m_containsDeviceCollection;
            }
            private set
            {
                if (m_containsDeviceCollection != value)
                {
                    m_containsDeviceCollection = value;
                    OnPropertyChanged("ContainsDeviceCollection");
                }
            }
        }
        #endregion
        #region ContainsUserCollection
        public bool ContainsUserCollection
        {
            get
            {
                return m_containsUserCollection;
            }
            private set
            {
                if (m_containsUserCollection != value)
                {
                    m_containsUserCollection = value;
                    OnPropertyChanged("ContainsUserCollection");
                }
            }
        }
        #endregion
        #region ContainsStatusQuery
        public bool ContainsStatusQuery
        {
            get
            {
                return m_containsStatusQuery;
            }
            private set
            {
                if (m_containsStatusQuery != value)
                {
                    m_containsStatusQuery = value;
                    OnPropertyChanged("ContainsStatusQuery");
                }
            }
        }
        #endregion
        #region ContainsSystemQuery
        /// <summary>
        /// Derived in SetContent from the Query type, not from SystemQuery.
        /// </summary>
        public bool ContainsSystemQuery
        {
            get
            {
                return m_containsSystemQuery;
            }
            private set
            {
                if (m_containsSystemQuery != value)
                {
                    m_containsSystemQuery = value;
                    OnPropertyChanged("ContainsSystemQuery");
                }
            }
        }
        #endregion
        #region ContainsScripts
        public bool ContainsScripts
        {
            get
            {
                return m_containsScripts;
            }
            private set
            {
                if (m_containsScripts != value)
                {
                    m_containsScripts = value;
                    OnPropertyChanged("ContainsScripts");
                }
            }
        }

        #endregion
        // -------------------- deployments -----------------------------------
        #region HasApplicationUserDeployments
        public bool HasApplicationUserDeployments
        {
            get
            {
                return m_hasApplicationUserDeployments;
            }
            // Public setter with change notification; SetContent leaves these deployment flags as
            // they were.
            set
            {
                if (m_hasApplicationUserDeployments != value)
                {
                    m_hasApplicationUserDeployments = value;
                    OnPropertyChanged("HasApplicationUserDeployments");
                }
            }
        }
        #endregion
        #region HasApplicationDeviceDeployments
        public bool HasApplicationDeviceDeployments
        {
            get
            {
                return m_hasApplicationDeviceDeployments;
            }
            set
            {
                if (m_hasApplicationDeviceDeployments != value)
                {
                    m_hasApplicationDeviceDeployments = value;
                    OnPropertyChanged("HasApplicationDeviceDeployments");
                }
            }
        }
        #endregion
        #region HasPackageUserDeployments
        public bool HasPackageUserDeployments
        {
            get
            {
                return m_hasPackageUserDeployments;
            }
            set
            {
                if (m_hasPackageUserDeployments != value)
                {
                    m_hasPackageUserDeployments = value;
                    OnPropertyChanged("HasPackageUserDeployments");
                }
            }
        }
        #endregion
        #region HasPackageDeviceDeployments
        public bool HasPackageDeviceDeployments
        {
            get
            {
                return m_hasPackageDeviceDeployments;
            }
            set
            {
                if (m_hasPackageDeviceDeployments != value)
                {
                    m_hasPackageDeviceDeployments = value;
                    OnPropertyChanged("HasPackageDeviceDeployments");
                }
            }
        }
        #endregion
        #region HasTasksequenceUserDeployments
        public bool HasTasksequenceUserDeployments
        {
            get
            {
                return m_hasTasksequenceUserDeployments;
            }
            set
            {
                if (m_hasTasksequenceUserDeployments != value)
                {
                    m_hasTasksequenceUserDeployments = value;
                    OnPropertyChanged("HasTasksequenceUserDeployments");
                }
            }
        }
        #endregion
        #region HasTasksequenceDeviceDeployments
        public bool HasTasksequenceDeviceDeployments
        {
            get
            {
                return m_hasTasksequenceDeviceDeployments;
            }
            set
            {
                if (m_hasTasksequenceDeviceDeployments != value)
                {
                    m_hasTasksequenceDeviceDeployments = value;
                    OnPropertyChanged("HasTasksequenceDeviceDeployments");
                }
            }
        }
        #endregion
        #region ContainsApplicationDeployments
        /// <summary>
        /// The three Contains*Deployments flags are likewise set only from outside and raise
        /// PropertyChanged when they change.
        /// </summary>
        public bool ContainsApplicationDeployments
        {
            get
            {
                return m_containsApplicationDeployments;
            }
            set
            {
                if (m_containsApplicationDeployments != value)
                {
                    m_containsApplicationDeployments = value;
                    OnPropertyChanged("ContainsApplicationDeployments");
                }
            }
        }
        #endregion
        #region ContainsPackageDeployments
        public bool ContainsPackageDeployments
        {
            get
            {
                return m_containsPackageDeployments;
            }
            set
            {
                if (m_containsPackageDeployments != value)
                {
                    m_containsPackageDeployments = value;
                    OnPropertyChanged("ContainsPackageDeployments");
                }
            }
        }
        #endregion
        #region ContainsTasksequenceDeployments
        public bool ContainsTasksequenceDeployments
        {
            get
            {
                return m_containsTasksequenceDeployments;
            }
            set
            {
                if (m_containsTasksequenceDeployments != value)
                {
                    m_containsTasksequenceDeployments = value;
                    OnPropertyChanged("ContainsTasksequenceDeployments");
                }
            }
        }
        #endregion


        /// <summary>
        /// Virtual, with a plain setter that raises no PropertyChanged; bindings to it do not
        /// refresh when the model is replaced.
        /// </summary>
        public virtual SccmModel SccmModel
        {
            get { return m_sccmModel; }
            set { m_sccmModel = value; }
        }

        /// <summary>
        /// No notification; its value matters only at the moment Init copies it into the chooser.
        /// </summary>
        public bool AreSettingsMandatory
        {
            get { return m_areSettingsMandatory; }
            set { m_areSettingsMandatory = value; }
        }

        /// <summary>
        /// The setter raises nothing, so SetContent replaces the collection and then raises
        /// ObjectTypes itself.
        /// </summary>
        public ObservableCollection<SCCMObjectContainerTypes> ObjectTypes
        {
            get { return m_objectTypes; }
            set { m_objectTypes = value; }
        }

        /// <summary>
        /// Starts null and has no notifying setter; the navigation getters below throw
        /// NullReferenceException until it is assigned.
        /// </summary>
        public ObservableCollection<ImportViewItem> ViewItems
        {
            get { return m_viewItems; }
            set { m_viewItems = value; }
        }

        public ImportViewItem SelectedViewItem
        {
            get { return m_selectedViewItem; }
            // On a real change the setter raises the selection and the dependent button-state
            // names, then syncs the on-screen settings into m_contentData, so every step change
            // leaves the content data current.
            set
            {
                if (m_selectedViewItem != value)
                {
                    m_selectedViewItem = value;

                    OnPropertyChanged("SelectedViewItem");
                    OnPropertyChanged("IsImportButtonVisible");
                    OnPropertyChanged("IsPreviousButtonVisible");
                    OnPropertyChanged("IsNextButtonVisible");
                    OnPropertyChanged("CanClickNext");

                    // Runs after the notifications; if m_contentData is null this call does
                    // nothing.
                    UpdateContentSettings();
                }
            }
        }

        public bool IsImportButtonVisible
        {
            // True when the selection is the first view item. With an empty list FirstOrDefault
            // gives null, so the button shows only while nothing is selected.
            get { return m_selectedViewItem == ViewItems.FirstOrDefault(); }
        }

        public bool IsPreviousButtonVisible
        {
            get
            {
                // For a non-empty list the right side is 0, so Previous shows on every item after
                // the first; a selection not in ViewItems gives -1 and hides it. E.g. three items
                // with the second selected: 1 > 0, shown.
                return m_viewItems.IndexOf(m_selectedViewItem) > ViewItems.IndexOf(ViewItems.FirstOrDefault());
            }
        }

        public bool IsNextButtonVisible
        {
            get
            {
                // For n items the right side is n - 1, so Next shows on every item but the last. A
                // selection not in the list gives -1 and shows Next when the list has items, while
                // an empty list gives -1 < -1 and hides it.
                return m_viewItems.IndexOf(m_selectedViewItem) < ViewItems.IndexOf(ViewItems.LastOrDefault());
            }
        }

        /// <summary>
        /// Holds the list built by SetContent; the private setter raises no notification, and
        /// HasItems reads this field.
        /// </summary>
        private List<SccmDataWrapper> m_containerList = null;
        public List<SccmDataWrapper> ContentList
        {
            get
            {
                return m_containerList;
            }
            private set
            {
                if (m_containerList != value)
                {
                    m_containerList = value;
                }
            }
        }

        /// <summary>
        /// Changes take effect the next time SettingsChooser asks for the filter through its
        /// delegate; nothing is notified.
        /// </summary>
        public string FileFilter
        {
            get { return m_settingsFileFilter; }
            set
            {
                if (value != m_settingsFileFilter)
                {
                    m_settingsFileFilter = value;
                }
            }
        }

        /// <summary>
        /// Gets the content of the dialog and its export.
        /// </summary>
        public TeleporterModel TeleporterModel { get; } = new TeleporterModel();

        /// <summary>
        /// Gets or sets the pane that opened the dialog (it runs the export / import under its progress dialog and Stop).
        /// </summary>
        public weldeDor.sccmTeleporter.View.Controls.ContentControlViewModel ContentControlViewModel { get; set; }

        /// <summary>
        /// Gets whether the dialog has content.
        /// </summary>
        public bool HasItems
        {
            // False both before SetContent runs and after it receives null or an empty item list.
            get { return m_containerList != null && m_containerList.Count > 0; }
        }

        /// <summary>
        /// Gets the chooser of the content settings file.
        /// </summary>
        public SettingsChooser SettingsChooser { get; }
        #endregion
        #region constructor
        public BasicContentDialogViewModel(): base()
        {
            // SettingsChooser gets three callbacks: the first syncs the settings into
            // m_contentData and returns it, so a save sees the values currently on screen; the
            // second applies loaded data, which must be a BasicContentData or the cast throws
            // InvalidCastException; the third reads FileFilter on every call.
            SettingsChooser = new SettingsChooser(() => { UpdateContentSettings(); return m_contentData; }, data => InitMandatorySettingsPropeties((BasicContentData)data), () => FileFilter);
        }
        #endregion

        #region public methods
        /// <summary>
        /// Sets the content the dialog works on and which object types (with content) it holds.
        /// </summary>
        public void SetContent(ContentItem content)
        {
            // The raw content, including null, is stored in the TeleporterModel before the lists
            // are derived.
            TeleporterModel.Content = content;
            // Null content yields an empty list instead of null, so ObjectTypes is empty, every
            // derived flag is false and HasItems is false. ToList builds a new list, so later
            // additions to or removals from content.ItemList do not show here.
            ContentList = content?.ItemList.ToList() ?? new List<SccmDataWrapper>();
            // Types pass through SccmObjectTypes.Normalize before Distinct, so raw types that
            // normalize to the same value appear once; e.g. items typed Application, Application,
            // Package give ObjectTypes {Application, Package}.
            ObjectTypes = new ObservableCollection<SCCMObjectContainerTypes>(ContentList.Select(c => SccmObjectTypes.Normalize(c.ObjectType)).Distinct());

            // Each of these tests membership in the normalized ObjectTypes, and each setter raises
            // its own PropertyChanged only if the flag changed since the last load.
            ContainsApplications = ObjectTypes.Contains(SCCMObjectContainerTypes.Application);
            // Matches on the runtime object type rather than ObjectType: one SccmApplication with
            // at least one deployment type whose ContentLocation is neither null nor empty makes
            // it true; applications whose deployment types all lack a location do not count.
            ContainsApplicationsWithContent = ContentList.Any(c => c.SCCMObject is SCCM.Automation.ApplicationContainers.SccmApplication a && a.DeploymentTypes.Any(d => !String.IsNullOrEmpty(d.ContentLocation)));
            ContainsPackages = ObjectTypes.Contains(SCCMObjectContainerTypes.Package);
            // Unlike the line above, this compares the wrapper's raw ObjectType with Package and
            // looks at the wrapper's SourcePath.
            ContainsPackagesWithContent = ContentList.Any(c => c.ObjectType == SCCMObjectContainerTypes.Package && !String.IsNullOrEmpty(c.SourcePath));
            ContainsDrivers = ObjectTypes.Contains(SCCMObjectContainerTypes.Driver);
            ContainsDriverPackages = ObjectTypes.Contains(SCCMObjectContainerTypes.DriverPackage);
            ContainsOSImages = ObjectTypes.Contains(SCCMObjectContainerTypes.OSImage);
            ContainsTasksequence = ObjectTypes.Contains(SCCMObjectContainerTypes.TaskSequence);
            ContainsDeviceCollection = ObjectTypes.Contains(SCCMObjectContainerTypes.DeviceCollection);
            ContainsUserCollection = ObjectTypes.Contains(SCCMObjectContainerTypes.UserCollection);
            ContainsStatusQuery = ObjectTypes.Contains(SCCMObjectContainerTypes.StatusQuery);
            ContainsSystemQuery = ObjectTypes.Contains(SCCMObjectContainerTypes.Query);
            ContainsScripts = ObjectTypes.Contains(SCCMObjectContainerTypes.Script);

            // ObjectTypes, HasItems and HasContent have no notifying setters, so they are raised
            // here after all flags are in place.
            OnPropertyChanged("ObjectTypes");
            OnPropertyChanged("HasItems");
            OnPropertyChanged("HasContent");
        }

        /// <summary>
        /// Writes the content settings shown into the dialog's content data.
        /// </summary>
        public void UpdateContentSettings()
        {
            // Also reached on every step change and from the chooser's provider callback, so this
            // guard keeps those calls from throwing before content data exists.
            if (m_contentData == null)
                return;

            // Only values and paths are copied, 21 in all; the ReadOnly flags stay in the view
            // model. Each goes to the same-named member except the application only-content-dir
            // flag, which lands in IsApplicationCopyOnlyContentDir.
            m_contentData.IsApplicationCopyContent = IsApplicationCopyContent;
            m_contentData.IsApplicationCopyOnlyContentDir = IsApplicationCopyContentOnlyContentDir;
            m_contentData.IsApplicationOverwriteExistingContent = IsApplicationOverwriteExistingContent;
            m_contentData.ApplicationSource = ApplicationSource;
            m_contentData.ApplicationTarget = ApplicationTarget;

            m_contentData.IsPackageCopyContent = IsPackageCopyContent;
            m_contentData.IsPackageCopyContentOnlyContentDir = IsPackageCopyContentOnlyContentDir;
            m_contentData.IsPackageOverwriteExistingContent = IsPackageOverwriteExistingContent;
            m_contentData.PackageSource = PackageSource;
            m_contentData.PackageTarget = PackageTarget;

            m_contentData.IsDriverCopyContent = IsDriverCopyContent;
            m_contentData.IsDriverCopyContentOnlyContentDir = IsDriverCopyContentOnlyContentDir;
            m_contentData.IsDriverOverwriteExistingContent = IsDriverOverwriteExistingContent;
            m_contentData.DriverSource = DriverSource;
            m_contentData.DriverTarget = DriverTarget;
            m_contentData.DriverPackageTarget = DriverPackageTarget;

            m_contentData.IsOsImageCopyContent = IsOsImageCopyContent;
            m_contentData.IsOsImageCopyContentOnlyContentDir = IsOsImageCopyContentOnlyContentDir;
            m_contentData.IsOsImageOverwriteExistingContent = IsOsImageOverwriteExistingContent;
            m_contentData.OSImageSource = OSImageSource;
            m_contentData.OSImageTarget = OSImageTarget;
        }

        /// <summary>
        /// Prepares the dialog for a new run; call it after AreSettingsMandatory is set.
        /// </summary>
        public void Init()
        {
            
            // Order matters: the chooser takes the mandatory flag first, then the reset turns
            // every copy, overwrite and ReadOnly flag false and every path empty, replacing the
            // true values from the field initializers.
            SettingsChooser.IsFileMandatory = m_areSettingsMandatory;
            ResetSettingsPropeties();
        }
        #endregion

        #region validation
        /// <summary>
        /// Appends messages for one content type to errorList and never clears it, so repeated
        /// calls can gather errors for a whole selection. copyContent states whether content is
        /// expected to be copied; source and target paths are required only when the type's copy
        /// flags agree with it.
        /// </summary>
        protected void ValidateExportSetting(SCCMObjectContainerTypes type, List<string> errorList, bool copyContent)
        {
            // Both path checks default to passing, so a type not handled by the switch adds
            // nothing.
            bool isCopySettingsValid = false;
            bool isTargetValid = true;
            bool isSourceValid = true;

            switch (type)
            {
                case SCCMObjectContainerTypes.Application:
                    // With copyContent true either copy flag makes the settings valid; with false
                    // both must be off. E.g. copyContent true, IsApplicationCopyContent false and
                    // IsApplicationCopyContentOnlyContentDir true give valid, so an empty
                    // ApplicationTarget then adds the target message.
                    isCopySettingsValid = (copyContent == true) ? (IsApplicationCopyContent || IsApplicationCopyContentOnlyContentDir) : (IsApplicationCopyContent == false && IsApplicationCopyContentOnlyContentDir == false);
                    // The path checks only apply when the copy settings are valid; if the flags
                    // disagree with copyContent, both checks pass here and this method adds
                    // nothing for the type.
                    isTargetValid = ( isCopySettingsValid == false || String.IsNullOrEmpty(ApplicationTarget) == false);
                    isSourceValid = (isCopySettingsValid == false || String.IsNullOrEmpty(ApplicationSource) == false);
                    break;
                case SCCMObjectContainerTypes.Package:
                    isCopySettingsValid = (copyContent == true) ? (IsPackageCopyContent || IsPackageCopyContentOnlyContentDir) : (IsPackageCopyContent == false && IsPackageCopyContentOnlyContentDir == false);
                    isTargetValid = ( isCopySettingsValid == false || String.IsNullOrEmpty(PackageTarget) == false);
                    isSourceValid = (isCopySettingsValid == false || String.IsNullOrEmpty(PackageSource) == false);
                    break;
                case SCCMObjectContainerTypes.OSImage:
                    isCopySettingsValid = (copyContent == true) ? (IsOsImageCopyContent || IsOsImageCopyContentOnlyContentDir) : (IsOsImageCopyContent == false && IsOsImageCopyContentOnlyContentDir == false);
                    isTargetValid = ( isCopySettingsValid == false || String.IsNullOrEmpty(OSImageTarget) == false);
                    isSourceValid = (isCopySettingsValid == false || String.IsNullOrEmpty(OSImageSource) == false);
                    break;
                case SCCMObjectContainerTypes.Driver:
                    isCopySettingsValid = (copyContent == true) ? (IsDriverCopyContent || IsDriverCopyContentOnlyContentDir) : (IsDriverCopyContent == false && IsDriverCopyContentOnlyContentDir == false);
                    isTargetValid = ( isCopySettingsValid == false || String.IsNullOrEmpty(DriverTarget) == false);
                    isSourceValid = (isCopySettingsValid == false || String.IsNullOrEmpty(DriverSource) == false);
                    break;
                case SCCMObjectContainerTypes.DriverPackage:
                    // Driver packages have no copy flags: the target path is required whenever
                    // this type is validated, and the source check stays true.
                    isTargetValid = String.IsNullOrEmpty(DriverPackageTarget) == false;
                    break;
            }

            // The same two message texts serve every type, so the list does not tell which type
            // failed; for driver packages only the target text can appear.
            if (isTargetValid == false)
            {
                errorList.Add("Set target destination path for valid copy settings!");
            }

            if (isSourceValid == false)
            {
                errorList.Add("Set source destination path for valid copy settings!");
            }
        }

        /// <summary>
        /// Import-side checks for one content type, appended to errorList. For applications,
        /// packages, OS images and drivers it makes three checks and then calls
        /// ValidateExportSetting, so one type can add up to five messages; directTeleport makes
        /// copy settings that agree with copyContent mandatory.
        /// </summary>
        protected void ValidateImportSetting(SCCMObjectContainerTypes type, List<string> errorList, bool copyContent, bool directTeleport)
        {
            bool isCopySettingsValid = false;
            bool isImportSettingsValid = false;
            switch (type)
            {
                #region Application
                // application
                case SCCMObjectContainerTypes.Application:
                    
                    
                    // Same agreement rule as in ValidateExportSetting: the copy flags must match
                    // what copyContent asks for.
                    isCopySettingsValid = (copyContent == true) ? (IsApplicationCopyContent || IsApplicationCopyContentOnlyContentDir) : (IsApplicationCopyContent == false && IsApplicationCopyContentOnlyContentDir == false);
                    // Without directTeleport, copy flags that disagree with copyContent produce no
                    // message in this step.
                    if (directTeleport == true)
                    {
                        // for direct teleport the content must always be copied (even if it's only the content settings)!
                        if (isCopySettingsValid == false)
                        {
                            errorList.Add("You need to copy the content for a direct teleport!");
                        }
                    }

                    // Valid copy settings require the overwrite flag; e.g. copy enabled with
                    // copyContent true but IsApplicationOverwriteExistingContent false adds the
                    // overwrite message. Invalid copy settings skip this check.
                    isImportSettingsValid = ( isCopySettingsValid == false || IsApplicationOverwriteExistingContent);
                    if (isImportSettingsValid == false)
                    {
                        errorList.Add("Set overwrite existing content for valid copy settings!");
                    }

                    // The || chain short-circuits, so a null model or server, or a disconnected
                    // server, never reaches Version. The check below runs in those cases and when
                    // the reported version is above 1502, and is skipped only for a connected
                    // server at 1502 or lower.
                    if (m_sccmModel == null || m_sccmModel.SccmServer == null || m_sccmModel.SccmServer.IsConnected == false || m_sccmModel.SccmServer.Version.CurrentVersion.Version > 1502)
                    {
                        // Fires when the copy setting is editable and both copy flags are off,
                        // whatever copyContent says; a read-only copy setting suppresses it.
                        if (IsApplicationCopyContentReadOnly == false && IsApplicationCopyContent == false && IsApplicationCopyContentOnlyContentDir == false)
                        {
                            errorList.Add("Copy content is required, until you set the correct settings in SCCM Teleporter General Settings!");
                        }
                    }

                    // Path checks run last, so their messages follow the import messages in
                    // errorList.
                    ValidateExportSetting(SCCMObjectContainerTypes.Application, errorList, copyContent);
                    break;
                    
                #endregion
                #region Package
                // package
                case SCCMObjectContainerTypes.Package:
                    
                    // Same sequence as for applications, using the package flags, paths and
                    // ReadOnly flag.
                    isCopySettingsValid = (copyContent == true) ? (IsPackageCopyContent || IsPackageCopyContentOnlyContentDir) : (IsPackageCopyContent == false && IsPackageCopyContentOnlyContentDir == false);
                    if (directTeleport == true)
                    {
                        // for direct teleport the content must always be copied (even if it's only the content settings)!
                        if (isCopySettingsValid == false)
                        {
                            errorList.Add("You need to copy the content for a direct teleport!");
                        }
                    }

                    // As for applications, the overwrite flag is only demanded when the package
                    // copy settings count as valid.
                    isImportSettingsValid = ( isCopySettingsValid == false || IsPackageOverwriteExistingContent);
                    if (isImportSettingsValid == false)
                    {
                        errorList.Add("Set overwrite existing content for valid copy settings!");
                    }

                    // check if the sccm service is outdate
                    if (m_sccmModel == null || m_sccmModel.SccmServer == null || m_sccmModel.SccmServer.IsConnected == false || m_sccmModel.SccmServer.Version.CurrentVersion.Version > 1502)
                    {
                        if (IsPackageCopyContentReadOnly == false && IsPackageCopyContent == false && IsPackageCopyContentOnlyContentDir == false)
                        {
                            errorList.Add("Copy content is required, until you set the correct settings in SCCM Teleporter General Settings!");
                        }
                    }

                    ValidateExportSetting(SCCMObjectContainerTypes.Package, errorList, copyContent);
                    break;
                #endregion
                #region OSImage
                // osimage
                case SCCMObjectContainerTypes.OSImage:
                    
                    // Same sequence as for applications, using the OS image flags and paths.
                    isCopySettingsValid = (copyContent == true) ? (IsOsImageCopyContent || IsOsImageCopyContentOnlyContentDir) : (IsOsImageCopyContent == false && IsOsImageCopyContentOnlyContentDir == false);
                    if (directTeleport == true)
                    {
                        // for direct teleport the content must always be copied (even if it's only the content settings)!
                        if (isCopySettingsValid == false)
                        {
                            errorList.Add("You need to copy the content for a direct teleport!");
                        }
                    }

                    isImportSettingsValid = ( isCopySettingsValid == false || IsOsImageOverwriteExistingContent);
                    if (isImportSettingsValid == false)
                    {
                        errorList.Add("Set overwrite existing content for valid copy settings!");
                    }

                    // check if the sccm service is outdate
                    if (m_sccmModel == null || m_sccmModel.SccmServer == null || m_sccmModel.SccmServer.IsConnected == false || m_sccmModel.SccmServer.Version.CurrentVersion.Version > 1502)
                    {
                        if (IsOsImageCopyContentReadOnly == false && IsOsImageCopyContent == false && IsOsImageCopyContentOnlyContentDir == false)
                        {
                            errorList.Add("Copy content is required, until you set the correct settings in SCCM Teleporter General Settings!");
                        }
                    }

                    ValidateExportSetting(SCCMObjectContainerTypes.OSImage, errorList, copyContent);
                    break;
                #endregion
                #region Driver
                // driver
                case SCCMObjectContainerTypes.Driver:
                    
                    // Same sequence as for applications, using the driver flags and paths;
                    // DriverPackageTarget is not involved here.
                    isCopySettingsValid = (copyContent == true) ? (IsDriverCopyContent || IsDriverCopyContentOnlyContentDir) : (IsDriverCopyContent == false && IsDriverCopyContentOnlyContentDir == false);
                    if (directTeleport == true)
                    {
                        // for direct teleport the content must always be copied (even if it's only the content settings)!
                        if (isCopySettingsValid == false)
                        {
                            errorList.Add("You need to copy the content for a direct teleport!");
                        }
                    }

                    isImportSettingsValid = ( isCopySettingsValid == false || IsDriverOverwriteExistingContent);
                    if (isImportSettingsValid == false)
                    {
                        errorList.Add("Set overwrite existing content for valid copy settings!");
                    }

                    // check if the sccm service is outdate
                    if (m_sccmModel == null || m_sccmModel.SccmServer == null || m_sccmModel.SccmServer.IsConnected == false || m_sccmModel.SccmServer.Version.CurrentVersion.Version > 1502)
                    {
                        if (IsDriverCopyContentReadOnly == false && IsDriverCopyContent == false && IsDriverCopyContentOnlyContentDir == false)
                        {
                            errorList.Add("Copy content is required, until you set the correct settings in SCCM Teleporter General Settings!");
                        }
                    }

                    ValidateExportSetting(SCCMObjectContainerTypes.Driver, errorList, copyContent);
                    break;
                #endregion
                #region DriverPackage
                // driverPackage
                case SCCMObjectContainerTypes.DriverPackage:
                
                    // Driver packages have no import-only checks, so only the target path
                    // requirement from ValidateExportSetting applies.
                    ValidateExportSetting(SCCMObjectContainerTypes.DriverPackage, errorList, copyContent);
                    break;
                #endregion
                #region SCCMScript
                // sccmscript
                case SCCMObjectContainerTypes.SCCMScript:
                
                    // no settings available yet
                    break;
                #endregion
                #region StatusQuery & SystemQuery
                // statusquery & systemquery
                case SCCMObjectContainerTypes.StatusQuery:
                // Query types, like SCCMScript and any type the switch does not list, add no
                // messages.
                case SCCMObjectContainerTypes.Query:
                case SCCMObjectContainerTypes.SystemQuery:
                    break;
                #endregion
            }
        }
        #endregion

        #region command methods
        /// <summary>
        /// Handles BrowseCommand. A string parameter is one of the identifiers such as app_s or
        /// osi_t that pick a path field; that field's ReadOnly flag is remembered and then cleared
        /// before the share browser opens.
        /// </summary>
        protected void OnBrowse(object o)
        {
            string id = "";
            bool previousReadOnly = false;
            // A non-string parameter leaves id empty and previousReadOnly false; the browser still
            // opens, but no identifier matches afterwards, so the chosen path is dropped. An
            // unknown string behaves the same way.
            if (o is String)
            {
                id = (string)o;
                if (id == "app_s")
                {
                    previousReadOnly = IsApplicationSourceReadOnly;
                    // The flag is cleared before the browser opens and this method does not set it
                    // back afterwards.
                    IsApplicationSourceReadOnly = false;
                }
                else if (id == "app_t")
                {
                    previousReadOnly = IsApplicationTargetReadOnly;
                    IsApplicationTargetReadOnly = false;
                }
                else if (id == "pkg_s")
                {
                    previousReadOnly = IsPackageSourceReadOnly;
                    IsPackageSourceReadOnly = false;
                }
                else if (id == "pkg_t")
                {
                    previousReadOnly = IsPackageTargetReadOnly;
                    IsPackageTargetReadOnly = false;
                }
                else if (id == "dvr_s")
                {
                    previousReadOnly = IsDriverSourceReadOnly;
                    IsDriverSourceReadOnly = false;
                }
                else if (id == "dvr_t")
                {
                    previousReadOnly = IsDriverTargetReadOnly;
                    IsDriverTargetReadOnly = false;
                }
                else if (id == "dvrpkg_t")
                {
                    previousReadOnly = IsDriverPackageTargetReadOnly;
                    IsDriverPackageTargetReadOnly = false;
                }
                else if (id == "osi_s")
                {
                    previousReadOnly = IsOSIamgeSourceReadOnly;
                    IsOSIamgeSourceReadOnly = false;
                }
                else if (id == "osi_t")
                {
                    previousReadOnly = IsOSImageTargetReadOnly;
                    IsOSImageTargetReadOnly = false;
                }
            }

            // Passes the value the flag had before it was cleared, not the current false.
            OnOpenShareBrowser(id, previousReadOnly);
        }

        /// <summary>
        /// identifier selects which path property receives the result, using the same strings as
        /// OnBrowse; isReadOnly is the field's earlier ReadOnly state.
        /// </summary>
        protected void OnOpenShareBrowser(string identifier, bool isReadOnly)
        {
            ShareBrowser.ShareBrowserWindow shareBrowser = null;
            if (WindowManager.WindowManager.Current != null)
            {
                // With a WindowManager present it goes to the browser; in both constructors the
                // last argument is true exactly when the field was not read-only before.
                shareBrowser = new ShareBrowser.ShareBrowserWindow(WindowManager.WindowManager.Current, true, isReadOnly == false);
            }
            else
            {
                shareBrowser = new ShareBrowser.ShareBrowserWindow(true, isReadOnly == false);
            }
            // Takes the first IContentDialog in the manager's window list as owner;
            // OnOpenFolderDialog instead scans from the end and also requires the owner to be
            // visible.
            Window owner = WindowManager.WindowManager.Current != null ? WindowManager.WindowManager.Current.Windows.FirstOrDefault(w => w is IContentDialog) : null;
            if (owner != null)
            {
                shareBrowser.Owner = owner;
            }

            if (shareBrowser != null)
            {
                // Only a true ShowDialog result writes a path, so cancelling leaves the property
                // as it was.
                if (shareBrowser.ShowDialog() == true)
                {
                    // Each assignment goes through the property setter, which raises
                    // PropertyChanged only if the new path differs.
                    if (identifier == "app_s")
                    {
                        ApplicationSource = shareBrowser.SelectedPath;
                    }
                    else if (identifier == "app_t")
                    {
                        ApplicationTarget = shareBrowser.SelectedPath;
                    }
                    else if (identifier == "pkg_s")
                    {
                        PackageSource = shareBrowser.SelectedPath;
                    }
                    else if (identifier == "pkg_t")
                    {
                        PackageTarget = shareBrowser.SelectedPath;
                    }
                    else if (identifier == "dvr_s")
                    {
                        DriverSource = shareBrowser.SelectedPath;
                    }
                    else if (identifier == "dvr_t")
                    {
                        DriverTarget = shareBrowser.SelectedPath;
                    }
                    else if (identifier == "dvrpkg_t")
                    {
                        DriverPackageTarget = shareBrowser.SelectedPath;
                    }
                    else if (identifier == "osi_s")
                    {
                        OSImageSource = shareBrowser.SelectedPath;
                    }
                    else if (identifier == "osi_t")
                    {
                        OSImageTarget = shareBrowser.SelectedPath;
                    }
                }
            }
        }

        /// <summary>
        /// Handles OpenFolderDialogCommand. The parameter is either a property name or a
        /// two-element array of property name and initial directory; e.g. an array of
        /// "PackageTarget" and a folder unlocks PackageTarget, starts the browser in that folder
        /// and writes the selection to PackageTarget.
        /// </summary>
        protected void OnOpenFolderDialog(object o)
        {
            string property = "";
            string initailDirectory = "";
            bool previousReadOnly = false;
            // A bare string is wrapped as a name with a null directory so both parameter shapes
            // take the same path below.
            if (o is string)
            {
                o = new object[] { o, null };
            }
            if (o is object[])
            {
                // The casts throw InvalidCastException if an element is not a string (null is
                // accepted), and an array with fewer than two elements throws
                // IndexOutOfRangeException.
                property = (string)((object[])o)[0];
                initailDirectory = (string)((object[])o)[1];

                // Unlocks the matching field as OnBrowse does, but keyed by property name rather
                // than by short identifier.
                switch (property)
                {
                    case "ApplicationSource":
                        previousReadOnly = IsApplicationSourceReadOnly;
                        IsApplicationSourceReadOnly = false;
                        break;
                    case "ApplicationTarget":
                        previousReadOnly = IsApplicationTargetReadOnly;
                        IsApplicationTargetReadOnly = false;
                        break;
                    case "PackageSource":
                        previousReadOnly = IsPackageSourceReadOnly;
                        IsPackageSourceReadOnly = false;
                        break;
                    case "PackageTarget":
                        previousReadOnly = IsPackageTargetReadOnly;
                        IsPackageTargetReadOnly = false;
                        break;
                    case "DriverSource":
                        previousReadOnly = IsDriverSourceReadOnly;
                        IsDriverSourceReadOnly = false;
                        break;
                    case "DriverTarget":
                        previousReadOnly = IsDriverTargetReadOnly;
                        IsDriverTargetReadOnly = false;
                        break;
                    case "DriverPackageTarget":
                        previousReadOnly = IsDriverPackageTargetReadOnly;
                        IsDriverPackageTargetReadOnly = false;
                        break;
                    case "OSImageSource":
                        previousReadOnly = IsOSIamgeSourceReadOnly;
                        IsOSIamgeSourceReadOnly = false;
                        break;
                    case "OSImageTarget":
                        previousReadOnly = IsOSImageTargetReadOnly;
                        IsOSImageTargetReadOnly = false;
                        break;
                }
            }

            // The browser is tied to the WindowManager when one exists.
            FolderBrowserWindow browser = null;
            if (WindowManager.WindowManager.Current != null)
            {
                browser = new FolderBrowserWindow(WindowManager.WindowManager.Current);
            }
            else
            {
                browser = new FolderBrowserWindow();
            }

            // A null or empty initial directory leaves the browser on its own default.
            if (String.IsNullOrEmpty(initailDirectory) == false)
            {
                browser.InitialDirecotry = initailDirectory;
            }
            // The owner starts as whatever the browser's constructor set, then is replaced by the
            // last IContentDialog found scanning the manager's window list backwards.
            Window owner = browser.Owner;

            if (WindowManager.WindowManager.Current != null)
            {
                for (int i = WindowManager.WindowManager.Current.Windows.Count - 1; i >= 0; i--)
                {
                    if (WindowManager.WindowManager.Current.Windows[i] is IContentDialog)
                    {
                        owner = WindowManager.WindowManager.Current.Windows[i];
                        break;
                    }
                }
            }
            // A hidden candidate is not assigned, so the browser keeps the owner its constructor
            // gave it.
            if (owner != null && owner.IsVisible)
            {
                browser.Owner = owner;
            }

            if (browser != null)
            {
                // Property names that match no case, including the empty name from an unrecognized
                // parameter, still show the browser, but the selection is discarded.
                if (browser.ShowDialog() == true)
                {
                    string propertyPath = browser.SelectedFolderPath;
                    switch (property)
                    {
                        case "ApplicationSource":
                            ApplicationSource = propertyPath;
                            break;
                        case "ApplicationTarget":
                            ApplicationTarget = propertyPath;
                            break;
                        case "PackageSource":
                            PackageSource = propertyPath;
                            break;
                        case "PackageTarget":
                            PackageTarget = propertyPath;
                            break;
                        case "DriverSource":
                            DriverSource = propertyPath;
                            break;
                        case "DriverTarget":
                            DriverTarget = propertyPath;
                            break;
                        case "DriverPackageTarget":
                            DriverPackageTarget = propertyPath;
                            break;
                        case "OSImageSource":
                            OSImageSource = propertyPath;
                            break;
                        case "OSImageTarget":
                            OSImageTarget = propertyPath;
                            break;
                    }
                }
            }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Puts every setting into a neutral state: copy and overwrite flags off, every field
        /// editable, every path empty. Each assignment goes through its property, so the view hears
        /// about exactly the values that changed.
        /// </summary>
        protected void ResetSettingsPropeties()
        {
            IsApplicationCopyContent = false;
            IsApplicationCopyContentOnlyContentDir = false;
            IsApplicationCopyContentReadOnly = false;
            IsApplicationOverwriteExistingContent = false;
            IsApplicationOverwriteExistingContentReadOnly = false;
            ApplicationSource = "";
            IsApplicationSourceReadOnly = false;
            ApplicationTarget = "";
            IsApplicationTargetReadOnly = false;

            IsPackageCopyContent = false;
            IsPackageCopyContentOnlyContentDir = false;
            IsPackageCopyContentReadOnly = false;
            IsPackageOverwriteExistingContent = false;
            IsPackageOverwriteExistingContentReadOnly = false;
            PackageSource = "";
            IsPackageSourceReadOnly = false;
            PackageTarget = "";
            IsPackageTargetReadOnly = false;

            IsDriverCopyContent = false;
            IsDriverCopyContentOnlyContentDir = false;
            IsDriverCopyContentReadOnly = false;
            IsDriverOverwriteExistingContent = false;
            IsDriverOverwriteExistingContentReadOnly = false;
            DriverSource = "";
            IsDriverSourceReadOnly = false;
            DriverTarget = "";
            IsDriverTargetReadOnly = false;
            DriverPackageTarget = "";
            IsDriverPackageTargetReadOnly = false;

            IsOsImageCopyContent = false;
            IsOsImageCopyContentOnlyContentDir = false;
            IsOsImageCopyContentReadOnly = false;
            IsOsImageOverwriteExistingContent = false;
            IsOsImageOverwriteExistingContentReadOnly = false;
            OSImageSource = "";
            IsOSIamgeSourceReadOnly = false;
            OSImageTarget = "";
            IsOSImageTargetReadOnly = false;
        }

        /// <summary>
        /// Applies a loaded settings file: for each content kind it takes the copy flags, the
        /// overwrite flag, the first source path and the target path, each with its ReadOnly flag.
        /// A null argument or null Settings throws NullReferenceException.
        /// </summary>
        protected void InitMandatorySettingsPropeties(BasicContentData basicContentData)
        {
            IsApplicationCopyContent = basicContentData.Settings.ApplicationCopyContentSettings.IsCopyContent;
            IsApplicationCopyContentOnlyContentDir = basicContentData.Settings.ApplicationCopyContentSettings.IsOnlyContentDirCopy;
            IsApplicationCopyContentReadOnly = basicContentData.Settings.ApplicationCopyContentSettings.IsReadOnly;

            IsApplicationOverwriteExistingContent = basicContentData.Settings.ApplicationOverwriteExistingSettings.IsOverwriteContent;
            IsApplicationOverwriteExistingContentReadOnly = basicContentData.Settings.ApplicationOverwriteExistingSettings.IsReadOnly;

            // Only the first source path is shown; with no paths the source becomes null, which
            // the validators treat like an empty path.
            ApplicationSource = basicContentData.Settings.ApplicationSourcePaths.Paths.Count > 0 ? basicContentData.Settings.ApplicationSourcePaths.Paths[0].Path : null;
            // Trims the loaded list in place to its first entry, so the caller's data is changed:
            // three paths lose index 1 twice and keep only the one shown. Removing at index 1
            // keeps the displayed path at index 0.
            while (basicContentData.Settings.ApplicationSourcePaths.Paths.Count > 1)
            {
                basicContentData.Settings.ApplicationSourcePaths.Paths.RemoveAt(1);
            }

            // The source ReadOnly flag belongs to the whole path list, not to the single path
            // kept.
            IsApplicationSourceReadOnly = basicContentData.Settings.ApplicationSourcePaths.IsReadOnly;
            ApplicationTarget = basicContentData.Settings.ApplicationTargetPath.Path;
            IsApplicationTargetReadOnly = basicContentData.Settings.ApplicationTargetPath.IsReadOnly;

            // Package settings are read from the DeploymentPackage members of the settings.
            IsPackageCopyContent = basicContentData.Settings.DeploymentPackageCopyContentSettings.IsCopyContent;
            IsPackageCopyContentOnlyContentDir = basicContentData.Settings.DeploymentPackageCopyContentSettings.IsOnlyContentDirCopy;
            IsPackageCopyContentReadOnly = basicContentData.Settings.DeploymentPackageCopyContentSettings.IsReadOnly;

            IsPackageOverwriteExistingContent = basicContentData.Settings.DeploymentPackageOverwriteExistingSettings.IsOverwriteContent;
            IsPackageOverwriteExistingContentReadOnly = basicContentData.Settings.DeploymentPackageOverwriteExistingSettings.IsReadOnly;

            PackageSource = basicContentData.Settings.DeploymentPackageSourcePaths.Paths.Count > 0 ? basicContentData.Settings.DeploymentPackageSourcePaths.Paths[0].Path : null;
            while (basicContentData.Settings.DeploymentPackageSourcePaths.Paths.Count > 1)
            {
                basicContentData.Settings.DeploymentPackageSourcePaths.Paths.RemoveAt(1);
            }

            IsPackageSourceReadOnly = basicContentData.Settings.DeploymentPackageSourcePaths.IsReadOnly;
            PackageTarget = basicContentData.Settings.DeploymentPackageTargetPath.Path;
            IsPackageTargetReadOnly = basicContentData.Settings.DeploymentPackageTargetPath.IsReadOnly;

            IsDriverCopyContent = basicContentData.Settings.DriverCopyContentSettings.IsCopyContent;
            IsDriverCopyContentOnlyContentDir = basicContentData.Settings.DriverCopyContentSettings.IsOnlyContentDirCopy;
            IsDriverCopyContentReadOnly = basicContentData.Settings.DriverCopyContentSettings.IsReadOnly;

            IsDriverOverwriteExistingContent = basicContentData.Settings.DriverOverwriteExistingSettings.IsOverwriteContent;
            IsDriverOverwriteExistingContentReadOnly = basicContentData.Settings.DriverOverwriteExistingSettings.IsReadOnly;

            DriverSource = basicContentData.Settings.DriverSourcePaths.Paths.Count > 0 ? basicContentData.Settings.DriverSourcePaths.Paths[0].Path : null;
            while (basicContentData.Settings.DriverSourcePaths.Paths.Count > 1)
            {
                basicContentData.Settings.DriverSourcePaths.Paths.RemoveAt(1);
            }

            IsDriverSourceReadOnly = basicContentData.Settings.DriverSourcePaths.IsReadOnly;
            DriverTarget = basicContentData.Settings.DriverTargetPath.Path;
            IsDriverTargetReadOnly = basicContentData.Settings.DriverTargetPath.IsReadOnly;
            // The driver package target has no source list and no copy or overwrite flags to load.
            DriverPackageTarget = basicContentData.Settings.DriverPackageTargetPath.Path;
            IsDriverPackageTargetReadOnly = basicContentData.Settings.DriverPackageTargetPath.IsReadOnly;

            IsOsImageCopyContent = basicContentData.Settings.OsImageCopyContentSettings.IsCopyContent;
            IsOsImageCopyContentOnlyContentDir = basicContentData.Settings.OsImageCopyContentSettings.IsOnlyContentDirCopy;
            IsOsImageCopyContentReadOnly = basicContentData.Settings.OsImageCopyContentSettings.IsReadOnly;

            IsOsImageOverwriteExistingContent = basicContentData.Settings.OsImageOverwriteExistingSettings.IsOverwriteContent;
            IsOsImageOverwriteExistingContentReadOnly = basicContentData.Settings.OsImageOverwriteExistingSettings.IsReadOnly;

            // Same first-entry rule and in-place trimming as for the other source lists.
            OSImageSource = basicContentData.Settings.OsImageSourcePaths.Paths.Count > 0 ? basicContentData.Settings.OsImageSourcePaths.Paths[0].Path : null;
            while (basicContentData.Settings.OsImageSourcePaths.Paths.Count > 1)
            {
                basicContentData.Settings.OsImageSourcePaths.Paths.RemoveAt(1);
            }

            IsOSIamgeSourceReadOnly = basicContentData.Settings.OsImageSourcePaths.IsReadOnly;
            OSImageTarget = basicContentData.Settings.OsImageTargetPath.Path;
            IsOSImageTargetReadOnly = basicContentData.Settings.OsImageTargetPath.IsReadOnly;
        }
        #endregion

        #region dialog interaction

        #region Events
        /// <summary>
        /// Raised by Close with this view model as sender.
        /// </summary>
        public event EventHandler Closed;
        #endregion

        #region protected methods
        /// <summary>
        /// Passes null rather than EventArgs.Empty, so handlers must not read the event args; with
        /// no subscribers nothing happens.
        /// </summary>
        protected void Close()
        {
            if(Closed != null)
            {
                Closed(this, null);
            }
        }
        #endregion

        #endregion

        #region event handler
        /// <summary>
        /// The first five commands are created on first read and wrap a method of this class or of
        /// SettingsChooser; a setter replaces the cached command, and setting null makes the next
        /// read create a fresh one.
        /// </summary>
        private ICommand m_browseCommand = null;
        public ICommand BrowseCommand
        {
            get
            {
                if (m_browseCommand == null)
                {
                    // Routes the command parameter straight to OnBrowse, so the view passes one of
                    // its identifiers as the CommandParameter.
                    m_browseCommand = new RelayCommand(new Action<object>(OnBrowse));
                }

                return m_browseCommand;
            }
            set { m_browseCommand = value; }
        }

        private ICommand m_openFileDialogCommand = null;
        public ICommand OpenFileDialogCommand
        {
            get
            {
                if (m_openFileDialogCommand == null)
                {
                    // Wraps the chooser's handler; SettingsChooser is assigned in the constructor,
                    // so it exists by the time this getter runs.
                    m_openFileDialogCommand = new RelayCommand(new Action<object>(SettingsChooser.OnOpenFileDialog));
                }

                return m_openFileDialogCommand;
            }
            set { m_openFileDialogCommand = value; }
        }

        private ICommand m_openFolderDialogCommand = null;
        public ICommand OpenFolderDialogCommand
        {
            get
            {
                if (m_openFolderDialogCommand == null)
                {
                    // The CommandParameter is passed unchanged to OnOpenFolderDialog, as a
                    // property name or as a name and directory pair.
                    m_openFolderDialogCommand = new RelayCommand(new Action<object>(OnOpenFolderDialog));
                }

                return m_openFolderDialogCommand;
            }
            set { m_openFolderDialogCommand = value; }
        }

        private ICommand m_loadSettingsCommand = null;
        public ICommand LoadSettingsCommand
        {
            get
            {
                if (m_loadSettingsCommand == null)
                {
                    // Loading goes through the chooser, which was handed
                    // InitMandatorySettingsPropeties as its loaded-data callback in the
                    // constructor.
                    m_loadSettingsCommand = new RelayCommand(new Action<object>(SettingsChooser.OnLoadSettings));
                }

                return m_loadSettingsCommand;
            }
            set { m_loadSettingsCommand = value; }
        }

        private ICommand m_saveSettingsCommand = null;
        public ICommand SaveSettingsCommand
        {
            get
            {
                if (m_saveSettingsCommand == null)
                {
                    // Saving goes through the chooser, whose provider callback first runs
                    // UpdateContentSettings and then returns m_contentData.
                    m_saveSettingsCommand = new RelayCommand(new Action<object>(SettingsChooser.OnSaveSettings));
                }

                return m_saveSettingsCommand;
            }
            set { m_saveSettingsCommand = value; }
        }

        /// <summary>
        /// Ok, Action, Cancel, Previous and Next have no default command here: they stay null until
        /// a derived dialog or another caller assigns them.
        /// </summary>
        private ICommand m_okCommand = null;
        public ICommand OkCommand
        {
            get { return m_okCommand; }
            set { m_okCommand = value; }
        }

        private ICommand m_actionCommand = null;
        public ICommand ActionCommand
        {
            get { return m_actionCommand; }
            set { m_actionCommand = value; }
        }

        private ICommand m_cancelCommand = null;
        public ICommand CancelCommand
        {
            get { return m_cancelCommand; }
            set { m_cancelCommand = value; }
        }

        private ICommand m_previousCommand = null;
        public ICommand PreviousCommand
        {
            get { return m_previousCommand; }
            set { m_previousCommand = value; }
        }

        private ICommand m_nextCommand = null;
        public ICommand NextCommand
        {
            get { return m_nextCommand; }
            set { m_nextCommand = value; }
        }
        #endregion
    }
}
