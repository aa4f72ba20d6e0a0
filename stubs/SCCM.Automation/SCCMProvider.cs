// Stand-in for the SCCM.Automation library: SCCMProvider, the connection to a site server. There is no
// SMS provider / WMI here: a site is the XML file "<server>.xml" in the folder named by the environment
// variable SCCM_SITES. Connecting loads it; creating or deleting objects or folders saves it. Content
// paths in the file that begin with %SCCM_SITES% point into that folder.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.ConfigurationManagement.ManagementProvider;
using SCCM.Automation.ConfigurationManagerConnector;
using SCCM.Automation.DataContainer.Collections;
using SCCM.Automation.Enum;
using SCCM.Automation.Filter;
using SCCM.Automation.Logging;
using SCCM.Automation.UserSettings;

namespace SCCM.Automation
{
    /// <summary>
    /// Release of a site: <see cref="Version"/> is the build name, e.g. 2303.
    /// </summary>
    [Serializable]
    public class SccmRelease
    {
        public int Version { get; }
        public SccmRelease(int version) { Version = version; }
        public override string ToString() => Version.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Version information of a site.
    /// </summary>
    [Serializable]
    public class SccmSiteVersion
    {
        public SccmRelease CurrentVersion { get; }
        public SccmSiteVersion(SccmRelease currentVersion) { CurrentVersion = currentVersion; }
    }

    /// <summary>
    /// Connection to one site; gives its objects (as copies) and creates and deletes them.
    /// </summary>
    public class SCCMProvider
    {
        #region Fields
        public const string SitesToken = "%" + SiteSettings.SitesVariable + "%";
        private SccmSiteData m_site;
        private string m_siteFile;
        private string m_sitesFolder;
        #endregion

        #region Properties
        public bool IsConnected => m_site != null;
        public string SiteServer { get; private set; }
        public string SiteCode => m_site?.SiteCode;
        public string SiteName => m_site?.SiteName;
        public string SiteVersion => m_site?.Version;
        public SccmSiteVersion Version => m_site == null ? null : new SccmSiteVersion(new SccmRelease(m_site.Release));
        /// <summary>The user given to Connect (else the current user).</summary>
        public string ConnectedUser { get; private set; }
        /// <summary>The connected site's data (the objects themselves, not copies).</summary>
        public SccmSiteData Site => m_site;
        #endregion

        #region Connection
        /// <summary>
        /// Connects to <paramref name="server"/>: loads "&lt;server&gt;.xml" (name compared without case, also
        /// the host part of a full name) from the SCCM_SITES folder. If the file names users, the user
        /// must be one of them and give the password when one is set.
        /// </summary>
        public void Connect(string server, string user = null, string password = null)
        {
            Disconnect();
            var folder = SiteSettings.SitesFolder;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                throw new InvalidOperationException($"Unable to connect to '{server}': the folder of the sites ({SiteSettings.SitesVariable}) is not set or does not exist.");
            var names = new[] { server, server?.Split('.')[0] };
            var file = Directory.GetFiles(folder, "*.xml").FirstOrDefault(f => names.Any(n => string.Equals(System.IO.Path.GetFileNameWithoutExtension(f), n, StringComparison.OrdinalIgnoreCase)));
            if (file == null)
                throw new InvalidOperationException($"Unable to connect to the SCCM site server '{server}': no site file in {folder}.");

            var site = SccmSiteData.Load(file);
            var userName = string.IsNullOrEmpty(user) ? $"{Environment.UserDomainName}\\{Environment.UserName}" : user;
            // The site file decides access here: its user list and a password compared as written.
            // The SMS provider instead authenticates the Windows account through WMI and applies
            // role-based administration.
            if (site.Users.Count > 0)
            {
                var siteUser = FindUser(site, userName);
                if (siteUser == null || (!string.IsNullOrEmpty(siteUser.Password) && siteUser.Password != password))
                    throw new UnauthorizedAccessException($"Access denied for '{userName}' on the SCCM site server '{server}'.");
            }
            m_sitesFolder = folder;
            m_siteFile = file;
            m_site = site;
            m_site.MapPaths(ExpandPath);
            SiteServer = server;
            ConnectedUser = userName;
            SccmLog.Write($"Connected to {server} (site {SiteCode}) as {userName}.");
        }

        public void Disconnect()
        {
            if (m_site != null)
                SccmLog.Write($"Disconnected from {SiteServer}.");
            m_site = null;
            m_siteFile = null;
            SiteServer = null;
            ConnectedUser = null;
        }

