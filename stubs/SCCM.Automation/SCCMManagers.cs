// Stand-in for the SCCM.Automation library: the manager classes, each over one SCCMProvider. They list,
// find, filter, create and delete the site's objects of their kind, its folders, DP groups, categories
// and the connected user's rights. Objects handed out are copies; Create and Delete save the site file.

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.ConfigurationManagement.ManagementProvider;
using SCCM.Automation.Enum;
using SCCM.Automation.Filter;
using SCCM.Automation.Logging;

namespace SCCM.Automation
{
    /// <summary>
    /// What every object manager offers for its objects of type <typeparamref name="T"/>.
    /// </summary>
    public abstract class SCCMObjectManager<T> where T : SccmObject
    {
        protected readonly SCCMProvider m_provider;
        private readonly SCCMObjectContainerTypes m_type;

        protected SCCMObjectManager(SCCMProvider provider, SCCMObjectContainerTypes type)
        {
            m_provider = provider;
            m_type = type;
        }

        /// <summary>All objects of the manager's type.</summary>
        public List<T> GetAll() => GetAll(m_type);

        /// <summary>All objects of <paramref name="type"/> (e.g. SCCMPackages: Package, DriverPackage, OSImage).</summary>
        public List<T> GetAll(SCCMObjectContainerTypes type) => m_provider.GetObjects(type).OfType<T>().ToList();

        /// <summary>The objects that pass the filters (see Filter.IsMatch).</summary>
        public List<T> Get(List<Filter.Filter> filters) => m_provider.GetObjects(m_type, filters).OfType<T>().ToList();

        /// <summary>The object with this id, or null.</summary>
        public T Get(string id) => m_provider.GetObject(id) as T;

        /// <summary>The first object with this name (without case), or null.</summary>
        public T GetByName(string name) => GetAll().FirstOrDefault(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Creates a copy of <paramref name="sccmObject"/> with a new id (see SCCMProvider.CreateObject).</summary>
        public T Create(T sccmObject) => (T)m_provider.CreateObject(sccmObject);

        /// <summary>Deletes the object with this id; false if there is none.</summary>
        public bool Delete(string id) => m_provider.DeleteObject(id);
    }

    /// <summary>Applications (ApplicationContainers.SccmApplication).</summary>
    public class SCCMApplications : SCCMObjectManager<ApplicationContainers.SccmApplication>
    {
        public SCCMApplications(SCCMProvider provider) : base(provider, SCCMObjectContainerTypes.Application) { }
    }

    /// <summary>Packages, driver packages and OS images.</summary>
    public class SCCMPackages : SCCMObjectManager<SccmPackage>
    {
        public SCCMPackages(SCCMProvider provider) : base(provider, SCCMObjectContainerTypes.Package) { }
    }

    /// <summary>Drivers.</summary>
    public class SCCMDriver : SCCMObjectManager<SccmDriver>
    {
        public SCCMDriver(SCCMProvider provider) : base(provider, SCCMObjectContainerTypes.Driver) { }

        /// <summary>A driver of the site with the same INF file and version, or null.</summary>
        public SccmDriver FindDuplicate(SccmDriver driver) =>
            GetAll().FirstOrDefault(d => string.Equals(d.INFFile, driver.INFFile, StringComparison.OrdinalIgnoreCase) && d.DriverVersion == driver.DriverVersion);
    }

    /// <summary>Task sequences.</summary>
    public class SCCMTaskSequence : SCCMObjectManager<SccmTaskSequence>
    {
        public SCCMTaskSequence(SCCMProvider provider) : base(provider, SCCMObjectContainerTypes.TaskSequence) { }

        /// <summary>The objects the task sequence references (boot image first); ids not found are left out.</summary>
        public List<SccmObject> GetReferences(SccmTaskSequence taskSequence) =>
            new[] { taskSequence.BootImageID }.Concat(taskSequence.References).Where(id => !string.IsNullOrEmpty(id))
                .Select(m_provider.GetObject).Where(o => o != null).ToList();
    }

    /// <summary>Queries and status message queries.</summary>
    public class SCCMQuery : SCCMObjectManager<SccmQuery>
    {
        public SCCMQuery(SCCMProvider provider) : base(provider, SCCMObjectContainerTypes.Query) { }
    }

    /// <summary>Scripts.</summary>
    public class SCCMScripts : SCCMObjectManager<SccmScript>
    {
        public SCCMScripts(SCCMProvider provider) : base(provider, SCCMObjectContainerTypes.Script) { }

        /// <summary>Approves a script; saves the site.</summary>
        public void Approve(string scriptGuid, string approver)
        {
            var script = m_provider.Find(scriptGuid) as SccmScript ?? throw new ArgumentException($"No script {scriptGuid} in site {m_provider.SiteCode}.");
            script.ApprovalState = "Approved";
            script.Approver = approver;
            m_provider.Save();
        }
    }

