using System;
using System.Collections.Generic;
using System.Net;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security;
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
        public static AppDataFile AppDataFile = new AppDataFile("");
        private static readonly SccmDistributionPointGroup noneDistributionPointGroup = new SccmDistributionPointGroup(Guid.Empty, "n.a.", string.Empty);
        private static XDocument compatibilityXml;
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
        /// error of the last operation that failed (null: none failed)
        /// </summary>
        public Exception LastError { get; private set; }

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
        public bool HasExportPermissions { get; private set; }
        public bool HasImportPermissions { get; private set; }
        #endregion
        #region readonly delegate Properties
        public bool IsConnected {
            get => m_license.IsValidated && m_sccmProvider?.IsConnected == true;
        }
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
        /// the folder worker of the site
        /// </summary>
        public SCCMObjectContainerNodes SccmWorker { get => m_sccmObjectContainerNodes; }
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

        #endregion
        #endregion
        #region Constructor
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
        public void Connect(string server, ContentControlMode mode) {
            Connect(server, null, null, mode);
        }
        public void Connect(string server, string user, string pw, ContentControlMode mode) {
            CheckLicense();
            ConnectToSite(server, user, pw, mode);
        }
        /// <summary>
        /// connects to the site of <paramref name="server"/> and reads its folders, categories and DP groups (behind the licence check of <see cref="Connect(string, string, string, ContentControlMode)"/>)
        /// </summary>
        internal void ConnectToSite(string server, string user, string pw, ContentControlMode mode) {
            Disconnect();
            var sccmProvider = new SCCMProvider();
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
            if (!string.IsNullOrEmpty(user)) {
                var credential = new NetworkCredential(user, pw);
                if (mode == ContentControlMode.Import)
                    m_targetNetCred = credential;
                else
                    m_sourceNetCred = credential;
            }
            m_fLibLogging.LogEvent("SccmModel.Connect", "Connected to site " + SiteCode + " (" + SiteName + ") on " + SiteServer + ".", FLibErrorLevels.Information);
            CheckPermissions();
            InitSccmFolder();
            InitSccmCategories();
            InitDistributionPointGroups();
        }
        /// <summary>
        /// connects with the given credentials; true if connected
        /// </summary>
        public bool SccmConnect(string server, string user, SecureString password) {
            Connect(server, user, Helper.ToInsecureString(password), ContentControlMode.None);
            return IsConnected;
        }
        /// <summary>
        /// drops the site data read from the connected site (folders, categories, DP groups, collections)
        /// </summary>
        public void CleanUpCheckArea() {
            m_sccmFolderDictionary = null;
            m_sccmFolderHierarchicDictionary = null;
            m_sccmCategoryDictionary = null;
            m_sccmDistributionPointGroupList = null;
            m_userCollections = null;
            m_deviceCollections = null;
        }
        /// <summary>
        /// runs an operation; returns its state message (the error's message if it failed, see <see cref="LastError"/>)
        /// </summary>
        public string RunSccmWebOperation(Action operation) {
            try {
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
        /// loads the filters (<see cref="LoadSettingsMode.LoadFromSccm"/>) or the export settings from an XML file
        /// </summary>
        public bool LoadSettings(string file, LoadSettingsMode mode) {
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
            if (contentItem == null || !IsConnected || siteCode != SiteCode)
                return;
            var collections = contentItem.ItemList.Select(w => w.SCCMObject).OfType<SCCM.Automation.SccmCollection>().ToList();
            for (var i = 0; i < collections.Count; i++) {
                foreach (var rule in collections[i].Rules.Where(r => r.RuleType == CollectionRuleType.Include || r.RuleType == CollectionRuleType.Exclude)) {
                    if (contentItem.ItemList.Any(w => w.Id == rule.ReferenceCollectionID) || !(m_sccmProvider.GetObject(rule.ReferenceCollectionID) is SCCM.Automation.SccmCollection referenced))
                        continue;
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
        public bool CheckExportPermissions() => m_sccmPermissions?.HasRights(SccmRights.Read) == true;
        public bool CheckImportPermissions() => m_sccmPermissions?.HasRights(SccmRights.Read | SccmRights.Create | SccmRights.Delete) == true;
        private bool CheckAndComparePermissionXmls(XDocument permissionXml, XDocument embeddedPermisionXml) {
            return true;
        }
        /// <summary>
        /// creates name filters for given contentList
        /// </summary>
        public List<Filter> CreateNameFilter(IEnumerable<SccmDataWrapper> contentList) => null;

        public void Disconnect() {
            if (m_sccmProvider == null)
                return;
            m_sccmProvider.Disconnect();
            m_sccmProvider = null;
            m_sourceNetCred = null;
            m_targetNetCred = null;
            HasExportPermissions = false;
            HasImportPermissions = false;
            CleanUpCheckArea();
        }
        public void GetExtendenObjectData(SccmDataWrapper sccmDataWrapper, bool reload = false) { }
        public List<SccmDataWrapper> GetSccmContent(SCCMObjectContainerTypes sccmType) => null;

        public List<SccmDataWrapper> GetSccmContent(List<Filter> filterList) => null;

        private void InitDistributionPointGroups() {
            m_sccmDistributionPointGroupList = new List<SccmDistributionPointGroup> { NoneDistributionPointGroup };
            m_sccmDistributionPointGroupList.AddRange(m_sccmDistributionPoints.GetDistributionPointGroups().Select(g => new SccmDistributionPointGroup(g.GroupID, g.Name, g.Description)));
        }

        public void InitSccmCategories() {
            m_sccmCategoryDictionary = new Dictionary<SCCMObjectContainerTypes, List<SccmCategory>> {
                { SCCMObjectContainerTypes.Application, m_sccmCategories.GetCategories(SCCMObjectContainerTypes.Application) },
                { SCCMObjectContainerTypes.Driver, m_sccmCategories.GetCategories(SCCMObjectContainerTypes.Driver) }
            };
        }

        public void InitSccmFolder() {
            m_sccmFolderDictionary = new Dictionary<SCCMObjectContainerTypes, List<SccmFolder>>();
            m_sccmFolderHierarchicDictionary = new Dictionary<SCCMObjectContainerTypes, List<SccmFolder>>();
            foreach (SCCMObjectContainerTypes type in Enum.GetValues(typeof(SCCMObjectContainerTypes))) {
                if (SccmObjectTypes.Normalize(type) != type || type == SCCMObjectContainerTypes.SmsCollections || type == SCCMObjectContainerTypes.Deployment)
                    continue;
                var folderList = m_sccmObjectContainerNodes.GetFolders(type);
                var rootList = new List<SccmFolder>();
                foreach (var folder in folderList) {
                    var parent = FindParentSccmFolder(folderList, folder.ParentContainerNodeID);
                    if (parent == null)
                        rootList.Add(folder);
                    else
                        parent.SubFolders.Add(folder);
                }
                m_sccmFolderDictionary[type] = folderList;
                m_sccmFolderHierarchicDictionary[type] = rootList;
            }
        }

        private void InitMandatorySettings(NetworkCredential creds, ContentControlMode controlMode) {
        }
        private ExportContentData InitMandatoryExportSetting(string settingsFile) => null;
        private ImportContentData InitMandatoryImportSetting(string settingsFile) => null;
        private bool IsMandatorySettingsAdmin(string configShare, string userName) => true;

        private SccmFolder FindParentSccmFolder(List<SccmFolder> folderList, uint parentContainerNodeID) => parentContainerNodeID == CASYS.PARAM_ROOTID ? null : folderList.FirstOrDefault(f => f.ContainerNodeID == parentContainerNodeID);
        public IEnumerable<SccmDataWrapper> LoadSccmContentFromFile(string filePath) {
            return null;
        }
        public void ExportSccmContentToFile(List<SccmDataWrapper> contentList, ExportContentData exportContentData) {
        }
        public void SetContentDirectoryName(SccmDataWrapper sccmDataWrapper, ExportContentData contentData) {
        }
        private void SetApplicationDirectoryName(ApplicationDataContainer applicationDataContainer, string sccmSourcePath) {
        }
        private void CopyApplicationContent(ISCCMData sccmData, List<string> exportedPathList, IContentData contentData, List<string> createdPathList, bool onlyContentDir) {
        }
        public void ExportTaskSequenceContent(SccmDataWrapper sccmDataWrapper, List<string> exportedPathList, ExportContentData exportContentData, bool forceSetDirectoryName = false, List<string> createdPathList = null) {
        }
        public List<SccmDataWrapper> CheckSccmCompatibility(List<SccmDataWrapper> contentList) => null;
        public void ImportSccmContentToSccm(List<SccmDataWrapper> contentList, ImportContentData importContentData) {
        }
        public List<SccmCollection> GetUserCollections() => null;
        public List<SccmCollection> GetCollections(CollectionType type, uint? parentFolderId = null) => null;
        public List<SccmCollection> GetDeviceCollections() => null;
        private uint CreateSccmFolderPath(uint parentFolderId, string folderPath, SCCMObjectContainerTypes containerType, List<uint> createdFolderList = null) => 0;
        public void SetApplicationImportSettings(ApplicationDataContainer applicationDataContainer, ObjectImportSettings importSettings, ImportContentData importContentData) {
        }
        public void SetTaskSequenceImportSettings(TaskSequenceDataContainer taskSequenceDataContainer, ObjectImportSettings taskSequenceImportSettings, ObjectImportSettings applicationImportSettings, ObjectImportSettings packageImportSettings, ImportContentData importContentDataCopy, List<string> importedPathsList, List<string> createdPathList) {
        }
        private void RenameApplication(ApplicationDataContainer applicationDataContainer, string search, string replace, bool isRegex) {
        }
        private string RenameContent(string name, string search, string replace, bool isRegex) => null;
        private void CopyContentDir(string identifier, string sourcePath, string targetPath, bool overwrite, bool onlyContentDir, List<string> exportedPathList, List<string> createdPathList) {
        }
        public void CheckLicense() {
            if (!m_license.IsValidated)
                throw new LicenseException(m_license.ErrorMessage);
        }
        #endregion
    }
}