        /// <summary>
        /// Writes the site file (paths into the SCCM_SITES folder as %SCCM_SITES%…).
        /// </summary>
        public void Save()
        {
            CheckConnected();
            var copy = Clone(m_site);
            copy.MapPaths(CollapsePath);
            // Every create or delete rewrites the whole site file. The SMS provider instead
            // commits each object on its own through WMI.
            copy.Save(m_siteFile);
        }

        internal static SccmUser FindUser(SccmSiteData site, string userName)
        {
            // a name without domain matches the same name in any domain
            return site.Users.FirstOrDefault(u => string.Equals(u.Name, userName, StringComparison.OrdinalIgnoreCase)
                || ((!u.Name.Contains("\\") || !userName.Contains("\\")) && string.Equals(u.Name.Split('\\').Last(), userName.Split('\\').Last(), StringComparison.OrdinalIgnoreCase)));
        }

        internal void CheckConnected()
        {
            if (m_site == null)
                throw new InvalidOperationException("Not connected to an SCCM site server.");
        }

        private string ExpandPath(string path)
        {
            if (path == null || !path.StartsWith(SitesToken, StringComparison.OrdinalIgnoreCase))
                return path;
            var rest = path.Substring(SitesToken.Length).Replace('\\', '/').Trim('/').Replace('/', System.IO.Path.DirectorySeparatorChar);
            return System.IO.Path.Combine(m_sitesFolder, rest);
        }

        private string CollapsePath(string path)
        {
            var folder = m_sitesFolder.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            if (path == null || !path.StartsWith(folder, StringComparison.Ordinal))
                return path;
            return SitesToken + "\\" + path.Substring(folder.Length).Replace(System.IO.Path.DirectorySeparatorChar, '\\');
        }
        #endregion

        #region Objects
        /// <summary>
        /// Copies of the objects of <paramref name="type"/> (aliases allowed; SmsCollections: all collections).
        /// </summary>
        public List<SccmObject> GetObjects(SCCMObjectContainerTypes type)
        {
            CheckConnected();
            return m_site.AllObjects.Where(o => SccmObjectTypes.IsOfType(o.ObjectContainerType, type)).Select(Copy).ToList();
        }

        /// <summary>
        /// Copies of the objects of <paramref name="type"/> that pass <paramref name="filters"/> (those whose
        /// SccmType is null or this type).
        /// </summary>
        public List<SccmObject> GetObjects(SCCMObjectContainerTypes type, IEnumerable<Filter.Filter> filters)
        {
            var list = filters.Where(f => f.SccmType == null || SccmObjectTypes.IsOfType(f.SccmType.SccmType, type)).ToList();
            return GetObjects(type).Where(o => Filter.Filter.IsMatch(o, list)).ToList();
        }

        /// <summary>
        /// Copies of the objects that pass <paramref name="filters"/>: per type the filters name (filters
        /// without a type apply to each); if none names a type, on all objects.
        /// </summary>
        public List<SccmObject> GetObjects(IEnumerable<Filter.Filter> filters)
        {
            CheckConnected();
            var list = filters.ToList();
            var types = list.Where(f => f.SccmType != null).Select(f => SccmObjectTypes.Normalize(f.SccmType.SccmType)).Distinct().ToList();
            if (types.Count == 0)
                return m_site.AllObjects.Where(o => Filter.Filter.IsMatch(o, list)).Select(Copy).ToList();
            return types.SelectMany(t => GetObjects(t, list)).ToList();
        }

        /// <summary>
        /// Copy of the object with this id (any type), or null.
        /// </summary>
        public SccmObject GetObject(string id)
        {
            CheckConnected();
            var found = Find(id);
            return found == null ? null : Copy(found);
        }