    /// <summary>Device and user collections.</summary>
    public class SCCMCollections : SCCMObjectManager<SccmCollection>
    {
        public SCCMCollections(SCCMProvider provider) : base(provider, SCCMObjectContainerTypes.SmsCollections) { }

        /// <summary>Collections of one kind, optionally only those in one folder.</summary>
        public List<SccmCollection> GetCollections(CollectionType type, uint? folderId = null) =>
            GetAll().Where(c => c.CollectionType == type && (folderId == null || c.FolderId == folderId)).ToList();
    }

    /// <summary>Deployments.</summary>
    public class SCCMDeployments : SCCMObjectManager<SccmDeployment>
    {
        public SCCMDeployments(SCCMProvider provider) : base(provider, SCCMObjectContainerTypes.Deployment) { }

        /// <summary>The deployments of one object.</summary>
        public List<SccmDeployment> GetDeployments(string targetId) => GetAll().Where(d => d.TargetId == targetId).ToList();
    }

    /// <summary>
    /// Objects that have content (applications, packages, driver packages, OS images, drivers).
    /// </summary>
    public class SCCMContentPackages
    {
        private readonly SCCMProvider m_provider;

        public SCCMContentPackages(SCCMProvider provider) { m_provider = provider; }

        public List<SccmObject> GetContentObjects() =>
            new[] { SCCMObjectContainerTypes.Application, SCCMObjectContainerTypes.Package, SCCMObjectContainerTypes.DriverPackage, SCCMObjectContainerTypes.OSImage, SCCMObjectContainerTypes.Driver }
                .SelectMany(t => m_provider.GetObjects(t)).ToList();

        /// <summary>The content folders of an object (applications: one per deployment type).</summary>
        public List<string> GetContentSourcePaths(string id)
        {
            var sccmObject = m_provider.GetObject(id);
            if (sccmObject is ApplicationContainers.SccmApplication application)
                return application.DeploymentTypes.Select(d => d.ContentLocation).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            return string.IsNullOrEmpty(sccmObject?.SourcePath) ? new List<string>() : new List<string> { sccmObject.SourcePath };
        }
    }

    /// <summary>
    /// Configuration items (applications and drivers) by CI_ID.
    /// </summary>
    public class SCCMConfigurationItem
    {
        private readonly SCCMProvider m_provider;

        public SCCMConfigurationItem(SCCMProvider provider) { m_provider = provider; }

        public SccmObject GetByCIID(uint ciId)
        {
            m_provider.CheckConnected();
            var found = m_provider.Site.Applications.Cast<SccmObject>().FirstOrDefault(a => ((ApplicationContainers.SccmApplication)a).CI_ID == ciId)
                ?? m_provider.Site.Drivers.FirstOrDefault(d => d.CI_ID == ciId);
            return found == null ? null : m_provider.Copy(found);
        }
    }

    /// <summary>
    /// Console folders (SMS_ObjectContainerNode); types are normalized (CollectionDevice → DeviceCollection …).
    /// </summary>
    public class SCCMObjectContainerNodes
    {
        private readonly SCCMProvider m_provider;

        public SCCMObjectContainerNodes(SCCMProvider provider) { m_provider = provider; }

        /// <summary>Copies of all folders of a type, with their paths.</summary>
        public List<SccmFolder> GetFolders(SCCMObjectContainerTypes type)
        {
            m_provider.CheckConnected();
            type = SccmObjectTypes.Normalize(type);
            return m_provider.Site.Folders.Where(f => SccmObjectTypes.Normalize(f.ObjectType) == type)
                .Select(f => new SccmFolder(f) { ObjectType = type, Path = m_provider.GetFolderPath(f.ContainerNodeID) }).ToList();
        }

        /// <summary>The folders directly below <paramref name="parentId"/> (CASYS.PARAM_ROOTID: the root).</summary>
        public List<SccmFolder> GetChildFolders(uint parentId, SCCMObjectContainerTypes type) =>
            GetFolders(type).Where(f => f.ParentContainerNodeID == parentId).ToList();

        public SccmFolder GetFolder(uint folderId)
        {
            m_provider.CheckConnected();
            var folder = m_provider.Site.Folders.FirstOrDefault(f => f.ContainerNodeID == folderId);
            return folder == null ? null : new SccmFolder(folder) { Path = m_provider.GetFolderPath(folderId) };
        }

        public string GetFolderPath(uint folderId)
        {
            m_provider.CheckConnected();
            return m_provider.GetFolderPath(folderId);
        }

