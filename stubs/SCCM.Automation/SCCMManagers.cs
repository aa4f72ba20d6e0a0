// Stand-in for the SCCM.Automation library: the manager classes, each over one SCCMProvider. They list and
// find the site's objects of their kind, create and delete its folders, give its DP groups (and distribute to
// them), categories and the connected user's rights. Objects handed out are copies; changes save the site file.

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

        /// <summary>The first object with this name (without case), or null.</summary>
        public T GetByName(string name) => GetAll().FirstOrDefault(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));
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

    /// <summary>
    /// Objects that have content (applications, packages, driver packages, OS images, drivers); the teleporter creates it, calls nothing of it.
    /// </summary>
    public class SCCMContentPackages
    {
        public SCCMContentPackages(SCCMProvider provider) { }
    }

    /// <summary>
    /// Configuration items (applications and drivers) by CI_ID; the teleporter creates it, calls nothing of it.
    /// </summary>
    public class SCCMConfigurationItem
    {
        public SCCMConfigurationItem(SCCMProvider provider) { }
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

        private SccmFolder GetFolder(uint folderId)
        {
            m_provider.CheckConnected();
            var folder = m_provider.Site.Folders.FirstOrDefault(f => f.ContainerNodeID == folderId);
            return folder == null ? null : new SccmFolder(folder) { Path = m_provider.GetFolderPath(folderId) };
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
    }

    /// <summary>
    /// Rights of the connected user: those the site file gives the user; all if it names no users.
    /// </summary>
    public class SCCMPermissions
    {
        private readonly SCCMProvider m_provider;

        public SCCMPermissions(SCCMProvider provider) { m_provider = provider; }

        private SccmRights GetRights()
        {
            m_provider.CheckConnected();
            if (m_provider.Site.Users.Count == 0)
                return SccmRights.All;
            return SCCMProvider.FindUser(m_provider.Site, m_provider.ConnectedUser)?.Rights ?? SccmRights.None;
        }

        public bool HasRights(SccmRights rights) => (GetRights() & rights) == rights;
    }
}
