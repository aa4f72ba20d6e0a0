using System;
using System.Collections.Generic;
using System.Net;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.Serialization;
using FuncLib;
using Microsoft.ConfigurationManagement.ManagementProvider;
using SCCM.Automation;
using SCCM.Automation.DataContainer;
using SCCM.Automation.DataContainer.Interfaces;
using SCCM.Automation.Enum;
using SCCM.Automation.Filter;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter.Model;
using weldeDor.sccmTeleporter.View.Controls;

namespace weldeDor.sccmTeleporter.Model {
    public class SccmModel {
        #region readonly fields
        public static bool DebugMode = false;
        /// <summary>
        /// The empty name makes FilePath the program's folder; WorkingDirectory uses its
        /// DirectoryPath.
        /// </summary>
        public static AppDataFile AppDataFile = new AppDataFile("");
        /// <summary>
        /// Guid.Empty marks the "none" group. ImportSccmData distributes only when the group id is
        /// not Guid.Empty, so choosing this group means no distribution.
        /// </summary>
        private static readonly SccmDistributionPointGroup noneDistributionPointGroup = new SccmDistributionPointGroup(Guid.Empty, "n.a.", string.Empty);
        private static XDocument compatibilityXml;
        // order of an import: content before what uses it, drivers after the driver packages (also those task sequences bring), deployments before the remaining collections (theirs follow the deployed type's rules)
        private static readonly SCCMObjectContainerTypes[] importOrder = { SCCMObjectContainerTypes.Package, SCCMObjectContainerTypes.DriverPackage, SCCMObjectContainerTypes.OSImage,
            SCCMObjectContainerTypes.Application, SCCMObjectContainerTypes.TaskSequence, SCCMObjectContainerTypes.Driver, SCCMObjectContainerTypes.Deployment, SCCMObjectContainerTypes.DeviceCollection, SCCMObjectContainerTypes.UserCollection };
        #endregion
        #region Properties

        #region Autoproperties
        public string TrialBranding;

        /// <summary>
        /// connection settings the connect dialog fills
        /// </summary>
        public string SccmUser { get; set; }
        public string SccmPassword { get; set; }
        public CredentialType CredentialType { get; set; }
        public string UncShare { get; set; }
        public string SccmSiteCode { get; set; }

        /// <summary>
        /// folder filters per object type (applications, driver and content packages, update packages, queries,
        /// task sequences, scripts)
        /// </summary>
        public string AppFolderFilter { get; set; }
        public string DpFolderFilter { get; set; }
        public string CpFolderFilter { get; set; }
        public string UpFolderFilter { get; set; }
        public string QInFolderFilter { get; set; }
        public string QUsFolderFilter { get; set; }
        public string QStFolderFilter { get; set; }
        public string QAlFolderFilter { get; set; }
        public string QMsFolderFilter { get; set; }
        public string QSuFolderFilter { get; set; }
        public string TaFolderFilter { get; set; }
        public string ScFolderFilter { get; set; }

        /// <summary>
        /// filters of the load from SCCM (saved to and loaded from .tpf files)
        /// </summary>
        public LoadFromSccmData LoadFromSccmData { get; set; } = new LoadFromSccmData();
        /// <summary>
        /// export settings (saved to and loaded from .ini files)
        /// </summary>
        public ExportContentData ExportContentData { get; set; } = new ExportContentData();
        /// <summary>
        /// import settings (the last ones the import dialog used; saved to and loaded from .xml files)
        /// </summary>
        public ImportContentData ImportContentData { get; set; } = new ImportContentData();
        /// <summary>
        /// error of the last operation that failed (null: none failed)
        /// </summary>
        public Exception LastError { get; private set; }
        /// <summary>
        /// the collector the dialogs hand in (see <see cref="Model.DataCollector"/>)
        /// </summary>
        public DataCollector DataCollector { get; set; }
        /// <summary>
        /// stop request of the running load, export or import (the caller sets it and cancels its source), checked before each object and copied file
        /// </summary>
        public System.Threading.CancellationToken StopToken { get; set; }
        /// <summary>
        /// told what the running load, export or import does next, before each object and copied file (the UI shows it and lets its dispatcher work)
        /// </summary>
        public Action<string> Progress { get; set; }

		#endregion
        #region readonly Properties

        /// <summary>
        /// provides a default distributionPointGroup always exists
        /// </summary>
        public static SccmDistributionPointGroup NoneDistributionPointGroup {
            get => noneDistributionPointGroup;
        }
        /// <summary>
        /// Returns if MT is in Trialmode
        /// </summary>
        public bool IsTrial { get; }
        /// <summary>
        /// holds credentials for sourceSide if non default credentials are used
        /// </summary>
        public NetworkCredential SourceNetworkCredential { get => m_sourceNetCred; set => m_sourceNetCred = value; }
        /// <summary>
        /// holds credentials for targetSide if non default credentials are used
        /// </summary>
        public NetworkCredential TargetNetworkCredential { get => m_targetNetCred; set => m_targetNetCred = value; }
        /// <summary>
        /// Set by CheckPermissions and reset to false by Disconnect.
        /// </summary>
        public bool HasExportPermissions { get; private set; }
        public bool HasImportPermissions { get; private set; }
        #endregion
        #region readonly delegate Properties
        public bool IsConnected {
            // Needs both a validated licence and a live provider; a provider that is not connected
            // counts as false.
            get => m_license.IsValidated && m_sccmProvider?.IsConnected == true;
        }
        /// <summary>
        /// These all give null while no provider is connected.
        /// </summary>
        public string SiteServer { get => m_sccmProvider?.SiteServer; }
        public string SiteName { get => m_sccmProvider?.SiteName; }
        public string SiteVersion { get => m_sccmProvider?.SiteVersion; }
        public string SiteCode { get => m_sccmProvider?.SiteCode; }
        public string ConnectedUser { get => m_sccmProvider?.ConnectedUser; }
        /// <summary>
        /// the server the model is connected to (<see cref="SiteServer"/>)
        /// </summary>
        public string Server { get => SiteServer; }
        /// <summary>
        /// the connection to the site (its managers' view)
        /// </summary>
        public SccmModel SccmManager { get => this; }
        /// <summary>
        /// the content actions (import, export) of the site and their settings
        /// </summary>
        public SccmModel ContentActionManager { get => this; }
        /// <summary>
        /// the folder worker of the site
        /// </summary>
        public SCCMObjectContainerNodes SccmWorker { get => m_sccmObjectContainerNodes; }
        /// <summary>
        /// the site server connection (null while not connected)
        /// </summary>
        public SCCMProvider SccmServer { get => m_sccmProvider; }
        /// <summary>
        /// folder of the settings files (.tpf, .ini)
        /// </summary>
        public static string WorkingDirectory { get => AppDataFile.DirectoryPath; }
        #endregion
        public Dictionary<SCCMObjectContainerTypes, List<SccmFolder>> SccmFolderDictionary { get => m_sccmFolderDictionary; }
        public Dictionary<SCCMObjectContainerTypes, List<SccmFolder>> SccmFolderHierarchicDictionary { get => m_sccmFolderHierarchicDictionary; }
        public List<SccmDistributionPointGroup> SccmDistributionPointGroupList { get => m_sccmDistributionPointGroupList; }
        public Dictionary<SCCMObjectContainerTypes, List<SccmCategory>> SccmCategoryDictionary { get => m_sccmCategoryDictionary; }
        public ImportContentData MandatoryImportSettings { get; private set; } = null;
        public ExportContentData MandatoryExportSettings { get; private set; } = null;
        public bool IsRestrictedMode { get => IsImportAdminMode || IsExportAdminMode; }
        public bool IsImportAdminMode { get; private set; } = true;
        public bool IsExportAdminMode { get; private set; } = true;

