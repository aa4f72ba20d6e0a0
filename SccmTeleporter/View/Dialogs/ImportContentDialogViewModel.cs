/*
 * Edits the settings for importing exported SCCM content into the connected site and starts the
 * import. Almost every public property reads and writes one shared ImportContentData object, and
 * ApplyImportContentData swaps that object and resolves the picked collections and copy behaviors
 * again. Opening the first page runs ShowSummary, which updates the content settings, builds the
 * object, path and setting summaries, flattens the object rows into ObjectSummary, validates, and
 * then sets IsSummary. The Ok command is enabled only when every listed path is accessible,
 * validation found no errors and there are items; OKAction then hands the settings to SccmModel,
 * runs the import and closes the dialog. The nested SummaryData, SummaryDetailsData and
 * PathSummaryData classes are the rows the summary binds to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using FuncLib;
using Microsoft.Win32;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter;
using weldeDor.sccmTeleporter.Model;
using weldeDor.sccmTeleporter.View.Dialogs;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
  /// <summary>
  /// Dialog view model with seven pages (summary, naming, folders, content, collections,
  /// deployments, options); the settings live in m_importContentData and the content to import
  /// comes from the base class (ContentList, ObjectTypes, Contains* flags).
  /// </summary>
  public class ImportContentDialogViewModel : BasicContentDialogViewModel
  {
    /// <summary>
    /// The settings object every pass-through property uses; it is replaced only in
    /// ApplyImportContentData, which also assigns it to the base m_contentData so both refer to the
    /// same instance.
    /// </summary>
    private ImportContentData m_importContentData;
    /// <summary>
    /// Starts true and is switched by OnBack (false), OnNext (true) and by leaving the first page
    /// (false).
    /// </summary>
    private bool m_isSummary = true;
    /// <summary>
    /// The distinct messages from the last ValidateSettings run; any entry disables IsOkEnabled.
    /// </summary>
    private List<string> m_validationErrorList = new List<string>();

    /// <summary>
    /// The collection dialog opened last; ShowCollectionDialog overwrites it on each round, so
    /// OnShowCollectionDialog closes the second dialog when a device and a user collection are
    /// picked in turn.
    /// </summary>
    private RadWindow m_collectionDialog;

    #region duration consts
    private int m_applicationSccmImportDuration = 25;
    private int m_packageSccmImportDuration = 25;
    private int m_driverSccmImportDuration = 25;
    private int m_osPackageSccmImportDuration = 25;
    private int m_tasksequenceSccmImportDuration = 25;
    private int m_driverPackageDriverImportDurationAdd = 25;
    #endregion Duration consts

    /// <summary>
    /// Created lazily by CheckPathRights, holding one connection per UNC path that needs other
    /// credentials; OKAction disposes each entry after the import.
    /// </summary>
    private List<NetworkConnection> m_networkConnectionList;

    /// <summary>
    /// The picked limiting collections are kept here as objects for the combo boxes, while
    /// ImportContentData stores only their Id; ApplyImportContentData maps the stored Id back to an
    /// object from DeviceCollections or UserCollections.
    /// </summary>
    private SccmCollection m_selectedApplicationDeviceLimitToCollection;

    private SccmCollection m_selectedApplicationUserLimitToCollection;

    private SccmCollection m_selectedPackageDeviceLimitToCollection;

    private SccmCollection m_selectedPackageUserLimitToCollection;

    private SccmCollection m_selectedTasksequenceDeviceLimitToCollection;

    private SccmCollection m_selectedTaskSequenceUserLimitToCollection;

    private SccmCollection m_selectedUserCollectionLimitToCollection;

    private SccmCollection m_selectedDeviceLimitToCollection;

    /// <summary>
    /// The picked copy behavior per content type; its setter turns the behavior into the base
    /// IsXxxCopyContent flag, and ApplyImportContentData maps that flag back to an entry of
    /// CopyBehaviorList.
    /// </summary>
    private CopyBehavior m_selectedApplicationCopyBehavior;

    private CopyBehavior m_selectedPackageCopyBehavior;

    private CopyBehavior m_selectedDriverCopyBehavior;

    private CopyBehavior m_selectedOsImageCopyBehavior;

    /// <summary>
    /// Assigning goes through ApplyImportContentData, so a new settings object also refreshes the
    /// site lists, the selections and every binding.
    /// </summary>
    public ImportContentData ImportContentData
    {
      get { return m_importContentData; }
      set { ApplyImportContentData(value); }
    }

    /// <summary>
    /// Like the other folder properties, it keeps no state of its own; its name must equal an
    /// identifier passed to the folder browser command plus "SccmFolder", since
    /// OpenSccmFolderBrowserDialog sets it by reflection.
    /// </summary>
    public SCCM.Automation.Filter.SccmFolder ApplicationSccmFolder
    {
      get { return ImportContentData.ApplicationSccmFolder; }
      set
      {
        ImportContentData.ApplicationSccmFolder = value;
        OnPropertyChanged(() => ApplicationSccmFolder);
      }
    }

    /// <summary>
    /// The read-only and pattern properties of each type forward to ImportContentData under the
    /// same name and raise only their own change notification.
    /// </summary>
    public bool IsApplicationSccmFolderReadOnly
    {
      get { return ImportContentData.IsApplicationSccmFolderReadOnly; }
      set
      {
        ImportContentData.IsApplicationSccmFolderReadOnly = value;
        OnPropertyChanged(() => IsApplicationSccmFolderReadOnly);
      }
    }

    public string ApplicationSccmFolderPattern
    {
      get { return ImportContentData.ApplicationSccmFolderPattern; }
      set
      {
        ImportContentData.ApplicationSccmFolderPattern = value;
        OnPropertyChanged(() => ApplicationSccmFolderPattern);
      }
    }

    public bool IsApplicationSccmFolderPatternReadOnly
    {
      get { return ImportContentData.IsApplicationSccmFolderPatternReadOnly; }
      set
      {
        ImportContentData.IsApplicationSccmFolderPatternReadOnly = value;
        OnPropertyChanged(() => IsApplicationSccmFolderPatternReadOnly);
      }
    }

    public SCCM.Automation.Filter.SccmFolder PackageSccmFolder
    {
      get { return ImportContentData.PackageSccmFolder; }
      set
      {
        ImportContentData.PackageSccmFolder = value;
        OnPropertyChanged(() => PackageSccmFolder);
      }
    }

    public bool IsPackageSccmFolderReadOnly
    {
      get { return ImportContentData.IsPackageSccmFolderReadOnly; }
      set
      {
        ImportContentData.IsPackageSccmFolderReadOnly = value;
        OnPropertyChanged(() => IsPackageSccmFolderReadOnly);
      }
    }

    public string PackageSccmFolderPattern
    {
      get { return ImportContentData.PackageSccmFolderPattern; }
      set
      {
        ImportContentData.PackageSccmFolderPattern = value;
        OnPropertyChanged(() => PackageSccmFolderPattern);
      }
    }

    public bool IsPackageSccmFolderPatternReadOnly
    {
      get { return ImportContentData.IsPackageSccmFolderPatternReadOnly; }
      set
      {
        ImportContentData.IsPackageSccmFolderPatternReadOnly = value;
        OnPropertyChanged(() => IsPackageSccmFolderPatternReadOnly);
      }
    }

    public SCCM.Automation.Filter.SccmFolder DriverSccmFolder
    {
      get { return ImportContentData.DriverSccmFolder; }
      set
      {
        ImportContentData.DriverSccmFolder = value;
        OnPropertyChanged(() => DriverSccmFolder);
      }
    }

    public bool IsDriverSccmFolderReadOnly
    {
      get { return ImportContentData.IsDriverSccmFolderReadOnly; }
      set
      {
        ImportContentData.IsDriverSccmFolderReadOnly = value;
        OnPropertyChanged(() => IsDriverSccmFolderReadOnly);
      }
    }

    public string DriverSccmFolderPattern
    {
      get { return ImportContentData.DriverSccmFolderPattern; }
      set
      {
        ImportContentData.DriverSccmFolderPattern = value;
        OnPropertyChanged(() => DriverSccmFolderPattern);
      }
    }

    public bool IsDriverSccmFolderPatternReadOnly
    {
      get { return ImportContentData.IsDriverSccmFolderPatternReadOnly; }
      set
      {
        ImportContentData.IsDriverSccmFolderPatternReadOnly = value;
        OnPropertyChanged(() => IsDriverSccmFolderPatternReadOnly);
      }
    }

    public SCCM.Automation.Filter.SccmFolder DriverPackageSccmFolder
    {
      get { return ImportContentData.DriverPackageSccmFolder; }
      set
      {
        ImportContentData.DriverPackageSccmFolder = value;
        OnPropertyChanged(() => DriverPackageSccmFolder);
      }
    }

    public bool IsDriverPackageSccmFolderReadOnly
    {
      get { return ImportContentData.IsDriverPackageSccmFolderReadOnly; }
      set
      {
        ImportContentData.IsDriverPackageSccmFolderReadOnly = value;
        OnPropertyChanged(() => IsDriverPackageSccmFolderReadOnly);
      }
    }

    public string DriverPackageSccmFolderPattern
    {
      get { return ImportContentData.DriverPackageSccmFolderPattern; }
      set
      {
        ImportContentData.DriverPackageSccmFolderPattern = value;
        OnPropertyChanged(() => DriverPackageSccmFolderPattern);
      }
    }

    public bool IsDriverPackageSccmFolderPatternReadOnly
    {
      get { return ImportContentData.IsDriverPackageSccmFolderPatternReadOnly; }
      set
      {
        ImportContentData.IsDriverPackageSccmFolderPatternReadOnly = value;
        OnPropertyChanged(() => IsDriverPackageSccmFolderPatternReadOnly);
      }
    }

    public SCCM.Automation.Filter.SccmFolder OSImageSccmFolder
    {
      get { return ImportContentData.OSImageSccmFolder; }
      set
      {
        ImportContentData.OSImageSccmFolder = value;
        OnPropertyChanged(() => OSImageSccmFolder);
      }
    }

    public bool IsOSImageSccmFolderReadOnly
    {
      get { return ImportContentData.IsOSImageSccmFolderReadOnly; }
      set
      {
        ImportContentData.IsOSImageSccmFolderReadOnly = value;
        OnPropertyChanged(() => IsOSImageSccmFolderReadOnly);
      }
    }

    public string OSImageSccmFolderPattern
    {
      get { return ImportContentData.OSImageSccmFolderPattern; }
      set
      {
        ImportContentData.OSImageSccmFolderPattern = value;
        OnPropertyChanged(() => OSImageSccmFolderPattern);
      }
    }

    public bool IsOSImageSccmFolderPatternReadOnly
    {
      get { return ImportContentData.IsOSImageSccmFolderPatternReadOnly; }
      set
      {
        ImportContentData.IsOSImageSccmFolderPatternReadOnly = value;
        OnPropertyChanged(() => IsOSImageSccmFolderPatternReadOnly);
      }
    }

    public SCCM.Automation.Filter.SccmFolder TasksequenceSccmFolder
    {
      get { return ImportContentData.TasksequenceSccmFolder; }
      set
      {
        ImportContentData.TasksequenceSccmFolder = value;
        OnPropertyChanged(() => TasksequenceSccmFolder);
      }
    }

    public bool IsTasksequenceSccmFolderReadOnly
    {
      get { return ImportContentData.IsTasksequenceSccmFolderReadOnly; }
      set
      {
        ImportContentData.IsTasksequenceSccmFolderReadOnly = value;
        OnPropertyChanged(() => IsTasksequenceSccmFolderReadOnly);
      }
    }

    public string TasksequenceSccmFolderPattern
    {
      get { return ImportContentData.TasksequenceSccmFolderPattern; }
      set
      {
        ImportContentData.TasksequenceSccmFolderPattern = value;
        OnPropertyChanged(() => TasksequenceSccmFolderPattern);
      }
    }

    public bool IsTasksequenceSccmFolderPatternReadOnly
    {
      get { return ImportContentData.IsTasksequenceSccmFolderPatternReadOnly; }
      set
      {
        ImportContentData.IsTasksequenceSccmFolderPatternReadOnly = value;
        OnPropertyChanged(() => IsTasksequenceSccmFolderPatternReadOnly);
      }
    }

    public SCCM.Automation.Filter.SccmFolder DeviceCollectionSccmFolder
    {
      get { return ImportContentData.DeviceCollectionSccmFolder; }
      set
      {
        ImportContentData.DeviceCollectionSccmFolder = value;
        OnPropertyChanged(() => DeviceCollectionSccmFolder);
      }
    }

    public bool IsDeviceCollectionSccmFolderReadOnly
    {
      get { return ImportContentData.IsDeviceCollectionSccmFolderReadOnly; }
      set
      {
        ImportContentData.IsDeviceCollectionSccmFolderReadOnly = value;
        OnPropertyChanged(() => IsDeviceCollectionSccmFolderReadOnly);
      }
    }

    public string DeviceCollectionSccmFolderPattern
    {
      get { return ImportContentData.DeviceCollectionSccmFolderPattern; }
      set
      {
        ImportContentData.DeviceCollectionSccmFolderPattern = value;
        OnPropertyChanged(() => DeviceCollectionSccmFolderPattern);
      }
    }

    public bool IsDeviceCollectionSccmFolderPatternReadOnly
    {
      get { return ImportContentData.IsDeviceCollectionSccmFolderPatternReadOnly; }
      set
      {
        ImportContentData.IsDeviceCollectionSccmFolderPatternReadOnly = value;
        OnPropertyChanged(() => IsDeviceCollectionSccmFolderPatternReadOnly);
      }
    }

    public SCCM.Automation.Filter.SccmFolder UserCollectionSccmFolder
    {
      get { return ImportContentData.UserCollectionSccmFolder; }
      set
      {
        ImportContentData.UserCollectionSccmFolder = value;
        OnPropertyChanged(() => UserCollectionSccmFolder);
      }
    }

    public bool IsUserCollectionSccmFolderReadOnly
    {
      get { return ImportContentData.IsUserCollectionSccmFolderReadOnly; }
      set
      {
        ImportContentData.IsUserCollectionSccmFolderReadOnly = value;
        OnPropertyChanged(() => IsUserCollectionSccmFolderReadOnly);
      }
    }

    public string UserCollectionSccmFolderPattern
    {
      get { return ImportContentData.UserCollectionSccmFolderPattern; }
      set
      {
        ImportContentData.UserCollectionSccmFolderPattern = value;
        OnPropertyChanged(() => UserCollectionSccmFolderPattern);
      }
    }

    public bool IsUserCollectionSccmFolderPatternReadOnly
    {
      get { return ImportContentData.IsUserCollectionSccmFolderPatternReadOnly; }
      set
      {
        ImportContentData.IsUserCollectionSccmFolderPatternReadOnly = value;
        OnPropertyChanged(() => IsUserCollectionSccmFolderPatternReadOnly);
      }
    }

    public SCCM.Automation.Filter.SccmFolder ApplicationUserCollectionSccmFolder
    {
      get { return ImportContentData.ApplicationUserCollectionSccmFolder; }
      set
      {
        ImportContentData.ApplicationUserCollectionSccmFolder = value;
        OnPropertyChanged(() => ApplicationUserCollectionSccmFolder);
      }
    }

    /// <summary>
    /// The view model name ApplicationUserSccmCollectionFolderPattern differs from the underlying
    /// ApplicationUserCollectionSccmFolderPattern, so bindings must use this name.
    /// </summary>
    public string ApplicationUserSccmCollectionFolderPattern
    {
      get { return ImportContentData.ApplicationUserCollectionSccmFolderPattern; }
      set
      {
        ImportContentData.ApplicationUserCollectionSccmFolderPattern = value;
        OnPropertyChanged(() => ApplicationUserSccmCollectionFolderPattern);
      }
    }

    /// <summary>
    /// Set by reflection when the folder browser is opened with the identifier
    /// "ApplicationDeviceCollection", which OpenSccmFolderBrowserDialog maps to a device collection
    /// folder type.
    /// </summary>
    public SCCM.Automation.Filter.SccmFolder ApplicationDeviceCollectionSccmFolder
    {
      get { return ImportContentData.ApplicationDeviceCollectionSccmFolder; }
      set
      {
        ImportContentData.ApplicationDeviceCollectionSccmFolder = value;
        OnPropertyChanged(() => ApplicationDeviceCollectionSccmFolder);
      }
    }

    public string ApplicationDeviceSccmCollectionFolderPattern
    {
      get { return ImportContentData.ApplicationDeviceCollectionSccmFolderPattern; }
      set
      {
        ImportContentData.ApplicationDeviceCollectionSccmFolderPattern = value;
        OnPropertyChanged(() => ApplicationDeviceSccmCollectionFolderPattern);
      }
    }

    public SCCM.Automation.Filter.SccmFolder PackageUserCollectionSccmFolder
    {
      get { return ImportContentData.PackageUserCollectionSccmFolder; }
      set
      {
        ImportContentData.PackageUserCollectionSccmFolder = value;
        OnPropertyChanged(() => PackageUserCollectionSccmFolder);
      }
    }

    public string PackageUserCollectionSccmFolderPattern
    {
      get { return ImportContentData.PackageUserCollectionSccmFolderPattern; }
      set
      {
        ImportContentData.PackageUserCollectionSccmFolderPattern = value;
        OnPropertyChanged(() => PackageUserCollectionSccmFolderPattern);
      }
    }

    public SCCM.Automation.Filter.SccmFolder PackageDeviceCollectionSccmFolder
    {
      get { return ImportContentData.PackageDeviceCollectionSccmFolder; }
      set
      {
        ImportContentData.PackageDeviceCollectionSccmFolder = value;
        OnPropertyChanged(() => PackageDeviceCollectionSccmFolder);
      }
    }

    public string PackageDeviceCollectionSccmFolderPattern
    {
      get { return ImportContentData.PackageDeviceCollectionSccmFolderPattern; }
      set
      {
        ImportContentData.PackageDeviceCollectionSccmFolderPattern = value;
        OnPropertyChanged(() => PackageDeviceCollectionSccmFolderPattern);
      }
    }

    public SCCM.Automation.Filter.SccmFolder TasksequenceUserCollectionSccmFolder
    {
      get { return ImportContentData.TasksequenceUserCollectionSccmFolder; }
      set
      {
        ImportContentData.TasksequenceUserCollectionSccmFolder = value;
        OnPropertyChanged(() => TasksequenceUserCollectionSccmFolder);
      }
    }

    public string TasksequenceUserCollectionSccmFolderPattern
    {
      get { return ImportContentData.TasksequenceUserCollectionSccmFolderPattern; }
      set
      {
        ImportContentData.TasksequenceUserCollectionSccmFolderPattern = value;
        OnPropertyChanged(() => TasksequenceUserCollectionSccmFolderPattern);
      }
    }

    public SCCM.Automation.Filter.SccmFolder TasksequenceDeviceCollectionSccmFolder
    {
      get { return ImportContentData.TasksequenceDeviceCollectionSccmFolder; }
      set
      {
        ImportContentData.TasksequenceDeviceCollectionSccmFolder = value;
        OnPropertyChanged(() => TasksequenceDeviceCollectionSccmFolder);
      }
    }

    public string TasksequenceDeviceCollectionSccmFolderPattern
    {
      get { return ImportContentData.TasksequenceDeviceCollectionSccmFolderPattern; }
      set
      {
        ImportContentData.TasksequenceDeviceCollectionSccmFolderPattern = value;
        OnPropertyChanged(() => TasksequenceDeviceCollectionSccmFolderPattern);
      }
    }

    public bool IsCollectionSccmFolderReadOnly
    {
      get { return ImportContentData.IsCollectionSccmFolderReadOnly; }
      set
      {
        ImportContentData.IsCollectionSccmFolderReadOnly = value;
        OnPropertyChanged(() => IsCollectionSccmFolderReadOnly);
      }
    }

    public bool IsCollectionSccmFolderPatternReadOnly
    {
      get { return ImportContentData.IsCollectionSccmFolderPatternReadOnly; }
      set
      {
        ImportContentData.IsCollectionSccmFolderPatternReadOnly = value;
        OnPropertyChanged(() => IsCollectionSccmFolderPatternReadOnly);
      }
    }

    /// <summary>
    /// Also notifies IsImportApplicationCollectionMembersEnabled because that value depends on this
    /// flag.
    /// </summary>
    public bool IsImportApplicationDeployments
    {
      get { return ImportContentData.IsImportApplicationDeployments; }
      set
      {
        ImportContentData.IsImportApplicationDeployments = value;
        OnPropertyChanged(() => IsImportApplicationDeployments);
        OnPropertyChanged(() => IsImportApplicationCollectionMembersEnabled);
      }
    }

    /// <summary>
    /// True only when deployments and collection members are both on; for example deployments on
    /// and members off gives false.
    /// </summary>
    public bool IsImportApplicationCollectionMembersEnabled
    {
      get { return ImportContentData.IsImportApplicationDeployments & ImportContentData.IsImportApplicationCollectionMembers; }
    }

    public bool IsImportApplicationCollectionMembers
    {
      get { return ImportContentData.IsImportApplicationCollectionMembers; }
      set
      {
        ImportContentData.IsImportApplicationCollectionMembers = value;
        OnPropertyChanged(() => IsImportApplicationCollectionMembers);
        OnPropertyChanged(() => IsImportApplicationCollectionMembersEnabled);
      }
    }

    /// <summary>
    /// Notifies the derived IsImportPackageCollectionMembersEnabled as well, matching
    /// IsImportPackageDeployments.
    /// </summary>
    public bool IsImportPackageCollectionMembers
    {
      get { return ImportContentData.IsImportPackageCollectionMembers; }
      set
      {
        ImportContentData.IsImportPackageCollectionMembers = value;
        OnPropertyChanged(() => IsImportPackageCollectionMembers);
        OnPropertyChanged(() => IsImportPackageCollectionMembersEnabled);
      }
    }

    public bool IsImportApplicationCollectionIncludeRules
    {
      get { return ImportContentData.IsImportApplicationCollectionIncludeRules; }
      set
      {
        ImportContentData.IsImportApplicationCollectionIncludeRules = value;
        OnPropertyChanged(() => IsImportApplicationCollectionIncludeRules);
      }
    }

    public bool IsImportApplicationCollectionExcludeRules
    {
      get { return ImportContentData.IsImportApplicationCollectionExcludeRules; }
      set
      {
        ImportContentData.IsImportApplicationCollectionExcludeRules = value;
        OnPropertyChanged(() => IsImportApplicationCollectionExcludeRules);
      }
    }

    public bool IsImportApplicationCollectionQueryRules
    {
      get { return ImportContentData.IsImportApplicationCollectionQueryRules; }
      set
      {
        ImportContentData.IsImportApplicationCollectionQueryRules = value;
        OnPropertyChanged(() => IsImportApplicationCollectionQueryRules);
      }
    }

    /// <summary>
    /// Turning package deployments off also changes IsImportPackageCollectionMembersEnabled, so it
    /// is notified here too.
    /// </summary>
    public bool IsImportPackageDeployments
    {
      get { return ImportContentData.IsImportPackageDeployments; }
      set
      {
        ImportContentData.IsImportPackageDeployments = value;
        OnPropertyChanged(() => IsImportPackageDeployments);
        OnPropertyChanged(() => IsImportPackageCollectionMembersEnabled);
      }
    }

    /// <summary>
    /// Same rule as for applications: both the package deployment flag and the package member flag
    /// must be set.
    /// </summary>
    public bool IsImportPackageCollectionMembersEnabled
    {
      get { return ImportContentData.IsImportPackageDeployments & ImportContentData.IsImportPackageCollectionMembers; }
    }

    public bool IsImportTasksequenceDeployments
    {
      get { return ImportContentData.IsImportTasksequenceDeployments; }
      set
      {
        ImportContentData.IsImportTasksequenceDeployments = value;
        OnPropertyChanged(() => IsImportTasksequenceDeployments);
      }
    }

    public bool IsImportApplicationLimitingToCollection
    {
      get { return ImportContentData.IsImportApplicationLimitingToCollection; }
      set
      {
        ImportContentData.IsImportApplicationLimitingToCollection = value;
        OnPropertyChanged(() => IsImportApplicationLimitingToCollection);
      }
    }

    public bool IsImportPackagetLimitingToCollection
    {
      get { return ImportContentData.IsImportPackagetLimitingToCollection; }
      set
      {
        ImportContentData.IsImportPackagetLimitingToCollection = value;
        OnPropertyChanged(() => IsImportPackagetLimitingToCollection);
      }
    }

    public bool IsImportPackageCollectionIncludeRules
    {
      get { return ImportContentData.IsImportPackageCollectionIncludeRules; }
      set
      {
        ImportContentData.IsImportPackageCollectionIncludeRules = value;
        OnPropertyChanged(() => IsImportPackageCollectionIncludeRules);
      }
    }

    public bool IsImportPackageCollectionExcludeRules
    {
      get { return ImportContentData.IsImportPackageCollectionExcludeRules; }
      set
      {
        ImportContentData.IsImportPackageCollectionExcludeRules = value;
        OnPropertyChanged(() => IsImportPackageCollectionExcludeRules);
      }
    }

    public bool IsImportPackageCollectionQueryRules
    {
      get { return ImportContentData.IsImportPackageCollectionQueryRules; }
      set
      {
        ImportContentData.IsImportPackageCollectionQueryRules = value;
        OnPropertyChanged(() => IsImportPackageCollectionQueryRules);
      }
    }

    public bool IsImportTasksequenceLimitingToCollection
    {
      get { return ImportContentData.IsImportTasksequenceLimitingToCollection; }
      set
      {
        ImportContentData.IsImportTasksequenceLimitingToCollection = value;
        OnPropertyChanged(() => IsImportTasksequenceLimitingToCollection);
      }
    }

    public bool IsImportUserCollectionLimitingToCollection
    {
      get { return ImportContentData.IsImportUserCollectionLimitingToCollection; }
      set
      {
        ImportContentData.IsImportUserCollectionLimitingToCollection = value;
        OnPropertyChanged(() => IsImportUserCollectionLimitingToCollection);
      }
    }

    public bool IsImportUserCollectionIncludeRules
    {
      get { return ImportContentData.IsImportUserCollectionIncludeRules; }
      set
      {
        ImportContentData.IsImportUserCollectionIncludeRules = value;
        OnPropertyChanged(() => IsImportUserCollectionIncludeRules);
      }
    }

    public bool IsImportUserCollectionExcludeRules
    {
      get { return ImportContentData.IsImportUserCollectionExcludeRules; }
      set
      {
        ImportContentData.IsImportUserCollectionExcludeRules = value;
        OnPropertyChanged(() => IsImportUserCollectionExcludeRules);
      }
    }

    public bool IsImportUserCollectionQueryRules
    {
      get { return ImportContentData.IsImportUserCollectionQueryRules; }
      set
      {
        ImportContentData.IsImportUserCollectionQueryRules = value;
        OnPropertyChanged(() => IsImportUserCollectionQueryRules);
      }
    }

    public bool IsImportUserCollectionDirectRules
    {
      get { return ImportContentData.IsImportUserCollectionDirectRules; }
      set
      {
        ImportContentData.IsImportUserCollectionDirectRules = value;
        OnPropertyChanged(() => IsImportUserCollectionDirectRules);
      }
    }

    public bool IsImportDeviceCollectionLimitingToCollection
    {
      get { return ImportContentData.IsImportDeviceCollectionLimitingToCollection; }
      set
      {
        ImportContentData.IsImportDeviceCollectionLimitingToCollection = value;
        OnPropertyChanged(() => IsImportDeviceCollectionLimitingToCollection);
      }
    }

    public bool IsImportDeviceCollectionIncludeRules
    {
      get { return ImportContentData.IsImportDeviceCollectionIncludeRules; }
      set
      {
        ImportContentData.IsImportDeviceCollectionIncludeRules = value;
        OnPropertyChanged(() => IsImportDeviceCollectionIncludeRules);
      }
    }

    public bool IsImportDeviceCollectionExcludeRules
    {
      get { return ImportContentData.IsImportDeviceCollectionExcludeRules; }
      set
      {
        ImportContentData.IsImportDeviceCollectionExcludeRules = value;
        OnPropertyChanged(() => IsImportDeviceCollectionExcludeRules);
      }
    }

    public bool IsImportDeviceCollectionQueryRules
    {
      get { return ImportContentData.IsImportDeviceCollectionQueryRules; }
      set
      {
        ImportContentData.IsImportDeviceCollectionQueryRules = value;
        OnPropertyChanged(() => IsImportDeviceCollectionQueryRules);
      }
    }

    public bool IsImportDeviceCollectionDirectRules
    {
      get { return ImportContentData.IsImportDeviceCollectionDirectRules; }
      set
      {
        ImportContentData.IsImportDeviceCollectionDirectRules = value;
        OnPropertyChanged(() => IsImportDeviceCollectionDirectRules);
      }
    }

    public bool IsImportApplicationSupersedence
    {
      get { return ImportContentData.IsImportApplicationSupersedence; }
      set
      {
        ImportContentData.IsImportApplicationSupersedence = value;
        OnPropertyChanged(() => IsImportApplicationSupersedence);
      }
    }

    public bool IsImportScriptWithHeigherVersion
    {
      get { return ImportContentData.IsImportScriptWithHeigherVersion; }
      set
      {
        ImportContentData.IsImportScriptWithHeigherVersion = value;
        OnPropertyChanged(() => IsImportScriptWithHeigherVersion);
      }
    }

    public bool IsImportScriptAutoApprove
    {
      get { return ImportContentData.IsImportScriptAutoApprove; }
      set
      {
        ImportContentData.IsImportScriptAutoApprove = value;
        OnPropertyChanged(() => IsImportScriptAutoApprove);
      }
    }

    /// <summary>
    /// When connected, ApplyImportContentData fills this from the site; it is the list the device
    /// limiting collection lookups search by Id.
    /// </summary>
    public ObservableCollection<SccmCollection> DeviceCollections
    {
      get { return ImportContentData.DeviceCollections; }
      set
      {
        ImportContentData.DeviceCollections = value;
        OnPropertyChanged(() => DeviceCollections);
      }
    }

    /// <summary>
    /// The setter stores the object and writes only its Id into the settings, or null when the
    /// selection is cleared, so saved settings carry the Id alone.
    /// </summary>
    public SccmCollection SelectedApplicationDeviceLimitToCollection
    {
      get { return m_selectedApplicationDeviceLimitToCollection; }
      set
      {
        m_selectedApplicationDeviceLimitToCollection = value;
        ImportContentData.ApplicationDeviceLimitToCollectionId = value?.Id;
        OnPropertyChanged(() => SelectedApplicationDeviceLimitToCollection);
      }
    }

    public SccmCollection SelectedPackageDeviceLimitToCollection
    {
      get { return m_selectedPackageDeviceLimitToCollection; }
      set
      {
        m_selectedPackageDeviceLimitToCollection = value;
        ImportContentData.PackageDeviceLimitToCollectionId = value?.Id;
        OnPropertyChanged(() => SelectedPackageDeviceLimitToCollection);
      }
    }

    public SccmCollection SelectedTasksequenceDeviceLimitToCollection
    {
      get { return m_selectedTasksequenceDeviceLimitToCollection; }
      set
      {
        m_selectedTasksequenceDeviceLimitToCollection = value;
        ImportContentData.TasksequenceDeviceLimitToCollectionId = value?.Id;
        OnPropertyChanged(() => SelectedTasksequenceDeviceLimitToCollection);
      }
    }

    /// <summary>
    /// Filled from the site in ApplyImportContentData like DeviceCollections; the user limiting
    /// collection selections are resolved against it.
    /// </summary>
    public ObservableCollection<SccmCollection> UserCollections
    {
      get { return ImportContentData.UserCollections; }
      set
      {
        ImportContentData.UserCollections = value;
        OnPropertyChanged(() => UserCollections);
      }
    }

    public SccmCollection SelectedApplicationUserLimitToCollection
    {
      get { return m_selectedApplicationUserLimitToCollection; }
      set
      {
        m_selectedApplicationUserLimitToCollection = value;
        ImportContentData.ApplicationUserLimitToCollectionId = value?.Id;
        OnPropertyChanged(() => SelectedApplicationUserLimitToCollection);
      }
    }

    public SccmCollection SelectedPackageUserLimitToCollection
    {
      get { return m_selectedPackageUserLimitToCollection; }
      set
      {
        m_selectedPackageUserLimitToCollection = value;
        ImportContentData.PackageUserLimitToCollectionId = value?.Id;
        OnPropertyChanged(() => SelectedPackageUserLimitToCollection);
      }
    }

    public SccmCollection SelectedTaskSequenceUserLimitToCollection
    {
      get { return m_selectedTaskSequenceUserLimitToCollection; }
      set
      {
        m_selectedTaskSequenceUserLimitToCollection = value;
        ImportContentData.TasksequenceUserLimitToCollectionId = value?.Id;
        OnPropertyChanged(() => SelectedTaskSequenceUserLimitToCollection);
      }
    }

    public SccmCollection SelectedUserCollectionLimitToCollection
    {
      get { return m_selectedUserCollectionLimitToCollection; }
      set
      {
        m_selectedUserCollectionLimitToCollection = value;
        ImportContentData.UserCollectionLimitToCollectionId = value?.Id;
        OnPropertyChanged(() => SelectedUserCollectionLimitToCollection);
      }
    }

    /// <summary>
    /// Backed by m_selectedDeviceLimitToCollection, the field OnNext puts into
    /// SelectedCollectionIds for a single device collection import.
    /// </summary>
    public SccmCollection SelectedDeviceCollectionLimitToCollection
    {
      get { return m_selectedDeviceLimitToCollection; }
      set
      {
        m_selectedDeviceLimitToCollection = value;
        ImportContentData.DeviceCollectionLimitToCollectionId = value?.Id;
        OnPropertyChanged(() => SelectedDeviceCollectionLimitToCollection);
      }
    }

    /// <summary>
    /// Set in the constructor; each of these five commands opens ShowCollectionDialog for its own
    /// object type and handles the result in the matching OnXxxShowCollectionDialog.
    /// </summary>
    public ICommand ShowApplicationCollectionDialogCommand
    {
      get;
      set;
    }

    public ICommand ShowPackageCollectionDialogCommand
    {
      get;
      set;
    }

    public ICommand ShowTaskSequenceCollectionDialogCommand
    {
      get;
      set;
    }

    public ICommand ShowDeviceCollectionCollectionDialogCommand
    {
      get;
      set;
    }

    public ICommand ShowUserCollectionCollectionDialogCommand
    {
      get;
      set;
    }

    /// <summary>
    /// what the import holds: one kind of object, or a folder of several kinds
    /// </summary>
    public ImportObjectNameEnum ImportObjectName
    {
      // More than one object type means a folder; a null ObjectTypes or one with zero or one entry
      // means a single kind, e.g. {Application, Package} gives Folder and {Package} gives Object.
      get { return ObjectTypes != null && ObjectTypes.Count > 1 ? ImportObjectNameEnum.Folder : ImportObjectNameEnum.Object; }
    }

    public bool IsNamingExtendedModeAvailable
    {
      // Per-type naming is only offered when the import holds several kinds of objects.
      get { return (ImportObjectName == ImportObjectNameEnum.Folder); }
    }

    /// <summary>
    /// Decides in TranslatePath whether the directory search text is a regular expression or a
    /// plain substring.
    /// </summary>
    public bool IsSearchNameRegex
    {
      get { return ImportContentData.IsSearchNameRegex; }
      set
      {
        ImportContentData.IsSearchNameRegex = value;
        OnPropertyChanged(() => IsSearchNameRegex);
      }
    }

    public string ApplicationNameSearch
    {
      get { return ImportContentData.ApplicationNameSearch; }
      set
      {
        ImportContentData.ApplicationNameSearch = value;
        OnPropertyChanged(() => ApplicationNameSearch);
      }
    }

    public string ApplicationNameReplace
    {
      get { return ImportContentData.ApplicationNameReplace; }
      set
      {
        ImportContentData.ApplicationNameReplace = value;
        OnPropertyChanged(() => ApplicationNameReplace);
      }
    }

    public string ApplicationDirectorySearch
    {
      get { return ImportContentData.ApplicationDirectorySearch; }
      set
      {
        ImportContentData.ApplicationDirectorySearch = value;
        OnPropertyChanged(() => ApplicationDirectorySearch);
      }
    }

    public string ApplicationDirectoryReplace
    {
      get { return ImportContentData.ApplicationDirectoryReplace; }
      set
      {
        ImportContentData.ApplicationDirectoryReplace = value;
        OnPropertyChanged(() => ApplicationDirectoryReplace);
      }
    }

    public string PackageNameSearch
    {
      get { return ImportContentData.PackageNameSearch; }
      set
      {
        ImportContentData.PackageNameSearch = value;
        OnPropertyChanged(() => PackageNameSearch);
      }
    }

    public string PackageNameReplace
    {
      get { return ImportContentData.PackageNameReplace; }
      set
      {
        ImportContentData.PackageNameReplace = value;
        OnPropertyChanged(() => PackageNameReplace);
      }
    }

    public string PackageDirectorySearch
    {
      get { return ImportContentData.PackageDirectorySearch; }
      set
      {
        ImportContentData.PackageDirectorySearch = value;
        OnPropertyChanged(() => PackageDirectorySearch);
      }
    }

    public string PackageDirectoryReplace
    {
      get { return ImportContentData.PackageDirectoryReplace; }
      set
      {
        ImportContentData.PackageDirectoryReplace = value;
        OnPropertyChanged(() => PackageDirectoryReplace);
      }
    }

    public string DriverNameSearch
    {
      get { return ImportContentData.DriverNameSearch; }
      set
      {
        ImportContentData.DriverNameSearch = value;
        OnPropertyChanged(() => DriverNameSearch);
      }
    }

    public string DriverNameReplace
    {
      get { return ImportContentData.DriverNameReplace; }
      set
      {
        ImportContentData.DriverNameReplace = value;
        OnPropertyChanged(() => DriverNameReplace);
      }
    }

    public string DriverDirectorySearch
    {
      get { return ImportContentData.DriverDirectorySearch; }
      set
      {
        ImportContentData.DriverDirectorySearch = value;
        OnPropertyChanged(() => DriverDirectorySearch);
      }
    }

    public string DriverDirectoryReplace
    {
      get { return ImportContentData.DriverDirectoryReplace; }
      set
      {
        ImportContentData.DriverDirectoryReplace = value;
        OnPropertyChanged(() => DriverDirectoryReplace);
      }
    }

    public string DriverPackageNameSearch
    {
      get { return ImportContentData.DriverPackageNameSearch; }
      set
      {
        ImportContentData.DriverPackageNameSearch = value;
        OnPropertyChanged(() => DriverPackageNameSearch);
      }
    }

    public string DriverPackageNameReplace
    {
      get { return ImportContentData.DriverPackageNameReplace; }
      set
      {
        ImportContentData.DriverPackageNameReplace = value;
        OnPropertyChanged(() => DriverPackageNameReplace);
      }
    }

    public string OSImageNameSearch
    {
      get { return ImportContentData.OSImageNameSearch; }
      set
      {
        ImportContentData.OSImageNameSearch = value;
        OnPropertyChanged(() => OSImageNameSearch);
      }
    }

    public string OSImageNameReplace
    {
      get { return ImportContentData.OSImageNameReplace; }
      set
      {
        ImportContentData.OSImageNameReplace = value;
        OnPropertyChanged(() => OSImageNameReplace);
      }
    }

    public string OSImageDirectorySearch
    {
      get { return ImportContentData.OSImageDirectorySearch; }
      set
      {
        ImportContentData.OSImageDirectorySearch = value;
        OnPropertyChanged(() => OSImageDirectorySearch);
      }
    }

    public string OSImageDirectoryReplace
    {
      get { return ImportContentData.OSImageDirectoryReplace; }
      set
      {
        ImportContentData.OSImageDirectoryReplace = value;
        OnPropertyChanged(() => OSImageDirectoryReplace);
      }
    }

    public string TasksequenceNameSearch
    {
      get { return ImportContentData.TasksequenceNameSearch; }
      set
      {
        ImportContentData.TasksequenceNameSearch = value;
        OnPropertyChanged(() => TasksequenceNameSearch);
      }
    }

    public string TasksequenceNameReplace
    {
      get { return ImportContentData.TasksequenceNameReplace; }
      set
      {
        ImportContentData.TasksequenceNameReplace = value;
        OnPropertyChanged(() => TasksequenceNameReplace);
      }
    }

    /// <summary>
    /// Chooses in TranslatePath between the per-type directory search/replace and the
    /// DirectorySimpleSearch/DirectorySimpleReplace pair.
    /// </summary>
    public bool IsNamingExtendedMode
    {
      get { return ImportContentData.IsNamingExtendedMode; }
      set
      {
        ImportContentData.IsNamingExtendedMode = value;
        OnPropertyChanged(() => IsNamingExtendedMode);
      }
    }

    public string NameSimpleSearch
    {
      get { return ImportContentData.NameSimpleSearch; }
      set
      {
        ImportContentData.NameSimpleSearch = value;
        OnPropertyChanged(() => NameSimpleSearch);
      }
    }

    public string NameSimpleReplace
    {
      get { return ImportContentData.NameSimpleReplace; }
      set
      {
        ImportContentData.NameSimpleReplace = value;
        OnPropertyChanged(() => NameSimpleReplace);
      }
    }

    public string DirectorySimpleSearch
    {
      get { return ImportContentData.DirectorySimpleSearch; }
      set
      {
        ImportContentData.DirectorySimpleSearch = value;
        OnPropertyChanged(() => DirectorySimpleSearch);
      }
    }

    public string DirectorySimpleReplace
    {
      get { return ImportContentData.DirectorySimpleReplace; }
      set
      {
        ImportContentData.DirectorySimpleReplace = value;
        OnPropertyChanged(() => DirectorySimpleReplace);
      }
    }

    /// <summary>
    /// Stored as OnImportError; the settings summary shows "roll back the import" only for
    /// ErrorBehavior.Rollback and "continue" for any other value.
    /// </summary>
    public ErrorBehavior SelectedErrorBehavior
    {
      get { return ImportContentData.OnImportError; }
      set
      {
        ImportContentData.OnImportError = value;
        OnPropertyChanged(() => SelectedErrorBehavior);
      }
    }

    public bool IsDuplicateDriverAllowed
    {
      get { return ImportContentData.IsDuplicateDriverAllowed; }
      set
      {
        ImportContentData.IsDuplicateDriverAllowed = value;
        OnPropertyChanged(() => IsDuplicateDriverAllowed);
      }
    }

    /// <summary>
    /// In the owner summary a set IsClearOwner wins over NewOwner; with neither, the owner is
    /// reported as kept.
    /// </summary>
    public bool IsClearOwner
    {
      get { return ImportContentData.IsClearOwner; }
      set
      {
        ImportContentData.IsClearOwner = value;
        OnPropertyChanged(() => IsClearOwner);
      }
    }

    public string NewOwner
    {
      get { return ImportContentData.NewOwner; }
      set
      {
        ImportContentData.NewOwner = value;
        OnPropertyChanged(() => NewOwner);
      }
    }

    public List<ErrorBehavior> ErrorBehaviorList
    {
      get { return ImportContentData.ErrorBehaviorList; }
      set
      {
        ImportContentData.ErrorBehaviorList = value;
        OnPropertyChanged(() => ErrorBehaviorList);
      }
    }

    /// <summary>
    /// ApplyImportContentData searches this list by Value, so it must hold entries when settings
    /// are applied.
    /// </summary>
    public List<CopyBehavior> CopyBehaviorList
    {
      get { return ImportContentData.CopyBehaviorList; }
      set
      {
        ImportContentData.CopyBehaviorList = value;
        OnPropertyChanged(() => CopyBehaviorList);
      }
    }

    /// <summary>
    /// A null behavior clears the copy flag; otherwise the flag becomes the behavior's Value, which
    /// also feeds path listing and validation.
    /// </summary>
    public CopyBehavior SelectedApplicationCopyBehavior
    {
      get { return m_selectedApplicationCopyBehavior; }
      set
      {
        m_selectedApplicationCopyBehavior = value;
        IsApplicationCopyContent = value != null && value.Value;
        OnPropertyChanged(() => SelectedApplicationCopyBehavior);
      }
    }

    public CopyBehavior SelectedPackageCopyBehavior
    {
      get { return m_selectedPackageCopyBehavior; }
      set
      {
        m_selectedPackageCopyBehavior = value;
        IsPackageCopyContent = value != null && value.Value;
        OnPropertyChanged(() => SelectedPackageCopyBehavior);
      }
    }

    public CopyBehavior SelectedDriverCopyBehavior
    {
      get { return m_selectedDriverCopyBehavior; }
      set
      {
        m_selectedDriverCopyBehavior = value;
        IsDriverCopyContent = value != null && value.Value;
        OnPropertyChanged(() => SelectedDriverCopyBehavior);
      }
    }

    public CopyBehavior SelectedOsImageCopyBehavior
    {
      get { return m_selectedOsImageCopyBehavior; }
      set
      {
        m_selectedOsImageCopyBehavior = value;
        IsOsImageCopyContent = value != null && value.Value;
        OnPropertyChanged(() => SelectedOsImageCopyBehavior);
      }
    }

    /// <summary>
    /// ApplyImportContentData replaces a null group with SccmModel.NoneDistributionPointGroup, so
    /// after loading the selector always has an entry.
    /// </summary>
    public SccmDistributionPointGroup SelectedDistributionPointGroup
    {
      get { return ImportContentData.DistributionPointGroup; }
      set
      {
        ImportContentData.DistributionPointGroup = value;
        OnPropertyChanged(() => SelectedDistributionPointGroup);
      }
    }

    /// <summary>
    /// Replaced with the site's distribution point groups whenever settings are applied while
    /// connected.
    /// </summary>
    public ObservableCollection<SccmDistributionPointGroup> DistributionPointGroupList
    {
      get { return ImportContentData.DistributionPointGroupList; }
      set
      {
        ImportContentData.DistributionPointGroupList = value;
        OnPropertyChanged(() => DistributionPointGroupList);
      }
    }

    #region Overrides

    /// <summary>
    /// Setting the model also loads the settings from the Clone() of the content action manager's
    /// ImportContentData.
    /// </summary>
    public override SccmModel SccmModel
    {
      get
      {
        return base.SccmModel;
      }
      set
      {
        // The base model must be set first, because ApplyImportContentData queries SccmModel for
        // the connection state, collections and distribution point groups.
        base.SccmModel = value;
        ImportContentData = value.ContentActionManager.ImportContentData.Clone();
      }
    }

    /// <summary>
    /// Each direct teleport flag is passed to ValidateImportSetting together with its type's copy
    /// flags.
    /// </summary>
    public bool IsDirectTeleportApplications
    {
      get { return ImportContentData.IsDirectTeleportApplications; }
      set
      {
        ImportContentData.IsDirectTeleportApplications = value;
        OnPropertyChanged(() => IsDirectTeleportApplications);
      }
    }

    public bool IsDirectTeleportPackages
    {
      get { return ImportContentData.IsDirectTeleportPackages; }
      set
      {
        ImportContentData.IsDirectTeleportPackages = value;
        OnPropertyChanged(() => IsDirectTeleportPackages);
      }
    }

    public bool IsDirectTeleportDriver
    {
      get { return ImportContentData.IsDirectTeleportDriver; }
      set
      {
        ImportContentData.IsDirectTeleportDriver = value;
        OnPropertyChanged(() => IsDirectTeleportDriver);
      }
    }

    public bool IsDirectTeleportOsImage
    {
      get { return ImportContentData.IsDirectTeleportOsImage; }
      set
      {
        ImportContentData.IsDirectTeleportOsImage = value;
        OnPropertyChanged(() => IsDirectTeleportOsImage);
      }
    }

    #endregion

    /// <summary>
    /// True while the summary page shows a finished summary; OnNext sets it only when no
    /// ArgumentNullException came up.
    /// </summary>
    public bool IsSummary
    {
      get { return m_isSummary; }
      set
      {
        m_isSummary = value;
        OnPropertyChanged(() => IsSummary);
      }
    }

    /// <summary>
    /// the summary shows the objects with the objects they need (else all objects in one list)
    /// </summary>
    public bool IsSelectedHierarchy
    {
      get { return ImportContentData.IsSelectedHierarchy; }
      set
      {
        ImportContentData.IsSelectedHierarchy = value;
        OnPropertyChanged(() => IsSelectedHierarchy);
        // Rebuilds the summary so ObjectSummary switches between the Hierarchy and the Objects
        // list.
        ShowSummary();
      }
    }

    /// <summary>
    /// Readonly, so bindings keep the same instance; OnBack clears it and fills it again.
    /// </summary>
    private readonly RadObservableCollection<SummaryData> objectSummary = new RadObservableCollection<SummaryData>();

    public RadObservableCollection<SummaryData> ObjectSummary
    {
      get { return this.objectSummary; }
    }

    /// <summary>
    /// Rebuilt by BuildSummary; each row is checked by CheckPathRights and feeds IsOkEnabled.
    /// </summary>
    private readonly ObservableCollection<PathSummaryData> pathSummary = new ObservableCollection<PathSummaryData>();

    public ObservableCollection<PathSummaryData> PathSummary
    {
      get { return this.pathSummary; }
    }

    /// <summary>
    /// Name/text pairs rebuilt by BuildSummary for the settings part of the summary.
    /// </summary>
    private readonly ObservableCollection<KeyValuePair<string, string>> settingSummary = new ObservableCollection<KeyValuePair<string, string>>();

    public ObservableCollection<KeyValuePair<string, string>> SettingSummary
    {
      get { return this.settingSummary; }
    }

    public ICommand OpenSccmFolderBrowserDialogCommand { get; set; }

    public ICommand StartImportCommand { get; set; }

    public bool IsOkEnabled
    {
      // One row with IsAccessible false, e.g. a target that is readable but not writable, disables
      // Ok; an empty PathSummary does not block it, but validation errors or no items do.
      get { return PathSummary.Any(p => p.IsAccessible != true) == false && m_validationErrorList.Count == 0 && HasItems; }
    }

    #region Constructor(s)
    public ImportContentDialogViewModel()
    {
      // The order matters: the first entry is the summary page that SelectedViewItem compares
      // against, and Previous/Next move by index in this list.
      ViewItems = new ObservableCollection<ImportViewItem>
      {
        new ImportViewItem("Import", null, "Summary"),
        new ImportViewItem("Naming", null, "Naming"),
        new ImportViewItem("SCCM Folders", null, "Folders"),
        new ImportViewItem("Content", null, "Content"),
        new ImportViewItem("Collections", null, "Collections"),
        new ImportViewItem("Deployments", null, "Deployments"),
        new ImportViewItem("Options", null, "Options")
      };
      // Sets the base field directly, so the setter and its ShowSummary call are skipped during
      // construction.
      m_selectedViewItem = ViewItems[0];
      // Goes through ApplyImportContentData, so SccmModel is read here already.
      ImportContentData = new ImportContentData();
      PreviousCommand = new RelayCommand(Previous);
      NextCommand = new RelayCommand(Next);
      StartImportCommand = new RelayCommand(o => OnOk(), o => IsOkEnabled);
      // Ok and StartImport share one command, and both can execute only while IsOkEnabled is true.
      OkCommand = StartImportCommand;
      // The base Action and Cancel buttons are used as Load Settings and Save Settings.
      ActionCommand = new RelayCommand(o => OnLoadSettings()) { Text = "Load Settings" };
      CancelCommand = new RelayCommand(o => OnSaveSettings()) { Text = "Save Settings" };
      ShowApplicationCollectionDialogCommand = new RelayCommand(o => ShowCollectionDialog(SCCM.Automation.SCCMObjectContainerTypes.Application, OnApplicationShowCollectionDialog));
      ShowPackageCollectionDialogCommand = new RelayCommand(o => ShowCollectionDialog(SCCM.Automation.SCCMObjectContainerTypes.Package, OnPackageShowCollectionDialog));
      ShowTaskSequenceCollectionDialogCommand = new RelayCommand(o => ShowCollectionDialog(SCCM.Automation.SCCMObjectContainerTypes.TaskSequence, OnTaskSequenceShowCollectionDialog));
      ShowDeviceCollectionCollectionDialogCommand = new RelayCommand(o => ShowCollectionDialog(SCCM.Automation.SCCMObjectContainerTypes.DeviceCollection, OnDeviceCollectionShowCollectionDialog));
      ShowUserCollectionCollectionDialogCommand = new RelayCommand(o => ShowCollectionDialog(SCCM.Automation.SCCMObjectContainerTypes.UserCollection, OnUserCollectionShowCollectionDialog));
      // The command parameter is the identifier string that names the folder property to set.
      OpenSccmFolderBrowserDialogCommand = new RelayCommand(OnOpenSccmFolderBrowserDialog);
    }
    #endregion Constructor(s)

    /// <summary>
    /// the page shown; the first page (import) shows the summary of the settings made
    /// </summary>
    public new ImportViewItem SelectedViewItem
    {
      get { return base.SelectedViewItem; }
      set
      {
        base.SelectedViewItem = value;
        // SelectedViewIndex is derived from the selected item, so it is notified here.
        OnPropertyChanged(() => SelectedViewIndex);
        // Returning to the first page rebuilds the whole summary; any other page clears IsSummary.
        if (value == ViewItems.FirstOrDefault())
          ShowSummary();
        else
          IsSummary = false;
      }
    }

    public int SelectedViewIndex
    {
      // IndexOf gives -1 when the selected item is not in ViewItems.
      get { return ViewItems.IndexOf(SelectedViewItem); }
      // Negative values are clamped to 0 (e.g. -1 selects the summary page); values above the last
      // index are not clamped here.
      set { SelectedViewItem = ViewItems[Math.Max(0, value)]; }
    }

    /// <summary>
    /// the summary of the content and the settings (objects, paths and their rights, settings) and the checks of the settings
    /// </summary>
    public void ShowSummary()
    {
      // The order is needed: the content settings are updated before BuildSummary reads them,
      // OnBack flattens the freshly built lists, and OnNext validates and finally sets IsSummary.
      UpdateContentSettings();
      BuildSummary();
      OnBack();
      OnNext();
    }

    private void Previous(object obj)
    {
      // Stays on the first page at index 0.
      SelectedViewIndex = Math.Max(0, SelectedViewIndex - 1);
    }

    private void Next(object obj)
    {
      // Stays on the last page; with seven pages, Next from index 6 keeps index 6.
      SelectedViewIndex = Math.Min(ViewItems.Count - 1, SelectedViewIndex + 1);
    }

    /// <summary>
    /// picks the collections of a type in the collection dialog (device collections, then user collections for the deployed types)
    /// and hands the picks to <paramref name="onPicked"/> (which closes the dialog)
    /// </summary>
    private void ShowCollectionDialog(SCCM.Automation.SCCMObjectContainerTypes contentType, Action<object> onPicked, List<SccmCollection> picks = null)
    {
      // The first call starts with an empty list, and the second round receives the list holding
      // the device pick.
      picks = picks ?? new List<SccmCollection>();
      // The user collection dialog opens for a user collection import, or in the second round for
      // applications, packages and task sequences once the device pick is in the list.
      var isUser = contentType == SCCM.Automation.SCCMObjectContainerTypes.UserCollection || picks.Count == 1;
      var viewModel = new CollectionDialogViewModel { SccmModel = SccmModel, SccmObjectContainerType = isUser ? SCCM.Automation.SCCMObjectContainerTypes.UserCollection : SCCM.Automation.SCCMObjectContainerTypes.DeviceCollection };
      // Folders are loaded before the dialog is shown so its tree is filled on opening.
      viewModel.LoadFolders();
      var collectionDialog = m_collectionDialog = new CollectionDialog { DataContext = viewModel, Header = isUser ? "User collection" : "Device collection" };
      viewModel.Closed += (s, e) =>
      {
        // The applied collection is added even when nothing was picked, so a null entry keeps the
        // positions of device and user picks.
        picks.Add(viewModel.AppliedCollection);
        if (picks.Count == 1 && contentType != SCCM.Automation.SCCMObjectContainerTypes.DeviceCollection && contentType != SCCM.Automation.SCCMObjectContainerTypes.UserCollection)
        {
          collectionDialog.Close();
          ShowCollectionDialog(contentType, onPicked, picks);
        }
        else
          onPicked(picks);
      };
      // Shown modally; the second round runs from the Closed handler of the first dialog.
      collectionDialog.ShowDialog();
    }

    private void OnApplicationShowCollectionDialog(object picks)
    {
      OnShowCollectionDialog(picks, SCCM.Automation.SCCMObjectContainerTypes.Application);
    }

    private void OnPackageShowCollectionDialog(object picks)
    {
      OnShowCollectionDialog(picks, SCCM.Automation.SCCMObjectContainerTypes.Package);
    }

    private void OnTaskSequenceShowCollectionDialog(object picks)
    {
      OnShowCollectionDialog(picks, SCCM.Automation.SCCMObjectContainerTypes.TaskSequence);
    }

    private void OnDeviceCollectionShowCollectionDialog(object picks)
    {
      OnShowCollectionDialog(picks, SCCM.Automation.SCCMObjectContainerTypes.DeviceCollection);
    }

    private void OnUserCollectionShowCollectionDialog(object picks)
    {
      OnShowCollectionDialog(picks, SCCM.Automation.SCCMObjectContainerTypes.UserCollection);
    }

    private void OnShowCollectionDialog(object picks, SCCM.Automation.SCCMObjectContainerTypes contentType)
    {
      // the picks: the device collection, then the user collection (no pick keeps the collection)
      var items = (from object item in (System.Collections.IList)picks
                   select ((item as ComboBoxItem)?.Content ?? item) as SccmCollection).ToList();
      // The first entry is the device pick and the second the user pick; e.g. [D, null] sets the
      // device collection and keeps the user collection as it was.
      var device = items.FirstOrDefault();
      var user = items.Skip(1).FirstOrDefault();
      switch (contentType)
      {
        case SCCM.Automation.SCCMObjectContainerTypes.Application:
          SelectedApplicationDeviceLimitToCollection = device ?? SelectedApplicationDeviceLimitToCollection;
          SelectedApplicationUserLimitToCollection = user ?? SelectedApplicationUserLimitToCollection;
          break;
        case SCCM.Automation.SCCMObjectContainerTypes.Package:
          SelectedPackageDeviceLimitToCollection = device ?? SelectedPackageDeviceLimitToCollection;
          SelectedPackageUserLimitToCollection = user ?? SelectedPackageUserLimitToCollection;
          break;
        case SCCM.Automation.SCCMObjectContainerTypes.TaskSequence:
          SelectedTasksequenceDeviceLimitToCollection = device ?? SelectedTasksequenceDeviceLimitToCollection;
          SelectedTaskSequenceUserLimitToCollection = user ?? SelectedTaskSequenceUserLimitToCollection;
          break;
        case SCCM.Automation.SCCMObjectContainerTypes.DeviceCollection:
          SelectedDeviceCollectionLimitToCollection = device ?? SelectedDeviceCollectionLimitToCollection;
          break;
        // A user collection import has only one pick, so the first entry is the user collection.
        case SCCM.Automation.SCCMObjectContainerTypes.UserCollection:
          SelectedUserCollectionLimitToCollection = device ?? SelectedUserCollectionLimitToCollection;
          break;
      }
      // Closes the dialog stored last, which for two rounds is the user collection dialog.
      m_collectionDialog.Close();
    }

    /// <summary>
    /// checks the content settings of the types the content holds; the errors go to <see cref="BasicViewModel.MessageStatus"/> and block the import
    /// </summary>
    private void ValidateSettings()
    {
      var errorList = new List<string>();
      // Only the types present in the content are checked, and a type counts as copying when
      // either copy mode is on.
      if (ContainsApplications)
        ValidateImportSetting(SCCM.Automation.SCCMObjectContainerTypes.Application, errorList, IsApplicationCopyContent || IsApplicationCopyContentOnlyContentDir, IsDirectTeleportApplications);
      if (ContainsPackages)
        ValidateImportSetting(SCCM.Automation.SCCMObjectContainerTypes.Package, errorList, IsPackageCopyContent || IsPackageCopyContentOnlyContentDir, IsDirectTeleportPackages);
      if (ContainsDrivers)
        ValidateImportSetting(SCCM.Automation.SCCMObjectContainerTypes.Driver, errorList, IsDriverCopyContent || IsDriverCopyContentOnlyContentDir, IsDirectTeleportDriver);
      if (ContainsOSImages)
        ValidateImportSetting(SCCM.Automation.SCCMObjectContainerTypes.OSImage, errorList, IsOsImageCopyContent || IsOsImageCopyContentOnlyContentDir, IsDirectTeleportOsImage);
      // Distinct keeps a message that several types produce only once.
      m_validationErrorList = errorList.Distinct().ToList();
      // An empty list leaves an empty status text.
      MessageStatus = string.Join(Environment.NewLine, m_validationErrorList);
    }

    private void OnLoadSettings()
    {
      // The instance only serves to call LoadTeleporterSettings, whose result replaces it.
      var importContentData = new ImportContentData();
      // With DereferenceLinks off, a picked shortcut returns its own path rather than its target.
      var openFileDialog = new OpenFileDialog()
      {
        DefaultExt = ".xml",
        Filter = "XML files (.xml)|*.xml|All files (*.*)|*.*",
        DereferenceLinks = false
      };
      if (openFileDialog.ShowDialog() == true)
      {
        try
        {
          importContentData = importContentData.LoadTeleporterSettings(openFileDialog.FileName);
          // A null result leaves the current settings untouched.
          if (importContentData != null)
          {
            // Applies the loaded settings and rebuilds the summary before the confirmation, so
            // IsOkEnabled reflects them.
            ImportContentData = importContentData;
            ShowSummary();

            RadWindow.Confirm(new DialogParameters
            {
              Content = "Execute teleporter with loaded settings?",
              Header = "Confirm",
              Closed = (sender, args) => { if (args.DialogResult == true && IsOkEnabled) OnOk(); }
            });
          }
        }
        catch (UnauthorizedAccessException)
        {
          RadWindow.Alert("Access to the path is denied.");
        }
      }
    }

    private void OnSaveSettings()
    {
      var saveFileDialog = new SaveFileDialog()
      {
        AddExtension = true,
        DefaultExt = ".xml",
        Filter = "XML files (.xml)|*.xml|All files (*.*)|*.*",
        DereferenceLinks = false
      };
      if (saveFileDialog.ShowDialog() == true)
      {
        try
        {
          // The same update step ShowSummary and OKAction run first, done before writing so the
          // saved file matches the current settings.
          UpdateContentSettings();
          m_importContentData.SaveTeleporterSettings(saveFileDialog.FileName);
          RadWindow.Alert("Saving '" + saveFileDialog.FileName + "' done!");
        }
        catch (UnauthorizedAccessException)
        {
          RadWindow.Alert("Access to the path is denied.");
        }
      }
    }

    #region Events

    public void OnOpenSccmFolderBrowserDialog(object identifier)
    {
      // The command parameter must be a string; another type makes the cast throw.
      OpenSccmFolderBrowserDialog((string)identifier);
    }

    /// <summary>
    /// picks the folder of the target site for the setting <paramref name="identifier"/> (Application, Package, …, ApplicationDeviceCollection …)
    /// in the SCCM folder dialog
    /// </summary>
    private void OpenSccmFolderBrowserDialog(string identifier)
    {
      // Names ending in "UserCollection" or "DeviceCollection" map to the collection folder types;
      // any other name is parsed case-insensitively as an enum name, e.g.
      // "ApplicationDeviceCollection" gives CollectionDevice and "package" gives Package, and an
      // unknown name makes Enum.Parse throw.
      var sccmType = identifier.EndsWith("UserCollection") ? SCCM.Automation.SCCMObjectContainerTypes.CollectionUser : identifier.EndsWith("DeviceCollection") ? SCCM.Automation.SCCMObjectContainerTypes.CollectionDevice
        : (SCCM.Automation.SCCMObjectContainerTypes)Enum.Parse(typeof(SCCM.Automation.SCCMObjectContainerTypes), identifier, true);
      var viewModel = new SccmFolderDialogViewModel { SccmModel = SccmModel, SccmType = sccmType };
      // Loads the folders before the dialog is shown.
      viewModel.RefreshCommand.Execute(null);
      var dialog = new SccmFolderDialog { DataContext = viewModel };
      viewModel.Closed += (s, e) => dialog.Close();
      dialog.ShowDialog();
      // No applied folder, as on cancel, keeps the current one.
      if (viewModel.AppliedSccmFolder != null)
        GetType().GetProperty(identifier + "SccmFolder").SetValue(this, viewModel.AppliedSccmFolder);
    }

    /// <summary>
    /// shows the settings: the content settings, the choices of the connected site (collections, DP groups) and the picked ones
    /// </summary>
    private void ApplyImportContentData(ImportContentData importContentData)
    {
      // Both fields are set before any lookup, because DeviceCollections, UserCollections and
      // CopyBehaviorList below read m_importContentData.
      m_importContentData = importContentData;
      m_contentData = importContentData;
      InitMandatorySettingsPropeties(importContentData);
      // Only a connected site refreshes the collection and group lists; otherwise the lists the
      // settings object already holds are used.
      if (SccmModel.IsConnected)
      {
        importContentData.DeviceCollections = new ObservableCollection<SccmCollection>(SccmModel.GetDeviceCollections());
        importContentData.UserCollections = new ObservableCollection<SccmCollection>(SccmModel.GetUserCollections());
        importContentData.DistributionPointGroupList = new ObservableCollection<SccmDistributionPointGroup>(SccmModel.SccmDistributionPointGroupList);
      }
      importContentData.DistributionPointGroup = importContentData.DistributionPointGroup ?? SccmModel.NoneDistributionPointGroup;
      // The backing fields are set directly so the setters do not write the Ids back; an Id with
      // no match gives null.
      m_selectedApplicationDeviceLimitToCollection = DeviceCollections.FirstOrDefault(c => c.Id == importContentData.ApplicationDeviceLimitToCollectionId);
      m_selectedPackageDeviceLimitToCollection = DeviceCollections.FirstOrDefault(c => c.Id == importContentData.PackageDeviceLimitToCollectionId);
      m_selectedTasksequenceDeviceLimitToCollection = DeviceCollections.FirstOrDefault(c => c.Id == importContentData.TasksequenceDeviceLimitToCollectionId);
      m_selectedDeviceLimitToCollection = DeviceCollections.FirstOrDefault(c => c.Id == importContentData.DeviceCollectionLimitToCollectionId);
      m_selectedApplicationUserLimitToCollection = UserCollections.FirstOrDefault(c => c.Id == importContentData.ApplicationUserLimitToCollectionId);
      m_selectedPackageUserLimitToCollection = UserCollections.FirstOrDefault(c => c.Id == importContentData.PackageUserLimitToCollectionId);
      m_selectedTaskSequenceUserLimitToCollection = UserCollections.FirstOrDefault(c => c.Id == importContentData.TasksequenceUserLimitToCollectionId);
      m_selectedUserCollectionLimitToCollection = UserCollections.FirstOrDefault(c => c.Id == importContentData.UserCollectionLimitToCollectionId);
      // The copy behavior is matched by its Value against the copy flag, so the first entry with
      // that Value is chosen.
      m_selectedApplicationCopyBehavior = CopyBehaviorList.FirstOrDefault(c => c.Value == IsApplicationCopyContent);
      m_selectedPackageCopyBehavior = CopyBehaviorList.FirstOrDefault(c => c.Value == IsPackageCopyContent);
      m_selectedDriverCopyBehavior = CopyBehaviorList.FirstOrDefault(c => c.Value == IsDriverCopyContent);
      m_selectedOsImageCopyBehavior = CopyBehaviorList.FirstOrDefault(c => c.Value == IsOsImageCopyContent);
      // An empty property name is passed so bindings refresh all properties at once.
      OnPropertyChanged(string.Empty);
    }

    /// <summary>
    /// the summary: the objects of the content (task sequences with the objects they reference), the content folders the import reads
    /// and writes (with their rights), the settings
    /// </summary>
    private void BuildSummary()
    {
      // Both lists are made new on every call, so rows from earlier builds are not reused.
      ImportContentData.Objects = new List<SummaryData>();
      ImportContentData.Hierarchy = new List<SummaryData>();
      // A null ContentList yields no rows, and items marked Ignore are skipped.
      foreach (var content in (ContentList ?? new List<SCCM.Automation.SccmDataWrapper>()).Where(c => c.ImportState != SCCM.Automation.ImportState.Ignore))
      {
        // Items without loaded data are wrapped around their SCCM object.
        var sccmData = content.Data ?? new SCCM.Automation.DataContainer.ExportPackage(content.SCCMObject);
        // Only task sequence containers contribute references; other items have none.
        var references = (sccmData as SCCM.Automation.DataContainer.TaskSequenceDataContainer)?.References ?? new List<SCCM.Automation.DataContainer.Interfaces.ISCCMData>();
        var hierarchyData = SccmDataToSummaryDetailsData(sccmData);
        hierarchyData.IsRoot = true;
        // Each content item becomes one root in Hierarchy with its references as dependencies,
        // while Objects gets the item and its references as separate rows; a task sequence with
        // two references gives one root with two dependencies and three object rows.
        hierarchyData.Dependencies.AddRange(references.Select(SccmDataToSummaryDetailsData));
        ImportContentData.Hierarchy.Add(hierarchyData);
        ImportContentData.Objects.AddRange(new[] { sccmData }.Concat(references).Select(SccmDataToSummaryDetailsData));
      }

      PathSummary.Clear();
      // A path row is added only for types present in the content that copy content, and only for
      // a non-empty source or target.
      void AddPaths(SCCM.Automation.SCCMObjectContainerTypes type, bool isContained, bool isCopy, string source, string target)
      {
        if (isContained && isCopy && !string.IsNullOrEmpty(source))
          PathSummary.Add(new PathSummaryData(source, PathSummaryData.PathType.Source, type));
        if (isContained && isCopy && !string.IsNullOrEmpty(target))
          PathSummary.Add(new PathSummaryData(target, PathSummaryData.PathType.Target, type));
      }
      AddPaths(SCCM.Automation.SCCMObjectContainerTypes.Application, ContainsApplications, IsApplicationCopyContent || IsApplicationCopyContentOnlyContentDir, ApplicationSource, ApplicationTarget);
      AddPaths(SCCM.Automation.SCCMObjectContainerTypes.Package, ContainsPackages, IsPackageCopyContent || IsPackageCopyContentOnlyContentDir, PackageSource, PackageTarget);
      AddPaths(SCCM.Automation.SCCMObjectContainerTypes.Driver, ContainsDrivers, IsDriverCopyContent || IsDriverCopyContentOnlyContentDir, DriverSource, DriverTarget);
      // Driver packages use the driver copy flags and the driver source, with their own target;
      // the driver source can therefore be listed twice.
      AddPaths(SCCM.Automation.SCCMObjectContainerTypes.DriverPackage, ContainsDriverPackages, IsDriverCopyContent || IsDriverCopyContentOnlyContentDir, DriverSource, DriverPackageTarget);
      AddPaths(SCCM.Automation.SCCMObjectContainerTypes.OSImage, ContainsOSImages, IsOsImageCopyContent || IsOsImageCopyContentOnlyContentDir, OSImageSource, OSImageTarget);
      foreach (var pathSummaryData in PathSummary)
        CheckPathRights(pathSummaryData);

      SettingSummary.Clear();
      // E.g. extended mode with regex on gives "per object type, regular expressions".
      SettingSummary.Add(new KeyValuePair<string, string>("Naming", (IsNamingExtendedMode ? "per object type" : "simple") + (IsSearchNameRegex ? ", regular expressions" : "")));
      SettingSummary.Add(new KeyValuePair<string, string>("On error", SelectedErrorBehavior == ErrorBehavior.Rollback ? "roll back the import" : "continue"));
      SettingSummary.Add(new KeyValuePair<string, string>("Distribution point group", SelectedDistributionPointGroup?.Name));
      SettingSummary.Add(new KeyValuePair<string, string>("Owner", IsClearOwner ? "cleared" : string.IsNullOrEmpty(NewOwner) ? "kept" : NewOwner));
      SettingSummary.Add(new KeyValuePair<string, string>("Duplicate drivers", IsDuplicateDriverAllowed ? "allowed" : "refused"));
      // Lists only the turned-on deployment kinds; with none the text is empty.
      SettingSummary.Add(new KeyValuePair<string, string>("Deployments of", string.Join(", ", new[] { IsImportApplicationDeployments ? "applications" : null, IsImportPackageDeployments ? "packages" : null, IsImportTasksequenceDeployments ? "task sequences" : null }.Where(n => n != null))));
      // The path rows have changed, so the Ok state is notified.
      OnPropertyChanged(() => IsOkEnabled);
    }

    /// <summary>
    /// the content path after the directory search/replace of the settings (the type's in the extended naming mode, else the simple one)
    /// </summary>
    private string TranslatePath(string path, string search, string replace)
    {
      // In simple mode the passed search and replace are ignored and the simple pair is used.
      search = IsNamingExtendedMode ? search : DirectorySimpleSearch;
      // A null replacement becomes empty, so a match is removed.
      replace = (IsNamingExtendedMode ? replace : DirectorySimpleReplace) ?? string.Empty;
      // An empty search leaves the path unchanged.
      if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(search))
        return path;
      // E.g. simple mode, search "old", replace "new": \\srv\old\app becomes \\srv\new\app; in
      // regex mode the search is a pattern, and an invalid pattern makes Regex.Replace throw.
      return IsSearchNameRegex ? Regex.Replace(path, search, replace) : path.Replace(search, replace);
    }

    private void OnBack()
    {
      // The old rows are kept because BuildSummary made new row objects, so expansion can only be
      // carried over by position.
      var previousObjectSummary = new List<SummaryData>();
      foreach (var item in ObjectSummary)
      {
        previousObjectSummary.Add(item);
      }

      // Fill summary data
      ObjectSummary.Clear();
      // Hierarchy mode lists roots followed by their dependencies; otherwise the flat object rows
      // are listed.
      if (ImportContentData.IsSelectedHierarchy)
      {
        FlattenSummaryData(ImportContentData.Hierarchy);
      }
      else
      {
        FlattenSummaryData(ImportContentData.Objects);
      }

      // Preserve expanded state
      for (var i = 0; i < ObjectSummary.Count && i < previousObjectSummary.Count; ++i)
        ApplySummaryDataExpandedState(ObjectSummary[i].Dependencies, previousObjectSummary[i].Dependencies);

      // The summary counts as not ready until OnNext completes.
      IsSummary = false;
    }

    private void OnNext()
    {
      // check if same data is needed by more than one sccm object type. for example is the same
      // package needed with different selected deploy options 'available' 'required' we get
      // the object with 'available' and the object with 'required' but both are the same package.
      // in that case we need to only use one of both object
      var reducer = new DependendObjectsReducer(ObjectSummary);
      // The reducer works on the flattened ObjectSummary.
      reducer.Execute();

      // A non-empty message is shown to the user.
      if (!reducer.Message.Equals(""))
      {
        RadWindow.Alert(reducer.Message);
      }

      // Double-check settings
      ValidateSettings();

      try
      {
        // For a single-collection import the picked limiting collections of the first object type
        // are put into the settings.
        if (ImportContentData.IsImportForOneCollection)
        {
          switch (ObjectTypes.FirstOrDefault())
          {
            case SCCM.Automation.SCCMObjectContainerTypes.Application:
              m_importContentData.SelectedCollectionIds = new List<SccmCollection>
                                                                     {
                                                                       m_selectedApplicationDeviceLimitToCollection
                                                                     };
              m_importContentData.SelectedUserCollectionId = m_selectedApplicationUserLimitToCollection;
              break;
            case SCCM.Automation.SCCMObjectContainerTypes.Package:
              m_importContentData.SelectedCollectionIds = new List<SccmCollection>
                                                                     {
                                                                       m_selectedPackageDeviceLimitToCollection
                                                                     };
              m_importContentData.SelectedUserCollectionId = m_selectedPackageUserLimitToCollection;
              break;
            case SCCM.Automation.SCCMObjectContainerTypes.TaskSequence:
              m_importContentData.SelectedCollectionIds = new List<SccmCollection>
                                                                     {
                                                                       m_selectedTasksequenceDeviceLimitToCollection
                                                                     };
              m_importContentData.SelectedUserCollectionId = m_selectedTaskSequenceUserLimitToCollection;
              break;
            // A user collection import sets only the collection list and clears the user
            // collection.
            case SCCM.Automation.SCCMObjectContainerTypes.UserCollection:
              m_importContentData.SelectedCollectionIds = new List<SccmCollection> { m_selectedUserCollectionLimitToCollection };
              m_importContentData.SelectedUserCollectionId = null;
              break;
            // A device collection import sets only the collection list, leaving
            // SelectedUserCollectionId as it was; other types change neither.
            case SCCM.Automation.SCCMObjectContainerTypes.DeviceCollection:
              m_importContentData.SelectedCollectionIds = new List<SccmCollection> { m_selectedDeviceLimitToCollection };
              break;
          }
        }

        // Show summary view
        IsSummary = true;
      }
      catch (ArgumentNullException e)
      {
        // Any ArgumentNullException in the block lands here, including the one FirstOrDefault
        // throws when ObjectTypes is null, and IsSummary then stays false.
        RadWindow.Alert("Ohh, do not forget to select a Targeted (User)Collection for all settings!");
      }
    }

    private void OnOk()
    {
      // The argument is only there to fill OKAction's parameter.
      OKAction(new object());
    }

    /// <summary>
    /// imports the content into the connected site with the settings (they become the model's last import settings) and closes the dialog
    /// </summary>
    private void OKAction(object obj)
    {
      // Brings the settings up to date before they are stored in the model.
      UpdateContentSettings();
      // The model keeps this settings object, so the next dialog starts from these settings.
      SccmModel.ImportContentData = ImportContentData;
      // Runs the import as a stoppable action over the whole ContentList with these settings.
      ContentControlViewModel.RunStoppableAction("Import", Strings.TransferContent, () => SccmModel.ImportSccmContentToSccm(ContentList, ImportContentData));
      // Closes the share connections that CheckPathRights opened for the path checks.
      m_networkConnectionList?.ForEach(c => c.Dispose());
      // Counts the items left in the Failed state once the action call has returned.
      var failedCount = ContentList.Count(c => c.ImportState == SCCM.Automation.ImportState.Failed);
      // E.g. two failed items and a last error "x" give "Import finished with 2 error(s): x"; no
      // last error gives the success text.
      MessageStatus = SccmModel.LastError == null ? "Import completed successfully." : $"Import finished with {failedCount} error(s): {SccmModel.LastError.Message}";
      RadWindow.Alert(MessageStatus);
      Close();
    }

    #endregion Events

    // takes a list of SummaryData and adds all SummaryDatas and all children SummaryDatas to one list
    private void FlattenSummaryData(IList<SummaryData> summaryData)
    {
      // Runs at every recursion level.
      DispatcherHelper.DoEvents();
      foreach (SummaryData data in summaryData)
      {
        // Depth-first: each row comes before its dependencies, so a root R with dependencies A and
        // B gives R, A, B.
        ObjectSummary.Add(data);
        if (data.HasDependencies)
        {
          FlattenSummaryData(data.Dependencies);
        }
      }
    }

    // takes a list of SummaryData which contain a list of SummaryData so called Dependencies. If
    // Dependencies are used as second parameter this method makes the Dependencies of the first
    // parameter expanded or not.
    private void ApplySummaryDataExpandedState(IList<SummaryData> applyTo, IList<SummaryData> applyFrom)
    {
      // Rows are paired by index; extra rows on either side are left as they are, e.g. 3 new and 2
      // old rows copy the first two.
      for (var i = 0; i < applyTo.Count && i < applyFrom.Count; ++i)
      {
        applyTo[i].IsExpanded = applyFrom[i].IsExpanded;
        ApplySummaryDataExpandedState(applyTo[i].Dependencies, applyFrom[i].Dependencies);
      }
    }

    private void ResetImportSettingsProperties()
    {
      ApplicationSccmFolder = null;
      IsApplicationSccmFolderReadOnly = false;
      ApplicationSccmFolderPattern = string.Empty;
      IsApplicationSccmFolderPatternReadOnly = false;

      PackageSccmFolder = null;
      IsPackageSccmFolderReadOnly = false;
      PackageSccmFolderPattern = string.Empty;
      IsPackageSccmFolderPatternReadOnly = false;

      DriverSccmFolder = null;
      IsDriverSccmFolderReadOnly = false;
      DriverSccmFolderPattern = string.Empty;
      IsDriverSccmFolderPatternReadOnly = false;
      DriverPackageSccmFolder = null;
      IsDriverPackageSccmFolderReadOnly = false;
      DriverPackageSccmFolderPattern = string.Empty;
      IsDriverPackageSccmFolderPatternReadOnly = false;

      OSImageSccmFolder = null;
      IsOSImageSccmFolderReadOnly = false;
      OSImageSccmFolderPattern = string.Empty;
      IsOSImageSccmFolderPatternReadOnly = false;

      TasksequenceSccmFolder = null;
      IsTasksequenceSccmFolderReadOnly = false;
      TasksequenceSccmFolderPattern = string.Empty;
      IsTasksequenceSccmFolderPatternReadOnly = false;

      DeviceCollectionSccmFolder = null;
      IsDeviceCollectionSccmFolderReadOnly = false;
      DeviceCollectionSccmFolderPattern = string.Empty;
      IsDeviceCollectionSccmFolderPatternReadOnly = false;
      UserCollectionSccmFolder = null;
      IsUserCollectionSccmFolderReadOnly = false;
      UserCollectionSccmFolderPattern = string.Empty;
      IsUserCollectionSccmFolderPatternReadOnly = false;

      IsCollectionSccmFolderReadOnly = false;
      IsCollectionSccmFolderPatternReadOnly = false;

      IsImportPackageDeployments = true;
      IsImportApplicationDeployments = true;
      IsImportTasksequenceDeployments = true;

      ApplicationUserCollectionSccmFolder = null;
      ApplicationUserSccmCollectionFolderPattern = string.Empty;
      ApplicationDeviceCollectionSccmFolder = null;
      ApplicationDeviceSccmCollectionFolderPattern = string.Empty;

      PackageUserCollectionSccmFolder = null;
      PackageUserCollectionSccmFolderPattern = string.Empty;
      PackageDeviceCollectionSccmFolder = null;
      PackageDeviceCollectionSccmFolderPattern = string.Empty;

      TasksequenceUserCollectionSccmFolder = null;
      TasksequenceUserCollectionSccmFolderPattern = string.Empty;
      TasksequenceDeviceCollectionSccmFolder = null;
      TasksequenceDeviceCollectionSccmFolderPattern = string.Empty;
    }

    private void InitMandatoryImportSettingsPropeties(ImportContentData importContentData)
    {
      importContentData.PackageSccmFolder = new SCCM.Automation.Filter.SccmFolder();
      importContentData.ApplicationSccmFolder = new SCCM.Automation.Filter.SccmFolder();
      importContentData.DriverSccmFolder = new SCCM.Automation.Filter.SccmFolder();
      importContentData.DriverPackageSccmFolder = new SCCM.Automation.Filter.SccmFolder();
      importContentData.OSImageSccmFolder = new SCCM.Automation.Filter.SccmFolder();
      importContentData.TasksequenceSccmFolder = new SCCM.Automation.Filter.SccmFolder();
      importContentData.DeviceCollectionSccmFolder = new SCCM.Automation.Filter.SccmFolder();
      importContentData.UserCollectionSccmFolder = new SCCM.Automation.Filter.SccmFolder();
      importContentData.PackageUserCollectionSccmFolder = new SCCM.Automation.Filter.SccmFolder();
      importContentData.PackageDeviceCollectionSccmFolder = new SCCM.Automation.Filter.SccmFolder();
      importContentData.ApplicationUserCollectionSccmFolder = new SCCM.Automation.Filter.SccmFolder();
      importContentData.ApplicationDeviceCollectionSccmFolder = new SCCM.Automation.Filter.SccmFolder();
      importContentData.TasksequenceUserCollectionSccmFolder = new SCCM.Automation.Filter.SccmFolder();
      importContentData.TasksequenceDeviceCollectionSccmFolder = new SCCM.Automation.Filter.SccmFolder();
    }

    private SummaryDetailsData SccmDataToSummaryDetailsData(SCCM.Automation.DataContainer.Interfaces.ISCCMData sccmData)
    {
      SummaryDetailsData summaryData;

      // The row is built from the object's container type; each branch fills the console folder
      // and, for content types, the old and translated source paths.
      switch (sccmData.Object.ObjectContainerType)
      {
        case SCCM.Automation.SCCMObjectContainerTypes.Package:
          {
            var package = sccmData.Object as SCCM.Automation.SccmPackage;
            // The assert runs only in debug builds.
            Debug.Assert(package != null, "package != null");
            summaryData = new SummaryDetailsData(sccmData.Object.ObjectContainerType, package.Name)
              {
                SccmFolder = package.Path,
                OldPath = package.SourcePath,
                NewPath = TranslatePath(package.SourcePath, PackageDirectorySearch, PackageDirectoryReplace)
              };
          }
          break;

        case SCCM.Automation.SCCMObjectContainerTypes.Application:
          {
            SCCM.Automation.ApplicationContainers.SccmApplication application;
            // An application can come as a wrapper holding several revisions, whose CurrentIndex
            // picks the one shown, or as the application container itself.
            if (sccmData.Object is SCCM.Automation.SccmApplication)
            {
              application = ((SCCM.Automation.SccmApplication)sccmData.Object).Applications[((SCCM.Automation.SccmApplication)sccmData.Object).CurrentIndex];

              summaryData = new SummaryDetailsData(sccmData.Object.ObjectContainerType, application.Name)
              {
                SccmFolder = application.Path,
                OldPath = application.SourcePath,
                NewPath = TranslatePath(application.SourcePath, ApplicationDirectorySearch, ApplicationDirectoryReplace)
              };
            }
            else
            {
              application = (SCCM.Automation.ApplicationContainers.SccmApplication)sccmData.Object;
              summaryData = new SummaryDetailsData(sccmData.Object.ObjectContainerType, application.Name)
              {
                SccmFolder = application.Path,
                OldPath = application.SourcePath,
                NewPath = TranslatePath(application.SourcePath, ApplicationDirectorySearch, ApplicationDirectoryReplace)
              };
            }            
          }
          break;

        // Collections have no content, so only their console folder is filled.
        case SCCM.Automation.SCCMObjectContainerTypes.DeviceCollection:
          {
            var devicecollection = sccmData.Object as SCCM.Automation.SccmCollection;
            Debug.Assert(devicecollection != null, "collection != null");

            summaryData = new SummaryDetailsData(sccmData.Object.ObjectContainerType, devicecollection.Name)
              {
                SccmFolder = devicecollection.Path
              };
          }
          break;

        case SCCM.Automation.SCCMObjectContainerTypes.UserCollection:
          {
            var usercollection = sccmData.Object as SCCM.Automation.SccmCollection;
            Debug.Assert(usercollection != null, "collection != null");

            summaryData = new SummaryDetailsData(sccmData.Object.ObjectContainerType, usercollection.Name)
              {
                SccmFolder = usercollection.Path
              };
          }
          break;

        default:
          {
            // Drivers and driver packages use the driver directory settings; every other type
            // reaching here, such as OS images or task sequences, uses the OS image settings.
            var isDriver = sccmData.Object.ObjectContainerType == SCCM.Automation.SCCMObjectContainerTypes.Driver || sccmData.Object.ObjectContainerType == SCCM.Automation.SCCMObjectContainerTypes.DriverPackage;
            summaryData = new SummaryDetailsData(sccmData.Object.ObjectContainerType, sccmData.Object.Name)
              {
                SccmFolder = sccmData.Object.Path,
                OldPath = sccmData.Object.SourcePath,
                NewPath = TranslatePath(sccmData.Object.SourcePath, isDriver ? DriverDirectorySearch : OSImageDirectorySearch, isDriver ? DriverDirectoryReplace : OSImageDirectoryReplace)
              };
          }
          break;
      }

      // A length of 260 or more, the Windows MAX_PATH limit, marks a path as long, e.g. 259 gives
      // false and 260 true; a null path gives false.
      summaryData.IsOldPathLongPath = summaryData.OldPath?.Length >= 260;
      summaryData.IsNewPathLongPath = summaryData.NewPath?.Length >= 260;
      return summaryData;
    }

    /// <summary>
    /// connects to the share with the credentials of the side (if other credentials are used) and checks that the import can read the
    /// path and write to it (a target that is still to be created: to the nearest folder above it)
    /// </summary>
    public void CheckPathRights(PathSummaryData pathSummaryData)
    {
      // Created on first use and kept for the later disposal in OKAction.
      if (m_networkConnectionList == null)
        m_networkConnectionList = new List<NetworkConnection>();
      // Sources are checked with the source site's credentials and targets with the target site's.
      var credential = pathSummaryData.Type == PathSummaryData.PathType.Source ? SccmModel.SourceNetworkCredential : SccmModel.TargetNetworkCredential;
      // A connection is opened only for UNC paths when credentials are set, and only once per
      // distinct path.
      if (credential != null && pathSummaryData.Path.StartsWith(@"\\") && m_networkConnectionList.All(c => c.Path != pathSummaryData.Path))
        m_networkConnectionList.Add(new NetworkConnection(pathSummaryData.Path, credential));
      // Shows the user name, or null when the current account is used.
      pathSummaryData.Credentials = credential?.UserName;
      var accessiblePath = pathSummaryData.Path;
      // A target that does not exist yet is walked up to the nearest existing folder, e.g.
      // D:\Content\New\App with only D:\Content existing gives D:\Content; sources are not walked
      // up.
      while (pathSummaryData.Type == PathSummaryData.PathType.Target && !string.IsNullOrEmpty(accessiblePath) && !Directory.Exists(accessiblePath))
        accessiblePath = Path.GetDirectoryName(accessiblePath);
      pathSummaryData.AccessiblePath = accessiblePath;
      // Read access means the folder exists.
      pathSummaryData.IsRead = !string.IsNullOrEmpty(accessiblePath) && Directory.Exists(accessiblePath);
      // Reset so a rerun does not keep an earlier result.
      pathSummaryData.IsWrite = false;
      // Sources need read access only, and an unreadable target cannot be write-tested.
      if (pathSummaryData.Type == PathSummaryData.PathType.Source || !pathSummaryData.IsRead)
        return;
      try
      {
        // Writes and deletes an empty file with a random name; any exception, including one from
        // the delete, leaves IsWrite false.
        var testFile = Path.Combine(accessiblePath, Path.GetRandomFileName());
        File.WriteAllText(testFile, string.Empty);
        File.Delete(testFile);
        pathSummaryData.IsWrite = true;
      }
      catch (Exception)
      {
      }
    }

    #region Summary Data

    /// <summary>
    /// A summary row that can hold dependency rows, forming the tree that OnBack flattens.
    /// </summary>
    public class SummaryData : INotifyPropertyChanged
    {
      private bool m_isExpanded;

      /// <summary>
      /// Readonly, and its change event is hooked in the constructor so added dependencies are
      /// watched.
      /// </summary>
      private readonly RadObservableCollection<SummaryData> m_dependencies;

      private readonly SCCM.Automation.SCCMObjectContainerTypes m_sccmType;

      private bool m_isRoot;

      public bool IsExpanded
      {
        get { return m_isExpanded; }
        set
        {
          m_isExpanded = value;
          OnPropertyChanged();
        }
      }

      public SCCM.Automation.SCCMObjectContainerTypes SccmType
      {
        get { return m_sccmType; }
      }

      public RadObservableCollection<SummaryData> Dependencies
      {
        get { return m_dependencies; }
      }

      public bool IsRoot
      {
        get { return m_isRoot; }
        set
        {
          m_isRoot = value;
          OnPropertyChanged();
        }
      }

      /// <summary>
      /// The base row is always valid with no errors or dependency counts; SummaryDetailsData
      /// overrides these.
      /// </summary>
      public virtual bool IsValid { get { return true; } }

      public virtual int ErrorCount { get { return 0; } }

      public virtual int DependencyCount { get { return 0; } }

      /// <summary>
      /// True when the row has at least one direct dependency.
      /// </summary>
      public bool HasDependencies { get { return m_dependencies.Count > 0; } }
      public bool HasChildDependencies
      {
        // True when any direct dependency has dependencies of its own.
        get { return m_dependencies.Any(d => d.HasDependencies); }
      }

      public bool HasFileSystemPath
      {
        get
        {
          // Only applications, packages, drivers and OS images count as having file system
          // content.
          return m_sccmType ==
            SCCM.Automation.SCCMObjectContainerTypes.Application ||
            m_sccmType ==
            SCCM.Automation.SCCMObjectContainerTypes.Package ||
            m_sccmType ==
            SCCM.Automation.SCCMObjectContainerTypes.Driver ||
            m_sccmType == SCCM.Automation.SCCMObjectContainerTypes.OSImage;
        }
      }

      public bool HasConsoleFolder
      {
        get
        {
          // The file system types plus task sequences and device and user collections count as
          // having a console folder.
          return m_sccmType ==
            SCCM.Automation.SCCMObjectContainerTypes.Application ||
            m_sccmType ==
            SCCM.Automation.SCCMObjectContainerTypes.Package ||
            m_sccmType ==
            SCCM.Automation.SCCMObjectContainerTypes.Driver ||
            m_sccmType == SCCM.Automation.SCCMObjectContainerTypes.OSImage ||
            m_sccmType == SCCM.Automation.SCCMObjectContainerTypes.TaskSequence ||
            m_sccmType == SCCM.Automation.SCCMObjectContainerTypes.DeviceCollection ||
            m_sccmType == SCCM.Automation.SCCMObjectContainerTypes.UserCollection;
        }
      }

      public SummaryData()
      {
        m_dependencies = new RadObservableCollection<SummaryData>();
        // Without this hook, changes of dependencies would not reach the parent.
        m_dependencies.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnSummaryDataCollectionChanged);
      }

      public SummaryData(SCCM.Automation.SCCMObjectContainerTypes sccmType) :
        this()
      {
        m_sccmType = sccmType;
      }

      public event PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      /// CallerMemberName fills in the calling property's name.
      /// </summary>
      protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
      {
        var handler = PropertyChanged;
        if (handler != null)
          handler(this, new PropertyChangedEventArgs(propertyName));
      }

      private void OnSummaryDataCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
      {
        // Update dependencies
        if (args.OldItems != null)
        {
          // Removed rows are unhooked and added rows hooked, so only current dependencies are
          // relayed.
          foreach (var item in args.OldItems)
          {
            ((SummaryData)item).PropertyChanged -= OnDependencyPropertyChanged;
          }
        }

        if (args.NewItems != null)
        {
          foreach (var item in args.NewItems)
          {
            ((SummaryData)item).PropertyChanged += OnDependencyPropertyChanged;
          }
        }
      }

      private void OnDependencyPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        // Only the validity and count names are re-raised on the parent under the same name.
        if (e.PropertyName == "IsValid" || e.PropertyName == "ErrorCount" ||
          e.PropertyName == "DependencyCount") OnPropertyChanged(e.PropertyName);
      }
    }

    /// <summary>
    /// One object row with its console folder, old and translated source path, and long path flags.
    /// </summary>
    public class SummaryDetailsData : SummaryData
    {
      private string m_name;

      private bool m_isNewPathLongPath;

      private bool m_isOldPathLongPath;

      private string m_newPath;

      private string m_oldPath;

      private string m_sccmFolder;

      public override bool IsValid
      {
        // Invalid only when a content type has a long path.
        get { return IsPathValid && base.IsValid; }
      }

      public override int ErrorCount
      {
        get
        {
          // E.g. a task sequence row with a long new path gives 1, since the type check keeps
          // IsPathValid true; a row without long paths gives 0.
          return (IsNewPathLongPath || IsOldPathLongPath ? 1 : 0) +
            (IsPathValid ? 0 : 1) + base.ErrorCount;
        }
      }

      public override int DependencyCount
      {
        get
        {
          // Each long path counts once, so long old and new paths give 2.
          return (IsNewPathLongPath ? 1 : 0) + (IsOldPathLongPath ? 1 : 0) + base.DependencyCount;
        }
      }

      public bool IsPathValid
      {
        get { return !IsPathLongPath; }
      }

      public string Name
      {
        get { return m_name; }
        set
        {
          m_name = value;
          OnPropertyChanged();
        }
      }

      public string Path
      {
        get
        {
          // Only content types show a path, namely the old source path; other types give null.
          switch (SccmType)
          {
            case SCCM.Automation.SCCMObjectContainerTypes.Package:
            case SCCM.Automation.SCCMObjectContainerTypes.DriverContainerPackage:
            case SCCM.Automation.SCCMObjectContainerTypes.Application:
            case SCCM.Automation.SCCMObjectContainerTypes.Driver:
            case SCCM.Automation.SCCMObjectContainerTypes.OSImage:
              return m_oldPath;
            default:
              return null;
          }
        }
      }

      public bool IsNewPathLongPath
      {
        get { return m_isNewPathLongPath; }
        set
        {
          m_isNewPathLongPath = value;
          OnPropertyChanged();
        }
      }

      public bool IsOldPathLongPath
      {
        get { return m_isOldPathLongPath; }
        set
        {
          m_isOldPathLongPath = value;
          OnPropertyChanged();
        }
      }

      public bool IsPathLongPath
      {
        // Long flags matter only for packages, driver container packages, applications, drivers
        // and OS images.
        get { return (IsNewPathLongPath || IsOldPathLongPath) && (SccmType == SCCM.Automation.SCCMObjectContainerTypes.Package || SccmType == SCCM.Automation.SCCMObjectContainerTypes.DriverContainerPackage || SccmType == SCCM.Automation.SCCMObjectContainerTypes.Application || SccmType == SCCM.Automation.SCCMObjectContainerTypes.Driver || SccmType == SCCM.Automation.SCCMObjectContainerTypes.OSImage); }
      }

      public string NewPath
      {
        get { return m_newPath; }
        set
        {
          m_newPath = value;
          OnPropertyChanged();
        }
      }

      public string OldPath
      {
        get { return m_oldPath; }
        set
        {
          m_oldPath = value;
          OnPropertyChanged();
          // Path is derived from OldPath, so it is notified as well.
          OnPropertyChanged("Path");
        }
      }

      public string SccmFolder
      {
        get { return m_sccmFolder; }
        set
        {
          m_sccmFolder = value;
          OnPropertyChanged();
        }
      }

      public SummaryDetailsData(SCCM.Automation.SCCMObjectContainerTypes sccmType, string name) :
        base(sccmType)
      {
        // Set directly, so no change is raised during construction.
        m_name = name;
      }
    }

    /// <summary>
    /// One source or target folder of the import with the results of CheckPathRights.
    /// </summary>
    public class PathSummaryData : INotifyPropertyChanged
    {
      private string m_path;

      private bool m_isRead;

      private bool m_isWrite;

      private string m_credentials;

      private PathType? m_type;

      private string m_accessiblePath;

      private SCCM.Automation.SCCMObjectContainerTypes m_sccmType;

      public string Path
      {
        get { return m_path; }
        set
        {
          m_path = value;
          OnPropertyChanged();
        }
      }

      public bool IsRead
      {
        get { return m_isRead; }
        set
        {
          m_isRead = value;
          OnPropertyChanged();
        }
      }

      public bool IsWrite
      {
        get { return m_isWrite; }
        set
        {
          m_isWrite = value;
          OnPropertyChanged();
        }
      }

      public bool? IsAccessible
      {
        get
        {
          // A source needs read access only; a target, or a row without a type, needs read and
          // write, e.g. IsRead true and IsWrite false gives false.
          if (m_type == PathType.Source)
          {
            return IsRead;
          }
          return IsRead && IsWrite;
        }
      }

      /// <summary>
      /// For targets, the nearest existing folder that was checked in place of the path.
      /// </summary>
      public string AccessiblePath
      {
        get { return m_accessiblePath; }
        set
        {
          m_accessiblePath = value;
          OnPropertyChanged();
        }
      }

      /// <summary>
      /// The user name used for the share, or null for the current account.
      /// </summary>
      public string Credentials
      {
        get
        {
          return m_credentials;
        }
        set
        {
          m_credentials = value;
          OnPropertyChanged();
        }
      }

      public PathType? Type
      {
        get
        {
          return m_type;
        }
        set
        {
          m_type = value;
          OnPropertyChanged();
        }
      }

      public SCCM.Automation.SCCMObjectContainerTypes SccmType
      {
        get { return m_sccmType; }
        set
        {
          m_sccmType = value;
          OnPropertyChanged();
        }
      }

      public PathSummaryData(string path, bool isRead, bool isWrite, PathType? type, SCCM.Automation.SCCMObjectContainerTypes sccmType)
      {
        m_path = path;
        m_isRead = isRead;
        m_isWrite = isWrite;
        m_type = type;
        m_sccmType = sccmType;
      }

      /// <summary>
      /// Rows start unreadable and unwritable until CheckPathRights sets the results.
      /// </summary>
      public PathSummaryData(string path, PathType? type, SCCM.Automation.SCCMObjectContainerTypes sccmType)
        : this(path, false, false, type, sccmType)
      {
      }

      public event PropertyChangedEventHandler PropertyChanged;

      protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
      {
        var handler = PropertyChanged;
        if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
      }

      public enum PathType { Source, Target }
    }

    #endregion Summary Data
  }

  /// <summary>
  /// What an import holds: objects of one kind or a folder of several kinds.
  /// </summary>
  public enum ImportObjectNameEnum
  {
    /// <summary>
    /// ImportObjectName returns Object when ObjectTypes is null or has at most one entry, and
    /// Folder for more.
    /// </summary>
    Object,
    Folder
  }
}
