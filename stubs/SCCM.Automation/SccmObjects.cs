// Stand-in for the SCCM.Automation library: the objects of a site (packages, applications, drivers, task
// sequences, collections, queries, scripts, deployments, categories, DP groups, users). They are plain
// [Serializable] data: the site file holds them through XmlSerializer, a .smc content file through
// BinaryFormatter.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.ConfigurationManagement.ManagementProvider;
using SCCM.Automation.DataContainer.Collections;
using SCCM.Automation.Enum;

namespace SCCM.Automation
{
    /// <summary>
    /// Base of every object of a site.
    /// </summary>
    [Serializable]
    public abstract class SccmObject
    {
        /// <summary>Unique id in the site (PackageID, CollectionID, application ModelName, driver CI_ID …).</summary>
        [XmlAttribute] public string Id { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Description { get; set; }
        /// <summary>ContainerNodeID of the console folder that holds the object (0: the root).</summary>
        [XmlAttribute] public uint FolderId { get; set; }
        /// <summary>Folder path below the type's root, e.g. "Tools\Editors" ("" for the root); set by the provider.</summary>
        [XmlIgnore] public string Path { get; set; }
        /// <summary>Content source folder (packages, OS images, drivers; applications: the first deployment type's).</summary>
        [XmlAttribute] public virtual string SourcePath { get; set; }
        [XmlIgnore] public abstract SCCMObjectContainerTypes ObjectContainerType { get; }
        public virtual string DisplayName => Name;

        /// <summary>Rewrites every content path of the object.</summary>
        internal virtual void MapPaths(Func<string, string> map) { SourcePath = map(SourcePath); }

        public override string ToString() => Name;
    }

    /// <summary>
    /// A package, driver package or OS image (SMS_PackageBaseclass).
    /// </summary>
    [Serializable]
    public class SccmPackage : SccmObject
    {
        /// <summary>Package, DriverPackage or OSImage.</summary>
        [XmlAttribute] public SCCMObjectContainerTypes Type { get; set; } = SCCMObjectContainerTypes.Package;
        [XmlAttribute] public string Version { get; set; }
        [XmlAttribute] public string Manufacturer { get; set; }
        [XmlAttribute] public string Language { get; set; }
        public string PackageID => Id;
        public override SCCMObjectContainerTypes ObjectContainerType => SccmObjectTypes.Normalize(Type);
    }

    /// <summary>
    /// A driver (SMS_Driver).
    /// </summary>
    [Serializable]
    public class SccmDriver : SccmObject
    {
        [XmlAttribute] public uint CI_ID { get; set; }
        [XmlAttribute] public string INFFile { get; set; }
        [XmlAttribute] public string DriverVersion { get; set; }
        [XmlAttribute] public string DriverClass { get; set; }
        [XmlAttribute] public string DriverProvider { get; set; }
        /// <summary>Names of the driver categories.</summary>
        [XmlElement("Category")] public List<string> Categories { get; set; } = new List<string>();
        /// <summary>PackageIDs of the driver packages that hold the driver.</summary>
        [XmlElement("DriverPackage")] public List<string> DriverPackages { get; set; } = new List<string>();
        public override SCCMObjectContainerTypes ObjectContainerType => SCCMObjectContainerTypes.Driver;
    }

    /// <summary>
    /// A task sequence with the ids of the objects its steps use.
    /// </summary>
    [Serializable]
    public class SccmTaskSequence : SccmObject
    {
        [XmlAttribute] public string BootImageID { get; set; }
        /// <summary>Ids of referenced packages, OS images, driver packages, drivers and applications (ModelName).</summary>
        [XmlElement("Reference")] public List<string> References { get; set; } = new List<string>();
        public string PackageID => Id;
        public override SCCMObjectContainerTypes ObjectContainerType => SCCMObjectContainerTypes.TaskSequence;
    }

    /// <summary>
    /// A device or user collection.
    /// </summary>
    [Serializable]
    public class SccmCollection : SccmObject
    {
        [XmlAttribute] public CollectionType CollectionType { get; set; } = CollectionType.Device;
        [XmlAttribute] public string LimitToCollectionID { get; set; }
        [XmlElement("Rule")] public List<SccmCollectionRule> Rules { get; set; } = new List<SccmCollectionRule>();
        public string CollectionID => Id;
        public override SCCMObjectContainerTypes ObjectContainerType =>
            CollectionType == CollectionType.User ? SCCMObjectContainerTypes.UserCollection : SCCMObjectContainerTypes.DeviceCollection;
    }

    /// <summary>
    /// A query (Query) or status message query (StatusQuery).
    /// </summary>
    [Serializable]
    public class SccmQuery : SccmObject
    {
        [XmlAttribute] public SCCMObjectContainerTypes Type { get; set; } = SCCMObjectContainerTypes.Query;
        [XmlAttribute] public string TargetClassName { get; set; }
        public string Expression { get; set; }
        public string QueryID => Id;
        public override SCCMObjectContainerTypes ObjectContainerType => SccmObjectTypes.Normalize(Type);
    }

    /// <summary>
    /// A script of "Run Scripts".
    /// </summary>
    [Serializable]
    public class SccmScript : SccmObject
    {
        [XmlAttribute] public int ScriptVersion { get; set; } = 1;
        [XmlAttribute] public string ScriptLanguage { get; set; } = "PowerShell";
        [XmlAttribute] public string Author { get; set; }
        /// <summary>Waiting, Approved or Declined.</summary>
        [XmlAttribute] public string ApprovalState { get; set; } = "Waiting";
        [XmlAttribute] public string Approver { get; set; }
        public string Script { get; set; }
        public string ScriptGuid => Id;
        public override SCCMObjectContainerTypes ObjectContainerType => SCCMObjectContainerTypes.Script;
    }