        /// <summary>
        /// Adds a copy of <paramref name="sccmObject"/> as a new object: new id (and CI_ID), in its FolderId
        /// (must be a folder of its type), saves the site and returns the new object. Collections need their
        /// limiting and included / excluded collections, deployments their object and collection; names of
        /// applications and collections must be new.
        /// </summary>
        public SccmObject CreateObject(SccmObject sccmObject)
        {
            // The connected user's Rights are never checked before a create or delete here.
            // Configuration Manager's role-based administration refuses such changes to an account
            // without the permission.
            CheckConnected();
            var created = Clone(sccmObject);
            var type = created.ObjectContainerType;
            if (created.FolderId != CASYS.PARAM_ROOTID && !m_site.Folders.Any(f => f.ContainerNodeID == created.FolderId && SccmObjectTypes.Normalize(f.ObjectType) == type))
                throw new ArgumentException($"The folder {created.FolderId} is no {type} folder of site {SiteCode}.");
            if ((type == SCCMObjectContainerTypes.Application || created is SccmCollection)
                && m_site.AllObjects.Any(o => o.ObjectContainerType == type && string.Equals(o.Name, created.Name, StringComparison.OrdinalIgnoreCase)))
                throw new ArgumentException($"A {type} named '{created.Name}' exists in site {SiteCode}.");
            if (created is SccmCollection collection)
            {
                foreach (var id in new[] { collection.LimitToCollectionID }.Concat(collection.Rules.Select(r => r.ReferenceCollectionID)).Where(i => !string.IsNullOrEmpty(i)))
                    if (!(Find(id) is SccmCollection))
                        throw new ArgumentException($"The collection {id} does not exist in site {SiteCode}.");
            }
            if (created is SccmDeployment deployment && (Find(deployment.TargetId) == null || !(Find(deployment.CollectionID) is SccmCollection)))
                throw new ArgumentException($"The deployed object {deployment.TargetId} or the collection {deployment.CollectionID} does not exist in site {SiteCode}.");

            created.Id = NewId(created);
            if (created is ApplicationContainers.SccmApplication application)
                application.CI_ID = NewCIID();
            if (created is SccmDriver driver)
                created.Id = (driver.CI_ID = NewCIID()).ToString(CultureInfo.InvariantCulture);
            m_site.Add(created);
            Save();
            SccmLog.Write($"Created {type} '{created.Name}' ({created.Id}) in site {SiteCode}.");
            return Copy(created);
        }

        /// <summary>
        /// Deletes the object with this id (and the deployments of it and its DP group content); saves the site.
        /// </summary>
        public bool DeleteObject(string id)
        {
            CheckConnected();
            var found = Find(id);
            if (found == null)
                return false;
            m_site.Remove(found);
            foreach (var deployment in m_site.Deployments.Where(d => d.TargetId == id).ToList())
                m_site.Remove(deployment);
            foreach (var group in m_site.DistributionPointGroups)
                group.ContentIds.Remove(id);
            Save();
            SccmLog.Write($"Deleted {found.ObjectContainerType} '{found.Name}' ({id}) from site {SiteCode}.");
            return true;
        }

        internal SccmObject Find(string id)
        {
            return m_site.AllObjects.FirstOrDefault(o => string.Equals(o.Id, id, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A copy with its folder path set.</summary>
        internal SccmObject Copy(SccmObject sccmObject)
        {
            var copy = Clone(sccmObject);
            copy.Path = GetFolderPath(copy.FolderId);
            return copy;
        }

        /// <summary>Folder path of a folder below its type's root, e.g. "Tools\Editors" (root: "").</summary>
        internal string GetFolderPath(uint folderId)
        {
            var names = new List<string>();
            for (var folder = m_site.Folders.FirstOrDefault(f => f.ContainerNodeID == folderId); folder != null;
                 folder = m_site.Folders.FirstOrDefault(f => f.ContainerNodeID == folder.ParentContainerNodeID))
                names.Insert(0, folder.Name);
            return string.Join("\\", names);
        }

        /// <summary>
        /// New id: applications "ScopeId_&lt;site&gt;/Application_&lt;guid&gt;", scripts a GUID, everything else the
        /// site code and five hex digits (as PackageIDs and CollectionIDs are).
        /// </summary>
        internal string NewId(SccmObject sccmObject)
        {
            if (sccmObject is ApplicationContainers.SccmApplication)
                return $"ScopeId_{SiteCode}/Application_{Guid.NewGuid()}";
            if (sccmObject is SccmScript)
                return Guid.NewGuid().ToString();
            // The site server assigns PackageIDs and CollectionIDs itself. Here the next id is the
            // highest existing site code plus five hex digits, plus one: ABC0000F gives ABC00010.
            var last = m_site.AllObjects.Select(o => o.Id).Where(i => i != null && i.Length == SiteCode.Length + 5 && i.StartsWith(SiteCode, StringComparison.OrdinalIgnoreCase))
                .Select(i => int.TryParse(i.Substring(SiteCode.Length), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var n) ? n : 0)
                .DefaultIfEmpty(0).Max();
            return SiteCode + (last + 1).ToString("X5", CultureInfo.InvariantCulture);
        }

        internal uint NewCIID()
        {
            // The site server assigns CI_IDs itself. Here it is the highest application or driver
            // CI_ID plus one, and never below 16777217.
            return Math.Max(16777216u, m_site.Applications.Select(a => a.CI_ID).Concat(m_site.Drivers.Select(d => d.CI_ID)).DefaultIfEmpty(0u).Max()) + 1;
        }

        /// <summary>Deep copy through BinaryFormatter.</summary>
        internal static T Clone<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, value);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
        #endregion
    }
}

namespace SCCM.Automation.UserSettings
{
    /// <summary>
    /// The setting of the stand-in: where the site files are.
    /// </summary>
    public static class SiteSettings
    {
        public const string SitesVariable = "SCCM_SITES";