        /// <summary>Creates a folder (the name must be new below the parent); saves the site.</summary>
        public SccmFolder CreateFolder(string name, uint parentId, SCCMObjectContainerTypes type)
        {
            if (GetChildFolders(parentId, type).Any(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)))
                throw new ArgumentException($"The folder '{name}' exists below {parentId}.");
            if (parentId != CASYS.PARAM_ROOTID && GetFolders(type).All(f => f.ContainerNodeID != parentId))
                throw new ArgumentException($"The parent folder {parentId} is no {type} folder.");
            var folder = new SccmFolder
            {
                ContainerNodeID = m_provider.Site.Folders.Select(f => f.ContainerNodeID).DefaultIfEmpty(16777216u).Max() + 1,
                Name = name,
                ParentContainerNodeID = parentId,
                ObjectType = SccmObjectTypes.Normalize(type)
            };
            m_provider.Site.Folders.Add(folder);
            m_provider.Save();
            SccmLog.Write($"Created {folder.ObjectType} folder '{name}' ({folder.ContainerNodeID}) in site {m_provider.SiteCode}.");
            return GetFolder(folder.ContainerNodeID);
        }

        /// <summary>Deletes an empty folder (no child folders, no objects); saves the site.</summary>
        public bool DeleteFolder(uint folderId)
        {
            m_provider.CheckConnected();
            var folder = m_provider.Site.Folders.FirstOrDefault(f => f.ContainerNodeID == folderId);
            if (folder == null)
                return false;
            if (m_provider.Site.Folders.Any(f => f.ParentContainerNodeID == folderId)
                || m_provider.Site.AllObjects.Any(o => o.FolderId == folderId && o.ObjectContainerType == SccmObjectTypes.Normalize(folder.ObjectType)))
                throw new InvalidOperationException($"The folder '{folder.Name}' is not empty.");
            m_provider.Site.Folders.Remove(folder);
            m_provider.Save();
            SccmLog.Write($"Deleted folder '{folder.Name}' ({folderId}) from site {m_provider.SiteCode}.");
            return true;
        }
    }

    /// <summary>
    /// Distribution point groups and the content distributed to them.
    /// </summary>
    public class SCCMDistributionPoints
    {
        private readonly SCCMProvider m_provider;

        public SCCMDistributionPoints(SCCMProvider provider) { m_provider = provider; }

        public List<SccmDPGroup> GetDistributionPointGroups()
        {
            m_provider.CheckConnected();
            return SCCMProvider.Clone(m_provider.Site.DistributionPointGroups);
        }

        /// <summary>Distributes the content of an object to a group; saves the site.</summary>
        public void Distribute(string id, Guid groupId)
        {
            m_provider.CheckConnected();
            var group = m_provider.Site.DistributionPointGroups.FirstOrDefault(g => g.GroupID == groupId)
                ?? throw new ArgumentException($"No distribution point group {groupId} in site {m_provider.SiteCode}.");
            if (m_provider.Find(id) == null)
                throw new ArgumentException($"No object {id} in site {m_provider.SiteCode}.");
            if (!group.ContentIds.Contains(id))
                group.ContentIds.Add(id);
            m_provider.Save();
        }
    }

    /// <summary>
    /// Administrative categories of applications and drivers.
    /// </summary>
    public class SCCMCategories
    {
        private readonly SCCMProvider m_provider;

        public SCCMCategories(SCCMProvider provider) { m_provider = provider; }

        public List<SccmCategory> GetCategories(SCCMObjectContainerTypes type)
        {
            m_provider.CheckConnected();
            return SCCMProvider.Clone(m_provider.Site.Categories.Where(c => c.ObjectType == type).ToList());
        }

        /// <summary>Creates a category (or returns the one of that name); saves the site.</summary>
        public SccmCategory Create(string name, SCCMObjectContainerTypes type)
        {
            var existing = GetCategories(type).FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
                return existing;
            var category = new SccmCategory { CategoryInstanceID = $"{type}Categories:{Guid.NewGuid()}", Name = name, ObjectType = type };
            m_provider.Site.Categories.Add(category);
            m_provider.Save();
            return SCCMProvider.Clone(category);
        }

        public bool Delete(string categoryInstanceId)
        {
            m_provider.CheckConnected();
            var removed = m_provider.Site.Categories.RemoveAll(c => c.CategoryInstanceID == categoryInstanceId) > 0;
            if (removed)
                m_provider.Save();
            return removed;
        }
    }

    /// <summary>
    /// Rights of the connected user: those the site file gives the user; all if it names no users.
    /// </summary>
    public class SCCMPermissions
    {
        private readonly SCCMProvider m_provider;

        public SCCMPermissions(SCCMProvider provider) { m_provider = provider; }

        public SccmRights GetRights()
        {
            m_provider.CheckConnected();
            if (m_provider.Site.Users.Count == 0)
                return SccmRights.All;
            return SCCMProvider.FindUser(m_provider.Site, m_provider.ConnectedUser)?.Rights ?? SccmRights.None;
        }

        public bool HasRights(SccmRights rights) => (GetRights() & rights) == rights;
    }
}