        #region private fields
        private NetworkCredential m_targetNetCred;
        private NetworkCredential m_sourceNetCred;
        private License m_license;
        private SCCMProvider m_sccmProvider;
        private FLibProvider m_fLibProvider;
        private FLibLogging m_fLibLogging;
		private SCCMApplications m_sccmApplications;
        private SCCMPackages m_sccmPackages;
        private SCCMDriver m_sccmDriver;
        private SCCMTaskSequence m_sccmTaskSequence;
        private SCCMQuery m_sccmQuery;
        private SCCMObjectContainerNodes m_sccmObjectContainerNodes;
        private SCCMContentPackages m_sccmContentPackages;
        private SCCMDistributionPoints m_sccmDistributionPoints;
        private SCCMPermissions m_sccmPermissions;
        private SCCMCollections m_sccmCollections;
        private SCCMCategories m_sccmCategories;
        private SCCMConfigurationItem m_sccmConfigurationItem;
        private SCCMScripts m_sccmScripts;
        private Dictionary<SCCMObjectContainerTypes, List<SccmFolder>> m_sccmFolderDictionary;
        private Dictionary<SCCMObjectContainerTypes, List<SccmFolder>> m_sccmFolderHierarchicDictionary;
        private Dictionary<SCCMObjectContainerTypes, List<SccmCategory>> m_sccmCategoryDictionary;
        private List<SccmDistributionPointGroup> m_sccmDistributionPointGroupList;
        private List<SccmCollection> m_userCollections;
        private List<SccmCollection> m_deviceCollections;
        private bool m_useTmpSccmFolder;
        // the running import: source id → id in the site, created objects and folders (for a rollback), objects still to import
        private Dictionary<string, string> m_importedIdDictionary;
        private List<string> m_importedIdList;
        /// <summary>
        /// Ids are added in creation order, so a parent comes before its children and
        /// RollbackImport removes them in reverse.
        /// </summary>
        private List<uint> m_createdFolderList;
        private Dictionary<string, ISCCMData> m_pendingImportDictionary;

        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// fLibProvider must not be null: its Logging is read right away.
        /// </summary>
        public SccmModel(FLibProvider fLibProvider, License license) {
            m_fLibProvider = fLibProvider;
            m_fLibLogging = fLibProvider.Logging;
            m_license = license;
        }
        /// <summary>
        /// model with the program's FuncLib provider and licence
        /// </summary>
        public SccmModel() : this(Helper.FLibProvider, License.Instance) {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Without user and password the connection uses the current user's credentials.
        /// </summary>
        public void Connect(string server, ContentControlMode mode) {
            Connect(server, null, null, mode);
        }
        public void Connect(string server, string user, string pw, ContentControlMode mode) {
            // The licence is checked before ConnectToSite disconnects, so a failed check keeps the
            // current connection.
            CheckLicense();
            ConnectToSite(server, user, pw, mode);
        }
        /// <summary>
        /// connects to the site of <paramref name="server"/> and reads its folders, categories and DP groups (behind the licence check of <see cref="Connect(string, string, string, ContentControlMode)"/>)
        /// </summary>
        internal void ConnectToSite(string server, string user, string pw, ContentControlMode mode) {
            // The old connection, its credentials and its cached site data go first. If the new
            // connect then throws, the model is left disconnected.
            Disconnect();
            var sccmProvider = new SCCMProvider();
            // m_sccmProvider is set only after Connect returns, so a failed connect leaves it
            // null.
            sccmProvider.Connect(server, user, pw);
            m_sccmProvider = sccmProvider;
            m_sccmApplications = new SCCMApplications(sccmProvider);
            m_sccmPackages = new SCCMPackages(sccmProvider);
            m_sccmDriver = new SCCMDriver(sccmProvider);
            m_sccmTaskSequence = new SCCMTaskSequence(sccmProvider);
            m_sccmQuery = new SCCMQuery(sccmProvider);
            m_sccmObjectContainerNodes = new SCCMObjectContainerNodes(sccmProvider);
            m_sccmContentPackages = new SCCMContentPackages(sccmProvider);
            m_sccmDistributionPoints = new SCCMDistributionPoints(sccmProvider);
            m_sccmPermissions = new SCCMPermissions(sccmProvider);
            m_sccmCollections = new SCCMCollections(sccmProvider);
            m_sccmCategories = new SCCMCategories(sccmProvider);
            m_sccmConfigurationItem = new SCCMConfigurationItem(sccmProvider);
            m_sccmScripts = new SCCMScripts(sccmProvider);
            // Credentials are kept only for a named user. Import mode stores them for the target
            // side; every other mode, None included, stores them for the source side. Disconnect
            // has cleared the other side.
            if (!string.IsNullOrEmpty(user)) {
                var credential = new NetworkCredential(user, pw);
                if (mode == ContentControlMode.Import)
                    m_targetNetCred = credential;
                else
                    m_sourceNetCred = credential;
            }
            // SiteCode is read from the provider, so it can only be read after m_sccmProvider has
            // been set above.
            SccmSiteCode = SiteCode;
            SccmUser = user;
            SccmPassword = pw;
            CredentialType = string.IsNullOrEmpty(user) ? CredentialType.CredCurrentUser : CredentialType.CredCustom;
            m_fLibLogging.LogEvent("SccmModel.Connect", "Connected to site " + SiteCode + " (" + SiteName + ") on " + SiteServer + ".", FLibErrorLevels.Information);
            // These reads use the helpers made above, so they must come after them. If one throws,
            // the connection stays open while the data of the later reads stays null.
            CheckPermissions();
            InitSccmFolder();
            InitSccmCategories();
            InitDistributionPointGroups();
        }
        /// <summary>
        /// connects with the given credentials for a pane of <paramref name="mode"/>; true if connected
        /// </summary>
        public bool SccmConnect(string server, string user, SecureString password, ContentControlMode mode = ContentControlMode.None) {
            // A failed licence check or connection throws rather than returning false.
            Connect(server, user, Helper.ToInsecureString(password), mode);
            return IsConnected;
        }
        /// <summary>
        /// drops the collections read before (the pane calls it after a connect; folders, categories and DP groups of the site stay)
        /// </summary>
        public void CleanUpCheckArea() {
            // Once the lists are null, GetUserCollections and GetDeviceCollections read them from
            // the site again.
            m_userCollections = null;
            m_deviceCollections = null;
        }
        /// <summary>
        /// runs an operation; returns its state message (the error's message if it failed, see <see cref="LastError"/>)
        /// </summary>
        public string RunSccmWebOperation(Action operation) {
            try {
                // Every exception is caught, OperationCanceledException included, and kept in
                // LastError. A success clears LastError, so it only ever describes the last run.
                operation();
                LastError = null;
                return "Done.";
            }
            catch (Exception ex) {
                LastError = ex;
                return ex.Message;
            }
        }
        /// <summary>
        /// tells <see cref="Progress"/> the next step, then throws <see cref="OperationCanceledException"/> if <see cref="StopToken"/> asks for a stop
        /// </summary>
        private void CheckStop(string message) {
            // Progress is told before the check, so the step that stops still shows its message.
            Progress?.Invoke(message);
            StopToken.ThrowIfCancellationRequested();
        }
        /// <summary>
        /// loads the filters (<see cref="LoadSettingsMode.LoadFromSccm"/>) or the export settings from an XML file
        /// </summary>
        public bool LoadSettings(string file, LoadSettingsMode mode) {
            // A missing file or bad XML lands in LastError. The settings are only replaced after
            // deserializing succeeds, so on an error the current ones stay.
            RunSccmWebOperation(() => {
                using (var stream = File.OpenRead(file)) {
                    if (mode == LoadSettingsMode.LoadFromSccm)
                        LoadFromSccmData = (LoadFromSccmData)new XmlSerializer(typeof(LoadFromSccmData)).Deserialize(stream);
                    else
                        ExportContentData = (ExportContentData)new XmlSerializer(typeof(ExportContentData)).Deserialize(stream);
                }
            });
            return LastError == null;
        }
        /// <summary>
        /// saves the filters (<see cref="WriteSettingsMode.Filter"/>) or the export settings to an XML file
        /// </summary>
        public bool SaveSettings(string file, WriteSettingsMode mode) {
            RunSccmWebOperation(() => {
                // File.Create overwrites an existing file.
                using (var stream = File.Create(file)) {
                    if (mode == WriteSettingsMode.Filter)
                        new XmlSerializer(typeof(LoadFromSccmData)).Serialize(stream, LoadFromSccmData);
                    else
                        new XmlSerializer(typeof(ExportContentData)).Serialize(stream, ExportContentData);
                }
            });
            return LastError == null;
        }
        /// <summary>
        /// adds the collections the include and exclude rules of the content's collections name (from the site of
        /// <paramref name="siteCode"/>), recursively if <paramref name="recursive"/>
        /// </summary>
        public void ResolveCollectionIncludeExcludeRelations(string siteCode, ContentItem contentItem, bool recursive) {
            // Does nothing without content or a connection. It also does nothing when siteCode is
            // not the connected site, so content from another site is never resolved against this
            // one.
            if (contentItem == null || m_sccmProvider?.IsConnected != true || siteCode != SiteCode)
                return;
            var collections = contentItem.ItemList.Select(w => w.SCCMObject).OfType<SCCM.Automation.SccmCollection>().ToList();
            // An index loop, not foreach: with recursive set, referenced collections are appended
            // during the loop and their rules are visited as well.
            for (var i = 0; i < collections.Count; i++) {
                foreach (var rule in collections[i].Rules.Where(r => r.RuleType == CollectionRuleType.Include || r.RuleType == CollectionRuleType.Exclude)) {
                    // A collection already in the list is skipped. This also ends reference
                    // cycles, because each added collection is in ItemList by the time it comes up
                    // again. Ids that are not collections on the site are skipped too.
                    if (contentItem.ItemList.Any(w => w.Id == rule.ReferenceCollectionID) || !(m_sccmProvider.GetObject(rule.ReferenceCollectionID) is SCCM.Automation.SccmCollection referenced))
                        continue;
                    // Added collections are marked for export.
                    contentItem.ItemList.Add(new SccmDataWrapper(referenced) { ExportState = ExportState.Marked });
                    if (recursive)
                        collections.Add(referenced);
                }
            }
        }
        public void CheckPermissions() {
            HasExportPermissions = CheckExportPermissions();
            HasImportPermissions = CheckImportPermissions();
        }
        /// <summary>
        /// Without a connection there is no permission helper, and both checks give false.
        /// </summary>
        public bool CheckExportPermissions() => m_sccmPermissions?.HasRights(SccmRights.Read) == true;
        /// <summary>
        /// Import needs read, create and delete rights together; missing any one of them gives
        /// false.
        /// </summary>
        public bool CheckImportPermissions() => m_sccmPermissions?.HasRights(SccmRights.Read | SccmRights.Create | SccmRights.Delete) == true;
        private bool CheckAndComparePermissionXmls(XDocument permissionXml, XDocument embeddedPermisionXml) {
            return true;
        }
        /// <summary>
        /// creates name filters for given contentList (its lines marked for export and not ignored); each filter is an alternative
        /// </summary>
        public List<Filter> CreateNameFilter(IEnumerable<SccmDataWrapper> contentList) => contentList.Where(w => w.ExportState != ExportState.NotMarked && w.ImportState != ImportState.Ignore)
            .Select(w => new Filter { Connector = Connector.None, PropertyName = "Name", TestValue = w.Name, FilterText = string.Empty, SccmType = new SccmObjectType(w.ObjectType) }).ToList();

        /// <summary>
        /// Does nothing while not connected. The type helpers such as m_sccmApplications are not
        /// cleared and keep the old provider, so callers must check IsConnected first.
        /// </summary>
        public void Disconnect() {
            if (m_sccmProvider == null)
                return;
            m_sccmProvider.Disconnect();
            m_sccmProvider = null;
            m_sourceNetCred = null;
            m_targetNetCred = null;
            HasExportPermissions = false;
            HasImportPermissions = false;
            m_sccmFolderDictionary = null;
            m_sccmFolderHierarchicDictionary = null;
            m_sccmCategoryDictionary = null;
            m_sccmDistributionPointGroupList = null;
            CleanUpCheckArea();
        }
        /// <summary>
        /// loads the export data of the line (application / task sequence with its references / package) from the site, unless loaded
        /// </summary>
        public void GetExtendenObjectData(SccmDataWrapper sccmDataWrapper, bool reload = false) {
            // Loads once unless reload is set.
            if (sccmDataWrapper.IsExtendedDataLoaded && !reload)
                return;
            // A reload reads the object from the site again, which needs a connection. If the site
            // returns nothing, the wrapper's own object is used.
            sccmDataWrapper.Data = CreateSccmData((reload ? m_sccmProvider.GetObject(sccmDataWrapper.Id) : null) ?? sccmDataWrapper.SCCMObject);
        }
        private ISCCMData CreateSccmData(SccmObject sccmObject) {
            // Only applications and task sequences get their own container; every other type
            // becomes an ExportPackage.
            if (sccmObject is SCCM.Automation.ApplicationContainers.SccmApplication application)
                return new ApplicationDataContainer(application);
            // References are built with CreateSccmData again, so a referenced task sequence gets
            // its references as well.
            if (sccmObject is SccmTaskSequence taskSequence)
                return new TaskSequenceDataContainer(taskSequence) { References = m_sccmTaskSequence.GetReferences(taskSequence).Select(CreateSccmData).ToList() };
            return new ExportPackage(sccmObject);
        }
        /// <summary>
        /// the objects of <paramref name="sccmType"/> on the site
        /// </summary>
        public List<SccmDataWrapper> GetSccmContent(SCCMObjectContainerTypes sccmType) => m_sccmProvider.GetObjects(sccmType).Select(o => new SccmDataWrapper(o)).ToList();

        /// <summary>
        /// the objects on the site that pass <paramref name="filterList"/> (per type the filters name); a stop (<see cref="StopToken"/>) throws, nothing is returned
        /// </summary>
        public List<SccmDataWrapper> GetSccmContent(List<Filter> filterList) => m_sccmProvider.GetObjects(filterList).Select(o => { CheckStop("Loading " + o.ObjectContainerType + " '" + o.Name + "'"); return new SccmDataWrapper(o); }).ToList();

        private void InitDistributionPointGroups() {
            // The "none" group always comes first, so a picker has it even when the site has no
            // groups.
            m_sccmDistributionPointGroupList = new List<SccmDistributionPointGroup> { NoneDistributionPointGroup };
            m_sccmDistributionPointGroupList.AddRange(m_sccmDistributionPoints.GetDistributionPointGroups().Select(g => new SccmDistributionPointGroup(g.GroupID, g.Name, g.Description)));
        }

        public void InitSccmCategories() {
            // Only application and driver categories are read. A lookup for any other type throws
            // KeyNotFoundException.
            m_sccmCategoryDictionary = new Dictionary<SCCMObjectContainerTypes, List<SccmCategory>> {
                { SCCMObjectContainerTypes.Application, m_sccmCategories.GetCategories(SCCMObjectContainerTypes.Application) },
                { SCCMObjectContainerTypes.Driver, m_sccmCategories.GetCategories(SCCMObjectContainerTypes.Driver) }
            };
        }

        public void InitSccmFolder() {
            m_sccmFolderDictionary = new Dictionary<SCCMObjectContainerTypes, List<SccmFolder>>();
            m_sccmFolderHierarchicDictionary = new Dictionary<SCCMObjectContainerTypes, List<SccmFolder>>();
            foreach (SCCMObjectContainerTypes type in Enum.GetValues(typeof(SCCMObjectContainerTypes))) {
                // Skips alias types (those that normalize to another type), SmsCollections and
                // deployments, so none of these has a key in either dictionary.
                if (SccmObjectTypes.Normalize(type) != type || type == SCCMObjectContainerTypes.SmsCollections || type == SCCMObjectContainerTypes.Deployment)
                    continue;
                var folderList = m_sccmObjectContainerNodes.GetFolders(type);
                var rootList = new List<SccmFolder>();
                foreach (var folder in folderList) {
                    // A folder whose parent is missing from the list also becomes a root, so it
                    // still shows.
                    var parent = FindParentSccmFolder(folderList, folder.ParentContainerNodeID);
                    if (parent == null)
                        rootList.Add(folder);
                    else
                        parent.SubFolders.Add(folder);
                }
                // The flat and the hierarchic dictionary hold the same folder objects.
                m_sccmFolderDictionary[type] = folderList;
                m_sccmFolderHierarchicDictionary[type] = rootList;
            }
        }

        private void InitMandatorySettings(NetworkCredential creds, ContentControlMode controlMode) {
        }
        private ExportContentData InitMandatoryExportSetting(string settingsFile) => null;
        private ImportContentData InitMandatoryImportSetting(string settingsFile) => null;
        private bool IsMandatorySettingsAdmin(string configShare, string userName) => true;

        /// <summary>
        /// A linear search per folder, so building the tree takes n² steps for n folders of a type.
        /// </summary>
        private SccmFolder FindParentSccmFolder(List<SccmFolder> folderList, uint parentContainerNodeID) => parentContainerNodeID == CASYS.PARAM_ROOTID ? null : folderList.FirstOrDefault(f => f.ContainerNodeID == parentContainerNodeID);
        /// <summary>
        /// loads the content of a content file (.smc); null if the file holds no content (the error: <see cref="LastError"/>)
        /// </summary>
        public IEnumerable<SccmDataWrapper> LoadSccmContentFromFile(string filePath) {
            // Stays null when reading fails; the error is then in LastError.
            List<SccmDataWrapper> contentList = null;
            RunSccmWebOperation(() => {
                // A file that deserializes to another type is turned into an InvalidDataException.
                if (!(FLibSerialization.DeserializeBinary(File.ReadAllBytes(filePath), typeof(weldeDor.sccmTeleporter.DataContainer.TeleporterDataContainer), typeof(ISCCMData)) is weldeDor.sccmTeleporter.DataContainer.TeleporterDataContainer teleporterDataContainer))
                    throw new InvalidDataException(filePath + " is no content file.");
                // The folder name comes from the export data in the file, so an import can find
                // the copied content.
                contentList = teleporterDataContainer.ContentList.Select(d => new SccmDataWrapper(d) { ContentDirectoryName = ContentDirectoryNameOf(d) }).ToList();
            });
            return contentList;
        }
        /// <summary>
        /// writes the lines (with their export data) to the content file of <paramref name="exportContentData"/> and copies the content folders of
        /// their applications, packages, drivers, driver packages and OS images (also those their task sequences reference) as its settings say.
        /// On an error or a stop (<see cref="StopToken"/>, checked before each object and copied file) what the export created is removed and no file
        /// is written (the error: <see cref="LastError"/>)
        /// </summary>
        public void ExportSccmContentToFile(List<SccmDataWrapper> contentList, ExportContentData exportContentData) {
            // exportedPathList holds the targets this run wrote, so a folder shared by several
            // lines or references is copied once. createdPathList holds what has to be deleted on
            // an error.
            var exportedPathList = new List<string>();
            var createdPathList = new List<string>();
            RunSccmWebOperation(() => {
                try {
                    var teleporterDataContainer = new weldeDor.sccmTeleporter.DataContainer.TeleporterDataContainer();
                    foreach (var sccmDataWrapper in contentList) {
                        // A stop throws here. The catch below deletes what was created and
                        // rethrows, and RunSccmWebOperation keeps the error.
                        CheckStop("Exporting " + sccmDataWrapper.ObjectType + " '" + sccmDataWrapper.Name + "'");
                        GetExtendenObjectData(sccmDataWrapper);
                        // A task sequence has no content of its own; only what it references is
                        // copied.
                        if (sccmDataWrapper.Data is TaskSequenceDataContainer)
                            ExportTaskSequenceContent(sccmDataWrapper, exportedPathList, exportContentData, true, createdPathList);
                        else {
                            SetContentDirectoryName(sccmDataWrapper, exportContentData);
                            CopyContent(sccmDataWrapper.Data, exportedPathList, exportContentData, createdPathList);
                        }
                        teleporterDataContainer.ContentList.Add(sccmDataWrapper.Data);
                    }
                    // The file is written only after all content has been copied, so a failure
                    // before this leaves no content file.
                    File.WriteAllBytes(exportContentData.File, FLibSerialization.SerializeBinary(teleporterDataContainer));
                }
                catch {
                    // Only new folders and files are removed. Existing files that were overwritten
                    // stay overwritten.
                    DeleteCreatedPaths(createdPathList);
                    throw;
                }
            });
        }
        /// <summary>
        /// sets the folder (below the export target of its type) the content of the line goes to: the path of its content folder below the
        /// source folder of its type, else the content folder's name; drivers: their console folder and the last 1 + AdditionalDriverDirDepth
        /// folders of their content path
        /// </summary>
        public void SetContentDirectoryName(SccmDataWrapper sccmDataWrapper, ExportContentData contentData) {
            // An application's folder is the common root of all its deployment types' content,
            // taken relative to ApplicationSource.
            if (sccmDataWrapper.Data is ApplicationDataContainer applicationDataContainer)
                SetApplicationDirectoryName(applicationDataContainer, contentData.ApplicationSource);
            else if (sccmDataWrapper.Data is ExportPackage exportPackage && !string.IsNullOrEmpty(exportPackage.Object?.SourcePath))
                exportPackage.ContentDirectoryName = exportPackage.Object.ObjectContainerType == SCCMObjectContainerTypes.Driver
                    ? Helper.GetDisplayNameAndAdditionalPath(exportPackage.Object.Path ?? string.Empty, exportPackage.Object.SourcePath.Replace('/', '\\'), 1 + contentData.AdditionalDriverDirDepth)[0].Replace('\\', Path.DirectorySeparatorChar)
                    : GetContentDirectoryName(exportPackage.Object.SourcePath, GetCopySettings(exportPackage.Object.ObjectContainerType, contentData).source);
            // The line's folder name mirrors the one in its data.
            sccmDataWrapper.ContentDirectoryName = ContentDirectoryNameOf(sccmDataWrapper.Data);
        }
        private void SetApplicationDirectoryName(ApplicationDataContainer applicationDataContainer, string sccmSourcePath) {
            var rootPath = GetContentRootPath(applicationDataContainer);
            // A null root means no content, and CopyApplicationContent then copies nothing.
            applicationDataContainer.ContentDirectoryName = rootPath == null ? null : GetContentDirectoryName(rootPath, sccmSourcePath);
        }
        private void CopyApplicationContent(ISCCMData sccmData, List<string> exportedPathList, IContentData contentData, List<string> createdPathList, bool onlyContentDir) {
            var applicationDataContainer = (ApplicationDataContainer)sccmData;
            if (applicationDataContainer.ContentDirectoryName == null)
                return;
            var targetPath = Path.Combine(contentData.ApplicationTarget, applicationDataContainer.ContentDirectoryName);
            // Copies from the common content root, not from ApplicationSource.
            CopyContentDir(applicationDataContainer.Application.Name, GetContentRootPath(sccmData), targetPath, contentData.IsApplicationOverwriteExistingContent, onlyContentDir, exportedPathList, createdPathList);
        }
        /// <summary>
        /// copies the content of the objects the task sequence references (their folder names set again if <paramref name="forceSetDirectoryName"/> or unset)
        /// </summary>
        public void ExportTaskSequenceContent(SccmDataWrapper sccmDataWrapper, List<string> exportedPathList, ExportContentData exportContentData, bool forceSetDirectoryName = false, List<string> createdPathList = null) {
            // References share exportedPathList with the caller, so a package used by two task
            // sequences is copied once.
            foreach (var reference in ((TaskSequenceDataContainer)sccmDataWrapper.Data).References) {
                if (forceSetDirectoryName || string.IsNullOrEmpty(ContentDirectoryNameOf(reference)))
                    SetContentDirectoryName(new SccmDataWrapper(reference), exportContentData);
                // Without a list from the caller, what is created here is tracked in a fresh list
                // and not removed on an error.
                CopyContent(reference, exportedPathList, exportContentData, createdPathList ?? new List<string>());
            }
        }
        /// <summary>
        /// copies the content folder of the object to its folder below the export target of its type, if the settings of its type say so
        /// </summary>
        private void CopyContent(ISCCMData sccmData, List<string> exportedPathList, ExportContentData exportContentData, List<string> createdPathList) {
            // Null data or a null object gives the default settings, and with them copy false.
            var copySettings = sccmData?.Object == null ? default : GetCopySettings(sccmData.Object.ObjectContainerType, exportContentData);
            if (!copySettings.copy)
                return;
            if (sccmData is ApplicationDataContainer)
                CopyApplicationContent(sccmData, exportedPathList, exportContentData, createdPathList, copySettings.onlyContentDir);
            else if (sccmData is ExportPackage exportPackage && exportPackage.ContentDirectoryName != null) {
                var targetPath = Path.Combine(copySettings.target, exportPackage.ContentDirectoryName);
                CopyContentDir(exportPackage.Object.Name, exportPackage.Object.SourcePath, targetPath, copySettings.overwrite, copySettings.onlyContentDir, exportedPathList, createdPathList);
                // The exported data points at the copy, not at the original source.
                exportPackage.ContentSourcePath = targetPath;
            }
        }
        /// <summary>
        /// the content settings of an object type: copy (the whole folder, or only its folders), overwrite, source and target folder
        /// </summary>
        private static (bool copy, bool onlyContentDir, bool overwrite, string source, string target) GetCopySettings(SCCMObjectContainerTypes type, IContentData d) {
            // The type is normalized first, so alias types share the settings of their type.
            switch (type = SccmObjectTypes.Normalize(type)) {
                case SCCMObjectContainerTypes.Application:
                    // Copying is on with either flag set. When both are set, the folders-only flag
                    // wins.
                    return (d.IsApplicationCopyContent || d.IsApplicationCopyOnlyContentDir, d.IsApplicationCopyOnlyContentDir, d.IsApplicationOverwriteExistingContent, d.ApplicationSource, d.ApplicationTarget);
                case SCCMObjectContainerTypes.Package:
                    return (d.IsPackageCopyContent || d.IsPackageCopyContentOnlyContentDir, d.IsPackageCopyContentOnlyContentDir, d.IsPackageOverwriteExistingContent, d.PackageSource, d.PackageTarget);
                case SCCMObjectContainerTypes.Driver:
                case SCCMObjectContainerTypes.DriverPackage:
                    return (d.IsDriverCopyContent || d.IsDriverCopyContentOnlyContentDir, d.IsDriverCopyContentOnlyContentDir, d.IsDriverOverwriteExistingContent, d.DriverSource,
                        type == SCCMObjectContainerTypes.Driver ? d.DriverTarget : d.DriverPackageTarget);
                case SCCMObjectContainerTypes.OSImage:
                    return (d.IsOsImageCopyContent || d.IsOsImageCopyContentOnlyContentDir, d.IsOsImageCopyContentOnlyContentDir, d.IsOsImageOverwriteExistingContent, d.OSImageSource, d.OSImageTarget);
            }
            // Every other type gets no copy and no source or target.
            return (false, false, false, null, null);
        }
        /// <summary>
        /// the folder that holds the content of the object (applications: of all their deployment types); null if it has none
        /// </summary>
        private static string GetContentRootPath(ISCCMData sccmData) {
            // Applications use every deployment type's content location, other types their
            // SourcePath; empty paths are left out.
            var pathList = ((sccmData.Object as SCCM.Automation.ApplicationContainers.SccmApplication)?.DeploymentTypes.Select(t => t.ContentLocation) ?? new[] { sccmData.Object.SourcePath }).Where(p => !string.IsNullOrEmpty(p)).ToList();
            var rootPath = pathList.FirstOrDefault()?.TrimEnd('\\', '/');
            // Walks up until every path lies below the root. For example, \\s\a\x\1 and \\s\a\y
            // give \\s\a\x, then \\s\a. Paths without a common folder end in null.
            while (!string.IsNullOrEmpty(rootPath) && pathList.Any(p => !IsPathBelow(p, rootPath)))
                rootPath = Path.GetDirectoryName(rootPath);
            return string.IsNullOrEmpty(rootPath) ? null : rootPath;
        }
        /// <summary>
        /// the path of the content folder below the source folder, else the content folder's name
        /// </summary>
        private static string GetContentDirectoryName(string contentPath, string sourcePath) {
            var sourceTargetPair = new SourceTargetPair { Search = sourcePath?.TrimEnd('\\', '/'), Replace = string.Empty, SourcePath = contentPath };
            var relativePath = sourceTargetPair.ResultPath.Trim('\\', '/');
            // The relative path is used only when the content lies below the source folder and the
            // rest is not empty. Otherwise only the last folder name is kept: D:\Other\App1 gives
            // App1.
            return sourceTargetPair.ResultPath != contentPath && IsPathBelow(contentPath, sourceTargetPair.Search) && relativePath.Length > 0 ? relativePath : Path.GetFileName(contentPath.TrimEnd('\\', '/'));
        }
        /// <summary>
        /// Only applications and packages carry a folder name; every other kind gives null.
        /// </summary>
        private static string ContentDirectoryNameOf(ISCCMData sccmData) => (sccmData as ApplicationDataContainer)?.ContentDirectoryName ?? (sccmData as ExportPackage)?.ContentDirectoryName;
        /// <summary>
        /// the lines of <paramref name="contentList"/> the connected site cannot take (scripts need release 1706 or later)
        /// </summary>
        public List<SccmDataWrapper> CheckSccmCompatibility(List<SccmDataWrapper> contentList) => contentList.Where(w => w.ObjectType == SCCMObjectContainerTypes.Script && m_sccmProvider.Version.CurrentVersion.Version < 1706).ToList();
        /// <summary>
        /// imports the lines to import (ImportState Import or Failed) into the connected site by the rules of <paramref name="importContentData"/>:
        /// names, folders, content copy, collections, deployments, DP group, owner, duplicate drivers. On an error the import rolls back all it
        /// created (OnImportError Rollback) or goes on (Continue). The lines tell their result (ImportState, OperationState), <see cref="LastError"/> the last error.
        /// A stop (<see cref="StopToken"/>, checked before each line and copied file) counts as an error of the line it meets (Failed, "canceled"):
        /// Rollback removes all this import created, Continue keeps what is done; either way the import ends there (the lines after it are left as they are).
        /// </summary>
        public void ImportSccmContentToSccm(List<SccmDataWrapper> contentList, ImportContentData importContentData) {
            // Sorted by importOrder. Types missing from it get index -1 and go first. OrderBy is
            // stable, so lines of one type keep their list order.
            var importList = contentList.Where(w => w.ImportState == ImportState.Import || w.ImportState == ImportState.Failed).OrderBy(w => Array.IndexOf(importOrder, SccmObjectTypes.Normalize(w.ObjectType))).ToList();
            // Incompatible lines are not left out. Each one fails in the loop, so with Rollback
            // the first of them undoes the whole import.
            var incompatibleList = CheckSccmCompatibility(importList);
            var importedList = new List<SccmDataWrapper>();
            var importedPathList = new List<string>();
            var createdPathList = new List<string>();
            // Source ids are compared case-insensitively throughout the import.
            m_importedIdDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            m_importedIdList = new List<string>();
            m_createdFolderList = new List<uint>();
            // Runs outside the try, so an error here leaves this method before any line is
            // imported.
            importList.ForEach(w => GetExtendenObjectData(w));
            // For a duplicate id the first line wins. These pending entries let a reference pull
            // in a later line of this import ahead of its turn.
            m_pendingImportDictionary = importList.GroupBy(w => w.Id, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First().Data, StringComparer.OrdinalIgnoreCase);
            LastError = null;
            foreach (var wrapper in importList) {
                try {
                    CheckStop("Importing " + wrapper.ObjectType + " '" + wrapper.Name + "'");
                    if (incompatibleList.Contains(wrapper))
                        throw new NotSupportedException("Site " + SiteCode + " (release " + m_sccmProvider.Version.CurrentVersion.Version + ") cannot take " + wrapper.ObjectType + " '" + wrapper.Name + "'.");
                    // A null template means the rules of the line's own type.
                    var importedId = ImportSccmData(wrapper.Data, null, importContentData, importedPathList, createdPathList);
                    // A line already pulled in as a reference gets that id back and counts as
                    // imported. Groups and deployments that the settings do not import give null.
                    wrapper.OperationState = importedId == null ? "Not imported (import settings)." : "Imported as " + importedId + ".";
                    if (importedId != null) {
                        wrapper.ImportState = ImportState.Imported;
                        importedList.Add(wrapper);
                    }
                }
                catch (Exception ex) {
                    LastError = ex;
                    wrapper.ImportState = ImportState.Failed;
                    wrapper.OperationState = ex.Message;
                    m_fLibLogging.LogEvent("SccmModel.Import", "Import of " + wrapper.ObjectType + " '" + wrapper.Name + "' failed: " + ex.Message, FLibErrorLevels.Error);
                    // Rollback removes everything created so far, puts the lines done before back
                    // to Import and ends the loop.
                    if (importContentData.OnImportError == ErrorBehavior.Rollback) {
                        RollbackImport(createdPathList);
                        foreach (var imported in importedList) {
                            imported.ImportState = ImportState.Import;
                            imported.OperationState = "Rolled back.";
                        }
                        break;
                    }
                    // Continue goes on with the next line, except after a stop. Objects created
                    // for the failed line's references are kept.
                    if (ex is OperationCanceledException)
                        break;
                }
            }
            // Caches are dropped and folders read again after every import, a failed or stopped
            // one included, so new collections and folders show.
            m_userCollections = null;
            m_deviceCollections = null;
            InitSccmFolder();
        }
        /// <summary>
        /// imports one object (a group: its items) unless this import did already; returns its id in the site (null: not to be imported).
        /// The settings come from <paramref name="importSettings"/> (a template) or from the rules of the object's type.
        /// </summary>
        private string ImportSccmData(ISCCMData sccmData, ObjectImportSettings importSettings, ImportContentData importContentData, List<string> importedPathList, List<string> createdPathList) {
            if (sccmData is SCCMObjectContainer container) {
                // A group is never created itself; its items are imported by their types' rules,
                // and the line shows "not imported".
                container.Items.ForEach(i => ImportSccmData(i, null, importContentData, importedPathList, createdPathList));
                return null;
            }
            // An object that this run already imported, as a reference or as a duplicate line, is
            // not created twice.
            if (m_importedIdDictionary.TryGetValue(sccmData.Object.Id, out var importedId))
                return importedId;
            // Removed from pending before its references are followed. A cycle back to this object
            // therefore does not import it again; it gets the unmapped source id.
            m_pendingImportDictionary.Remove(sccmData.Object.Id);
            var data = (ISCCMData)ObjectCopier.Clone<object>(sccmData); // as object: the copier refuses the (not serializable) interface type
            // Only the clone is changed, so the line's own data stays as exported, and a Failed
            // line retries from it.
            var sccmObject = data.Object;
            var type = sccmObject.ObjectContainerType;
            // The template is cloned per object, so a template shared by several references is
            // never changed by one of them.
            data.ImportSettings = importSettings = ObjectCopier.Clone(importSettings ?? CreateImportSettings(type, type, importContentData));
            if (data is ApplicationDataContainer applicationDataContainer) {
                // the applications it depends on or supersedes come first, so that it can point at them
                foreach (var id in applicationDataContainer.Application.Dependencies.Concat(applicationDataContainer.Application.Supersedes))
                    ImportReferencedId(id, null, importContentData, importedPathList, createdPathList);
                // Runs after its dependencies are imported, so MapImportedId finds their new ids.
                SetApplicationImportSettings(applicationDataContainer, importSettings, importContentData);
            }
            else if (data is TaskSequenceDataContainer taskSequenceDataContainer)
                SetTaskSequenceImportSettings(taskSequenceDataContainer, importSettings, CreateImportSettings(SCCMObjectContainerTypes.Application, SCCMObjectContainerTypes.Application, importContentData),
                    CreateImportSettings(SCCMObjectContainerTypes.Package, SCCMObjectContainerTypes.Package, importContentData), importContentData, importedPathList, createdPathList);
            else {
                var rename = GetRenameSettings(type, importContentData, false);
                // For example, search "Old" and replace "New" turn "Old Pkg" into "New Pkg".
                sccmObject.Name = importSettings.Name = RenameContent(sccmObject.Name, rename.search, rename.replace, importContentData.IsSearchNameRegex);
            }
            // The object stays out of pending, so later references to it keep the source id.
            if (!SetObjectImportSettings(sccmObject, importSettings, importContentData, importedPathList, createdPathList))
                return null;
            // For example, the pattern "Imported\{Source}" with the path "Apps\Office" gives
            // "Imported\Apps\Office". A null pattern gives an empty path, and with it the FolderId
            // folder itself.
            importSettings.FolderPath = (importSettings.FolderPath ?? string.Empty).Replace("{Source}", sccmObject.Path ?? string.Empty);
            sccmObject.FolderId = importSettings.FolderId = CreateSccmFolderPath(importSettings.FolderId, importSettings.FolderPath, type, m_createdFolderList);
            // Must come before CreateObject, so the new object points at the copied content.
            SetImportContentPaths(data, importSettings, importContentData, importedPathList, createdPathList);
            var created = m_sccmProvider.CreateObject(sccmObject);
            // Keyed by the source id, which MapImportedId and the already-imported check look up.
            m_importedIdDictionary[sccmData.Object.Id] = created.Id;
            m_importedIdList.Add(created.Id);
            // Only applications and packages are distributed, and only when a group other than
            // "none" is set.
            if (importSettings.DistributionPointGroupId != Guid.Empty && (type == SCCMObjectContainerTypes.Application || sccmObject is SccmPackage))
                m_sccmDistributionPoints.Distribute(created.Id, importSettings.DistributionPointGroupId);
            // Approval needs the created script, so it comes after creation;
            // SetObjectImportSettings has set it to wait.
            if (created is SccmScript && importContentData.IsImportScriptAutoApprove)
                m_sccmScripts.Approve(created.Id, ConnectedUser);
            m_fLibLogging.LogEvent("SccmModel.Import", "Imported " + type + " '" + created.Name + "' as " + created.Id + " into site " + SiteCode + ".", FLibErrorLevels.Information);
            return created.Id;
        }
        /// <summary>
        /// the import settings of an object of <paramref name="objectType"/> by the rules of <paramref name="settingsType"/> (the collections of
        /// deployments follow the rules of the deployed type); FolderId is the folder the pattern in FolderPath starts from
        /// </summary>
        private ObjectImportSettings CreateImportSettings(SCCMObjectContainerTypes objectType, SCCMObjectContainerTypes settingsType, ImportContentData d) {
            var isUser = objectType == SCCMObjectContainerTypes.UserCollection;
            // The object type says whether this is a collection; the settings type picks the rule
            // set, so a deployment's collection can follow its application's rules.
            var isCollection = isUser || objectType == SCCMObjectContainerTypes.DeviceCollection;
            var importSettings = new ObjectImportSettings { DistributionPointGroupId = d.DistributionPointGroup?.GroupId ?? Guid.Empty, IsClearOwner = d.IsClearOwner, Owner = d.NewOwner, IsDuplicateAllowed = d.IsDuplicateDriverAllowed };
            void Rules(bool include, bool exclude, bool query, bool direct) {
                importSettings.IsImportIncludeRules = include;
                importSettings.IsImportExcludeRules = exclude;
                importSettings.IsImportQueryRules = query;
                importSettings.IsImportDirectRules = direct;
            }
            SccmFolder folder = null;
            // Types without a case keep the root folder and the source's folder path.
            var pattern = "{Source}";
            switch (SccmObjectTypes.Normalize(settingsType)) {
                case SCCMObjectContainerTypes.Application:
                    folder = !isCollection ? d.ApplicationSccmFolder : isUser ? d.ApplicationUserCollectionSccmFolder : d.ApplicationDeviceCollectionSccmFolder;
                    pattern = !isCollection ? d.ApplicationSccmFolderPattern : isUser ? d.ApplicationUserCollectionSccmFolderPattern : d.ApplicationDeviceCollectionSccmFolderPattern;
                    importSettings.IsImportDeployments = d.IsImportApplicationDeployments;
                    // Without the limiting flag the ids stay null, and SetObjectImportSettings
                    // then keeps the source's limiting collection.
                    importSettings.LimitToCollectionId = d.IsImportApplicationLimitingToCollection ? d.ApplicationDeviceLimitToCollectionId : null;
                    importSettings.UserLimitToCollectionId = d.IsImportApplicationLimitingToCollection ? d.ApplicationUserLimitToCollectionId : null;
                    Rules(d.IsImportApplicationCollectionIncludeRules, d.IsImportApplicationCollectionExcludeRules, d.IsImportApplicationCollectionQueryRules, d.IsImportApplicationCollectionMembers);
                    break;
                case SCCMObjectContainerTypes.Package:
                    folder = !isCollection ? d.PackageSccmFolder : isUser ? d.PackageUserCollectionSccmFolder : d.PackageDeviceCollectionSccmFolder;
                    pattern = !isCollection ? d.PackageSccmFolderPattern : isUser ? d.PackageUserCollectionSccmFolderPattern : d.PackageDeviceCollectionSccmFolderPattern;
                    importSettings.IsImportDeployments = d.IsImportPackageDeployments;
                    importSettings.LimitToCollectionId = d.IsImportPackagetLimitingToCollection ? d.PackageDeviceLimitToCollectionId : null;
                    importSettings.UserLimitToCollectionId = d.IsImportPackagetLimitingToCollection ? d.PackageUserLimitToCollectionId : null;
                    Rules(d.IsImportPackageCollectionIncludeRules, d.IsImportPackageCollectionExcludeRules, d.IsImportPackageCollectionQueryRules, d.IsImportPackageCollectionMembers);
                    break;
                case SCCMObjectContainerTypes.TaskSequence:
                    folder = !isCollection ? d.TasksequenceSccmFolder : isUser ? d.TasksequenceUserCollectionSccmFolder : d.TasksequenceDeviceCollectionSccmFolder;
                    pattern = !isCollection ? d.TasksequenceSccmFolderPattern : isUser ? d.TasksequenceUserCollectionSccmFolderPattern : d.TasksequenceDeviceCollectionSccmFolderPattern;
                    importSettings.IsImportDeployments = d.IsImportTasksequenceDeployments;
                    importSettings.LimitToCollectionId = d.IsImportTasksequenceLimitingToCollection ? d.TasksequenceDeviceLimitToCollectionId : null;
                    importSettings.UserLimitToCollectionId = d.IsImportTasksequenceLimitingToCollection ? d.TasksequenceUserLimitToCollectionId : null;
                    // Rules is not called, so the rule flags keep the defaults of
                    // ObjectImportSettings.
                    break;
                case SCCMObjectContainerTypes.Driver:
                    folder = d.DriverSccmFolder;
                    pattern = d.DriverSccmFolderPattern;
                    break;
                case SCCMObjectContainerTypes.DriverPackage:
                    folder = d.DriverPackageSccmFolder;
                    pattern = d.DriverPackageSccmFolderPattern;
                    break;
                case SCCMObjectContainerTypes.OSImage:
                    folder = d.OSImageSccmFolder;
                    pattern = d.OSImageSccmFolderPattern;
                    break;
                case SCCMObjectContainerTypes.DeviceCollection:
                    folder = d.DeviceCollectionSccmFolder;
                    pattern = d.DeviceCollectionSccmFolderPattern;
                    // Device collections set only the device limit, user collections only the user
                    // limit.
                    importSettings.LimitToCollectionId = d.IsImportDeviceCollectionLimitingToCollection ? d.DeviceCollectionLimitToCollectionId : null;
                    Rules(d.IsImportDeviceCollectionIncludeRules, d.IsImportDeviceCollectionExcludeRules, d.IsImportDeviceCollectionQueryRules, d.IsImportDeviceCollectionDirectRules);
                    break;
                case SCCMObjectContainerTypes.UserCollection:
                    folder = d.UserCollectionSccmFolder;
                    pattern = d.UserCollectionSccmFolderPattern;
                    importSettings.UserLimitToCollectionId = d.IsImportUserCollectionLimitingToCollection ? d.UserCollectionLimitToCollectionId : null;
                    Rules(d.IsImportUserCollectionIncludeRules, d.IsImportUserCollectionExcludeRules, d.IsImportUserCollectionQueryRules, d.IsImportUserCollectionDirectRules);
                    break;
            }
            // With no folder chosen, the pattern starts at the root.
            importSettings.FolderId = folder?.ContainerNodeID ?? CASYS.PARAM_ROOTID;
            importSettings.FolderPath = pattern;
            return importSettings;
        }
        /// <summary>
        /// applies what depends on the kind of object: collections (limiting collection: the source's if the site has it or this import brings
        /// it, else the one of the settings; rules), deployments (object, collection; false if the settings import none), drivers (duplicates),
        /// scripts (version, approval); false if the object is not to be imported
        /// </summary>
        private bool SetObjectImportSettings(SccmObject sccmObject, ObjectImportSettings importSettings, ImportContentData d, List<string> importedPathList, List<string> createdPathList) {
            switch (sccmObject) {
                case SCCM.Automation.SccmCollection collection:
                    var limitToCollectionId = collection.CollectionType == CollectionType.User ? importSettings.UserLimitToCollectionId : importSettings.LimitToCollectionId;
                    // The limiting collection is imported first if it is part of this import.
                    var sourceLimitToCollectionId = ImportReferencedId(collection.LimitToCollectionID, null, d, importedPathList, createdPathList);
                    // The source's limiting collection is used when none is configured, or when
                    // its mapped id is a collection on the site. Otherwise the configured one is
                    // used.
                    collection.LimitToCollectionID = string.IsNullOrEmpty(limitToCollectionId) || m_sccmProvider.GetObject(sourceLimitToCollectionId) is SCCM.Automation.SccmCollection ? sourceLimitToCollectionId : limitToCollectionId;
                    // Include, exclude and query rules follow their flags; every other rule type
                    // counts as a direct rule.
                    collection.Rules.RemoveAll(r => !(r.RuleType == CollectionRuleType.Include ? importSettings.IsImportIncludeRules : r.RuleType == CollectionRuleType.Exclude ? importSettings.IsImportExcludeRules
                        : r.RuleType == CollectionRuleType.Query ? importSettings.IsImportQueryRules : importSettings.IsImportDirectRules));
                    // Collections named by the kept rules are imported first, and the rules then
                    // point at their new ids.
                    foreach (var rule in collection.Rules.Where(r => !string.IsNullOrEmpty(r.ReferenceCollectionID)))
                        rule.ReferenceCollectionID = ImportReferencedId(rule.ReferenceCollectionID, null, d, importedPathList, createdPathList);
                    return true;
                case SccmDeployment deployment:
                    // The deployed object is imported first, so the deployment points at its new
                    // id.
                    deployment.TargetId = ImportReferencedId(deployment.TargetId, null, d, importedPathList, createdPathList);
                    var deployedType = m_sccmProvider.GetObject(deployment.TargetId)?.ObjectContainerType;
                    // If the deployed type's settings import no deployments, the deployment is
                    // skipped. If the deployed object cannot be found, the deployment goes on.
                    if (deployedType != null && !CreateImportSettings(deployedType.Value, deployedType.Value, d).IsImportDeployments)
                        return false;
                    // The key cannot be null for TryGetValue, hence the empty string.
                    m_pendingImportDictionary.TryGetValue(deployment.CollectionID ?? string.Empty, out var collectionData);
                    // A user collection takes the selected user collection. Anything else,
                    // including a collection outside this import, takes the first selected device
                    // collection.
                    var pickedCollection = !d.IsImportForOneCollection ? null : collectionData?.Object.ObjectContainerType == SCCMObjectContainerTypes.UserCollection ? d.SelectedUserCollectionId : d.SelectedCollectionIds?.FirstOrDefault();
                    // Otherwise the collection is imported with the rules of the deployed type; an
                    // application deployment's device collection, for example, uses the
                    // application device collection folder.
                    deployment.CollectionID = pickedCollection?.Id ?? ImportReferencedId(deployment.CollectionID, collectionData == null || deployedType == null ? null
                        : CreateImportSettings(collectionData.Object.ObjectContainerType, deployedType.Value, d), d, importedPathList, createdPathList);
                    return true;
                case SccmDriver driver:
                    // An existing duplicate fails the line unless duplicates are allowed.
                    if (!importSettings.IsDuplicateAllowed && m_sccmDriver.FindDuplicate(driver) != null)
                        throw new InvalidOperationException("The driver '" + driver.Name + "' (" + driver.INFFile + ", " + driver.DriverVersion + ") exists in site " + SiteCode + ".");
                    // Only driver packages this import created are kept, pointing at their new
                    // ids. importOrder puts driver packages and task sequences before drivers so
                    // that these exist by then.
                    driver.DriverPackages = driver.DriverPackages.Where(m_importedIdDictionary.ContainsKey).Select(MapImportedId).ToList();
                    return true;
                case SccmScript script:
                    var existingScript = m_sccmScripts.GetByName(script.Name);
                    if (existingScript != null && d.IsImportScriptWithHeigherVersion)
                        script.ScriptVersion = existingScript.ScriptVersion + 1;
                    // Every imported script waits for approval; ImportSccmData approves it
                    // afterwards if auto-approve is set.
                    script.ApprovalState = "Waiting";
                    script.Approver = null;
                    return true;
            }
            return true;
        }
        /// <summary>
        /// the id in the site of a referenced object: the one this import gives it (importing it first if it is to be imported), else the id as it is
        /// </summary>
        private string ImportReferencedId(string id, ObjectImportSettings importSettings, ImportContentData importContentData, List<string> importedPathList, List<string> createdPathList) {
            // A null id returns null. Only objects pending in this import are imported.
            if (id != null && m_pendingImportDictionary.TryGetValue(id, out var sccmData))
                ImportSccmData(sccmData, importSettings, importContentData, importedPathList, createdPathList);
            return MapImportedId(id);
        }
        /// <summary>
        /// Ids this import did not create come back unchanged.
        /// </summary>
        private string MapImportedId(string id) => id != null && m_importedIdDictionary.TryGetValue(id, out var importedId) ? importedId : id;
        /// <summary>
        /// points the content paths of the object at their target and copies the content there if the settings say so (copy content, or only
        /// its folders) and a target folder is given: below it goes the export's content folder name, else the content's path below the
        /// source folder, else its folder name; the directory search/replace applies to the new path
        /// </summary>
        private void SetImportContentPaths(ISCCMData sccmData, ObjectImportSettings importSettings, ImportContentData d, List<string> importedPathList, List<string> createdPathList) {
            var rootPath = GetContentRootPath(sccmData);
            // Without content the paths stay as they are and nothing is copied.
            if (rootPath == null)
                return;
            var type = sccmData.Object.ObjectContainerType;
            var copySettings = GetCopySettings(type, d);
            // Without a target folder nothing is copied, and the paths keep the original root.
            var isCopy = copySettings.copy && !string.IsNullOrEmpty(copySettings.target);
            var contentDirectoryName = ContentDirectoryNameOf(sccmData);
            var targetPath = isCopy ? Path.Combine(copySettings.target, contentDirectoryName ?? GetContentDirectoryName(rootPath, copySettings.source)) : rootPath;
            var rename = GetRenameSettings(type, d, true);
            // The directory rules apply even without copying. For example, search "old" and
            // replace "new" turn \\old\src\App into \\new\src\App.
            targetPath = RenameContent(targetPath, rename.search, rename.replace, d.IsSearchNameRegex);
            if (isCopy)
                CopyContentDir(sccmData.Object.Name, !string.IsNullOrEmpty(contentDirectoryName) && !string.IsNullOrEmpty(copySettings.source) ? Path.Combine(copySettings.source, contentDirectoryName) : rootPath,
                    targetPath, copySettings.overwrite, copySettings.onlyContentDir, importedPathList, createdPathList);
            importSettings.SourcePath = targetPath;
            // Keeps each path's part below the root. For example, with root \\s\a and target
            // \\t\b, \\s\a\x64 becomes \\t\b\x64. Paths outside the root stay unchanged.
            Func<string, string> mapPath = p => IsPathBelow(p, rootPath) ? targetPath + p.Substring(rootPath.Length) : p;
            if (!(sccmData.Object is SCCM.Automation.ApplicationContainers.SccmApplication application))
                sccmData.Object.SourcePath = mapPath(sccmData.Object.SourcePath);
            else {
                application.DeploymentTypes.ForEach(t => t.ContentLocation = mapPath(t.ContentLocation));
                application.IconSourcePath = mapPath(application.IconSourcePath);
            }
        }
        /// <summary>
        /// removes what an export or import created (the paths of <paramref name="createdPathList"/>, last first)
        /// </summary>
        private static void DeleteCreatedPaths(List<string> createdPathList) {
            // Removed last first, so things created inside earlier paths go before them. Paths
            // already gone are skipped.
            Enumerable.Reverse(createdPathList).ToList().ForEach(p => { if (Directory.Exists(p)) Directory.Delete(p, true); else if (File.Exists(p)) File.Delete(p); });
        }
        /// <summary>
        /// The separator check keeps C:\App10 from counting as below C:\App. rootPath must not end
        /// in a separator; the callers trim it.
        /// </summary>
        private static bool IsPathBelow(string path, string rootPath) => path != null && (string.Equals(path.TrimEnd('\\', '/'), rootPath, StringComparison.OrdinalIgnoreCase)
            || path.StartsWith(rootPath + "\\", StringComparison.OrdinalIgnoreCase) || path.StartsWith(rootPath + "/", StringComparison.OrdinalIgnoreCase));
        /// <summary>
        /// removes what the running import created: objects (last first), folders (children first), content folders
        /// </summary>
        private void RollbackImport(List<string> createdPathList) {
            // Objects are deleted newest first, so one pointing at an earlier object goes before
            // it. Folders are deleted children first.
            Enumerable.Reverse(m_importedIdList).ToList().ForEach(id => m_sccmProvider.DeleteObject(id));
            Enumerable.Reverse(m_createdFolderList).ToList().ForEach(id => m_sccmObjectContainerNodes.DeleteFolder(id));
            DeleteCreatedPaths(createdPathList);
            m_importedIdDictionary.Clear();
            m_importedIdList.Clear();
            m_createdFolderList.Clear();
            createdPathList.Clear();
        }
        /// <summary>
        /// the user collections of the site (read once per connection)
        /// </summary>
        public List<SccmCollection> GetUserCollections() => m_userCollections ?? (m_userCollections = GetCollections(CollectionType.User));
        /// <summary>
        /// the collections of <paramref name="type"/> on the site; only those of one folder if <paramref name="parentFolderId"/> is given
        /// </summary>
        public List<SccmCollection> GetCollections(CollectionType type, uint? parentFolderId = null) => m_sccmCollections.GetCollections(type, parentFolderId).Select(c => new SccmCollection(c.Id, c.Name, c.CollectionType)).ToList();
        /// <summary>
        /// the device collections of the site (read once per connection)
        /// </summary>
        public List<SccmCollection> GetDeviceCollections() => m_deviceCollections ?? (m_deviceCollections = GetCollections(CollectionType.Device));
        /// <summary>
        /// the folder <paramref name="folderPath"/> ("A\B") below <paramref name="parentFolderId"/>; creates the folders that are missing (their ids go to <paramref name="createdFolderList"/>)
        /// </summary>
        private uint CreateSccmFolderPath(uint parentFolderId, string folderPath, SCCMObjectContainerTypes containerType, List<uint> createdFolderList = null) {
            // Blank and empty parts are dropped, so "A\\ B /" gives A, then B. An empty path
            // returns parentFolderId unchanged.
            foreach (var name in (folderPath ?? string.Empty).Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()).Where(n => n.Length > 0)) {
                // Existing folders are matched case-insensitively and reused; they are not
                // recorded.
                var folder = m_sccmObjectContainerNodes.GetChildFolders(parentFolderId, containerType).FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
                if (folder == null) {
                    folder = m_sccmObjectContainerNodes.CreateFolder(name, parentFolderId, containerType);
                    // Only new folders are recorded, so a rollback removes only those.
                    createdFolderList?.Add(folder.ContainerNodeID);
                }
                parentFolderId = folder.ContainerNodeID;
            }
            return parentFolderId;
        }
        /// <summary>
        /// renames the application (and its deployment types), sets its owner (cleared, or the new owner) and points its dependencies and
        /// supersedence (if imported) at the applications this import created
        /// </summary>
        public void SetApplicationImportSettings(ApplicationDataContainer applicationDataContainer, ObjectImportSettings importSettings, ImportContentData importContentData) {
            var rename = GetRenameSettings(SCCMObjectContainerTypes.Application, importContentData, false);
            RenameApplication(applicationDataContainer, rename.search, rename.replace, importContentData.IsSearchNameRegex);
            var application = applicationDataContainer.Application;
            importSettings.Name = application.Name;
            // Clearing wins over a new owner; an empty new owner keeps the source's owner.
            application.Owner = importSettings.IsClearOwner ? null : string.IsNullOrEmpty(importSettings.Owner) ? application.Owner : importSettings.Owner;
            // The dependencies have been imported before, so they map to their new ids.
            application.Dependencies = application.Dependencies.Select(MapImportedId).ToList();
            // With supersedence off, the links are dropped, although ImportSccmData has still
            // imported the superseded applications.
            application.Supersedes = importContentData.IsImportApplicationSupersedence ? application.Supersedes.Select(MapImportedId).ToList() : new List<string>();
        }
        /// <summary>
        /// imports the objects the task sequence references (applications and packages with the settings given for them, the others by
        /// their type's rules), renames it and points its references at the imported objects
        /// </summary>
        public void SetTaskSequenceImportSettings(TaskSequenceDataContainer taskSequenceDataContainer, ObjectImportSettings taskSequenceImportSettings, ObjectImportSettings applicationImportSettings, ObjectImportSettings packageImportSettings, ImportContentData importContentDataCopy, List<string> importedPathsList, List<string> createdPathList) {
            // The references are imported before the task sequence, so their new ids are known
            // when it is remapped below.
            foreach (var reference in taskSequenceDataContainer.References)
                ImportSccmData(reference, reference is ApplicationDataContainer ? applicationImportSettings : reference.Object?.ObjectContainerType == SCCMObjectContainerTypes.Package ? packageImportSettings : null,
                    importContentDataCopy, importedPathsList, createdPathList);
            var taskSequence = taskSequenceDataContainer.TaskSequence;
            var rename = GetRenameSettings(SCCMObjectContainerTypes.TaskSequence, importContentDataCopy, false);
            taskSequence.Name = taskSequenceImportSettings.Name = RenameContent(taskSequence.Name, rename.search, rename.replace, importContentDataCopy.IsSearchNameRegex);
            // A boot image this import did not create keeps its source id.
            taskSequence.BootImageID = MapImportedId(taskSequence.BootImageID);
            taskSequence.References = taskSequence.References.Select(MapImportedId).ToList();
        }
        private void RenameApplication(ApplicationDataContainer applicationDataContainer, string search, string replace, bool isRegex) {
            var application = applicationDataContainer.Application;
            application.Name = RenameContent(application.Name, search, replace, isRegex);
            application.DeploymentTypes.ForEach(t => t.Name = RenameContent(t.Name, search, replace, isRegex));
        }
        /// <summary>
        /// <paramref name="name"/> with <paramref name="search"/> replaced (a regular expression if <paramref name="isRegex"/>); unchanged without search text
        /// </summary>
        private string RenameContent(string name, string search, string replace, bool isRegex) {
            // A null or empty name or search text returns the name unchanged.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(search))
                return name;
            // A regex replacement can use groups such as $1, and an invalid pattern throws,
            // failing the line. Plain text is replaced ordinally, case-sensitively, at every
            // occurrence.
            return isRegex ? Regex.Replace(name, search, replace ?? string.Empty) : name.Replace(search, replace ?? string.Empty);
        }
        /// <summary>
        /// search and replace text for names (or content directories) of <paramref name="type"/>: the simple ones, or the type's in the extended naming mode
        /// </summary>
        private (string search, string replace) GetRenameSettings(SCCMObjectContainerTypes type, ImportContentData d, bool isDirectory) {
            // Simple mode uses one rule for every type.
            if (!d.IsNamingExtendedMode)
                return isDirectory ? (d.DirectorySimpleSearch, d.DirectorySimpleReplace) : (d.NameSimpleSearch, d.NameSimpleReplace);
            switch (SccmObjectTypes.Normalize(type)) {
                case SCCMObjectContainerTypes.Application:
                    return isDirectory ? (d.ApplicationDirectorySearch, d.ApplicationDirectoryReplace) : (d.ApplicationNameSearch, d.ApplicationNameReplace);
                case SCCMObjectContainerTypes.Package:
                    return isDirectory ? (d.PackageDirectorySearch, d.PackageDirectoryReplace) : (d.PackageNameSearch, d.PackageNameReplace);
                case SCCMObjectContainerTypes.Driver:
                    return isDirectory ? (d.DriverDirectorySearch, d.DriverDirectoryReplace) : (d.DriverNameSearch, d.DriverNameReplace);
                case SCCMObjectContainerTypes.DriverPackage:
                    // Driver packages share the drivers' directory rule but have their own name
                    // rule.
                    return isDirectory ? (d.DriverDirectorySearch, d.DriverDirectoryReplace) : (d.DriverPackageNameSearch, d.DriverPackageNameReplace);
                case SCCMObjectContainerTypes.OSImage:
                    return isDirectory ? (d.OSImageDirectorySearch, d.OSImageDirectoryReplace) : (d.OSImageNameSearch, d.OSImageNameReplace);
                case SCCMObjectContainerTypes.TaskSequence:
                    // Task sequences have no content, so there is no directory rule.
                    return isDirectory ? (null, null) : (d.TasksequenceNameSearch, d.TasksequenceNameReplace);
            }
            // Every other type is not renamed.
            return (null, null);
        }
        /// <summary>
        /// copies the content folder <paramref name="sourcePath"/> (its files and subfolders; only the folders if <paramref name="onlyContentDir"/>) into the
        /// folder <paramref name="targetPath"/>, existing files only if <paramref name="overwrite"/>. <paramref name="exportedPathList"/>: the target folders
        /// this run wrote (not written again); <paramref name="createdPathList"/>: what it creates (topmost new folders, new files in existing folders)
        /// </summary>
        private void CopyContentDir(string identifier, string sourcePath, string targetPath, bool overwrite, bool onlyContentDir, List<string> exportedPathList, List<string> createdPathList) {
            // A target already written in this run is skipped, even when the source is a different
            // one.
            if (exportedPathList.Contains(targetPath, StringComparer.OrdinalIgnoreCase))
                return;
            // A missing source fails the object.
            if (!Directory.Exists(sourcePath))
                throw new DirectoryNotFoundException("The content of " + identifier + " (" + sourcePath + ") does not exist.");
            var missingPath = targetPath;
            // Finds the topmost missing folder. For example, with target D:\Exp\Apps\A where only
            // D:\Exp exists, D:\Exp\Apps is recorded and a cleanup removes it whole.
            for (var path = targetPath; !string.IsNullOrEmpty(path) && !Directory.Exists(path); path = Path.GetDirectoryName(path))
                missingPath = path;
            if (!Directory.Exists(missingPath))
                createdPathList.Add(missingPath);
            Func<string, string> targetOf = p => Path.Combine(targetPath, p.Substring(sourcePath.Length).TrimStart('\\', '/'));
            // New means not on disk and not inside a path already recorded, so the contents of a
            // new folder are not listed one by one.
            Func<string, bool> isNew = p => !Directory.Exists(p) && !File.Exists(p) && !createdPathList.Any(c => IsPathBelow(p, c.TrimEnd('\\', '/')));
            // The source itself is included, so the target is created even for an empty source.
            foreach (var directory in new[] { sourcePath }.Concat(Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories)).Select(targetOf)) {
                if (isNew(directory))
                    createdPathList.Add(directory);
                Directory.CreateDirectory(directory);
            }
            foreach (var file in onlyContentDir ? new string[0] : Directory.GetFiles(sourcePath, "*", SearchOption.AllDirectories)) {
                // After a stop, the target is not in exportedPathList.
                CheckStop("Copying " + file);
                if (isNew(targetOf(file)))
                    createdPathList.Add(targetOf(file));
                // Existing files stay unless overwrite is set.
                if (overwrite || !File.Exists(targetOf(file)))
                    File.Copy(file, targetOf(file), overwrite);
            }
            // Recorded only once all files are copied.
            exportedPathList.Add(targetPath);
        }
        public void CheckLicense() {
            if (!m_license.IsValidated)
                throw new LicenseException(m_license.ErrorMessage);
        }
        #endregion
    }
}