    /// <summary>
    /// A deployment of an application, package or task sequence to a collection.
    /// </summary>
    [Serializable]
    public class SccmDeployment : SccmObject
    {
        /// <summary>Id of the deployed object.</summary>
        [XmlAttribute] public string TargetId { get; set; }
        [XmlAttribute] public string CollectionID { get; set; }
        /// <summary>Available or Required.</summary>
        [XmlAttribute] public string Purpose { get; set; } = "Available";
        public override SCCMObjectContainerTypes ObjectContainerType => SCCMObjectContainerTypes.Deployment;
    }

    /// <summary>
    /// An application with its revisions; <see cref="CurrentIndex"/> points at the current one.
    /// </summary>
    [Serializable, XmlType("ApplicationRevisions")]
    public class SccmApplication : SccmObject
    {
        public List<ApplicationContainers.SccmApplication> Applications { get; set; } = new List<ApplicationContainers.SccmApplication>();
        public int CurrentIndex { get; set; }
        public override SCCMObjectContainerTypes ObjectContainerType => SCCMObjectContainerTypes.Application;

    }

    /// <summary>
    /// An administrative category (applications: AppCategories, drivers: DriverCategories).
    /// </summary>
    [Serializable]
    public class SccmCategory
    {
        [XmlAttribute] public string CategoryInstanceID { get; set; }
        [XmlAttribute] public string Name { get; set; }
        /// <summary>Application or Driver.</summary>
        [XmlAttribute] public SCCMObjectContainerTypes ObjectType { get; set; }
        public override string ToString() => Name;
    }

    /// <summary>
    /// A distribution point group and the ids of the content distributed to it.
    /// </summary>
    [Serializable]
    public class SccmDPGroup
    {
        [XmlAttribute] public Guid GroupID { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Description { get; set; }
        [XmlElement("Content")] public List<string> ContentIds { get; set; } = new List<string>();
        public override string ToString() => Name;
    }

    /// <summary>
    /// A user allowed on the site (if the site file names users, only they may connect).
    /// </summary>
    [Serializable]
    public class SccmUser
    {
        [XmlAttribute] public string Name { get; set; }
        /// <summary>Checked only when set.</summary>
        [XmlAttribute] public string Password { get; set; }
        [XmlAttribute] public SccmRights Rights { get; set; } = SccmRights.All;
    }
}

namespace SCCM.Automation.ApplicationContainers
{
    /// <summary>
    /// One application (revision) with its deployment types.
    /// </summary>
    [Serializable]
    public class SccmApplication : SccmObject
    {
        [XmlAttribute] public uint CI_ID { get; set; }
        [XmlAttribute] public int Revision { get; set; } = 1;
        [XmlAttribute] public string SoftwareVersion { get; set; }
        [XmlAttribute] public string Publisher { get; set; }
        [XmlAttribute] public string Owner { get; set; }
        [XmlAttribute] public string IconSourcePath { get; set; }
        [XmlElement("DeploymentType")] public List<SccmDeploymentType> DeploymentTypes { get; set; } = new List<SccmDeploymentType>();
        /// <summary>Names of the application categories.</summary>
        [XmlElement("Category")] public List<string> Categories { get; set; } = new List<string>();
        /// <summary>ModelNames of applications this one depends on.</summary>
        [XmlElement("Dependency")] public List<string> Dependencies { get; set; } = new List<string>();
        /// <summary>ModelNames of applications this one supersedes.</summary>
        [XmlElement("Supersedes")] public List<string> Supersedes { get; set; } = new List<string>();
        public string ModelName => Id;

        /// <summary>The first deployment type's content location (set: changes the first deployment type).</summary>
        [XmlAttribute] public override string SourcePath
        {
            get => DeploymentTypes.FirstOrDefault()?.ContentLocation;
            set { if (DeploymentTypes.Count > 0) DeploymentTypes[0].ContentLocation = value; }
        }
        public bool ShouldSerializeSourcePath() => false;
        public override SCCMObjectContainerTypes ObjectContainerType => SCCMObjectContainerTypes.Application;

        internal override void MapPaths(Func<string, string> map)
        {
            IconSourcePath = map(IconSourcePath);
            foreach (var deploymentType in DeploymentTypes)
                deploymentType.ContentLocation = map(deploymentType.ContentLocation);
        }
    }

    /// <summary>
    /// A deployment type of an application (MSI, Script …) and its content location.
    /// </summary>
    [Serializable]
    public class SccmDeploymentType
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Technology { get; set; }
        [XmlAttribute] public string ContentLocation { get; set; }
        [XmlAttribute] public string InstallCommandLine { get; set; }
        public override string ToString() => Name;
    }
}

namespace SCCM.Automation.DataContainer.Collections
{
    /// <summary>
    /// A membership rule of a collection.
    /// </summary>
    [Serializable]
    public class SccmCollectionRule
    {
        [XmlAttribute] public CollectionRuleType RuleType { get; set; }
        [XmlAttribute] public string RuleName { get; set; }
        /// <summary>Query rules: the WQL statement.</summary>
        [XmlAttribute] public string QueryExpression { get; set; }
        /// <summary>Direct rules: the resource.</summary>
        [XmlAttribute] public uint ResourceID { get; set; }
        /// <summary>Include / exclude rules: the other collection.</summary>
        [XmlAttribute] public string ReferenceCollectionID { get; set; }
    }
}