        /// <summary>Folder of the site files (environment variable SCCM_SITES), or null.</summary>
        public static string SitesFolder => Environment.GetEnvironmentVariable(SitesVariable);
    }
}

namespace SCCM.Automation.Logging
{
    /// <summary>
    /// What the provider did (connect, create, delete …), for the caller's log.
    /// </summary>
    public static class SccmLog
    {
        public static event Action<string> MessageWritten;

        internal static void Write(string message) => MessageWritten?.Invoke(message);
    }
}

namespace SCCM.Automation.ConfigurationManagerConnector
{
    /// <summary>
    /// The content of a site file.
    /// </summary>
    [Serializable, XmlRoot("SccmSite")]
    public class SccmSiteData
    {
        [XmlAttribute] public string SiteCode { get; set; }
        [XmlAttribute] public string SiteName { get; set; }
        /// <summary>Full version, e.g. 5.00.9106.1000.</summary>
        [XmlAttribute] public string Version { get; set; }
        /// <summary>Release (build name), e.g. 2303.</summary>
        [XmlAttribute] public int Release { get; set; }
        [XmlArrayItem("User")] public List<SccmUser> Users { get; set; } = new List<SccmUser>();
        [XmlArrayItem("Folder")] public List<SccmFolder> Folders { get; set; } = new List<SccmFolder>();
        [XmlArrayItem("Application")] public List<ApplicationContainers.SccmApplication> Applications { get; set; } = new List<ApplicationContainers.SccmApplication>();
        [XmlArrayItem("Package")] public List<SccmPackage> Packages { get; set; } = new List<SccmPackage>();
        [XmlArrayItem("Driver")] public List<SccmDriver> Drivers { get; set; } = new List<SccmDriver>();
        [XmlArrayItem("TaskSequence")] public List<SccmTaskSequence> TaskSequences { get; set; } = new List<SccmTaskSequence>();
        [XmlArrayItem("Collection")] public List<SccmCollection> Collections { get; set; } = new List<SccmCollection>();
        [XmlArrayItem("Query")] public List<SccmQuery> Queries { get; set; } = new List<SccmQuery>();
        [XmlArrayItem("Script")] public List<SccmScript> Scripts { get; set; } = new List<SccmScript>();
        [XmlArrayItem("Deployment")] public List<SccmDeployment> Deployments { get; set; } = new List<SccmDeployment>();
        [XmlArrayItem("Category")] public List<SccmCategory> Categories { get; set; } = new List<SccmCategory>();
        [XmlArrayItem("Group")] public List<SccmDPGroup> DistributionPointGroups { get; set; } = new List<SccmDPGroup>();

        /// <summary>Every object of the site.</summary>
        [XmlIgnore]
        public IEnumerable<SccmObject> AllObjects =>
            Applications.Cast<SccmObject>().Concat(Packages).Concat(Drivers).Concat(TaskSequences).Concat(Collections)
                .Concat(Queries).Concat(Scripts).Concat(Deployments);

        internal void Add(SccmObject sccmObject) => ListOf(sccmObject).Add(sccmObject);

        internal void Remove(SccmObject sccmObject) => ListOf(sccmObject).Remove(sccmObject);

        private System.Collections.IList ListOf(SccmObject sccmObject)
        {
            switch (sccmObject)
            {
                case ApplicationContainers.SccmApplication _: return Applications;
                case SccmPackage _: return Packages;
                case SccmDriver _: return Drivers;
                case SccmTaskSequence _: return TaskSequences;
                case SccmCollection _: return Collections;
                case SccmQuery _: return Queries;
                case SccmScript _: return Scripts;
                case SccmDeployment _: return Deployments;
                default: throw new NotSupportedException($"A site cannot hold {sccmObject.GetType().Name} objects.");
            }
        }

        internal void MapPaths(Func<string, string> map)
        {
            foreach (var sccmObject in AllObjects)
                sccmObject.MapPaths(map);
        }

        public static SccmSiteData Load(string file)
        {
            using (var stream = File.OpenRead(file))
                return (SccmSiteData)new XmlSerializer(typeof(SccmSiteData)).Deserialize(stream);
        }

        public void Save(string file)
        {
            using (var stream = File.Create(file))
                new XmlSerializer(typeof(SccmSiteData)).Serialize(stream, this, new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty }));
        }
    }
}
