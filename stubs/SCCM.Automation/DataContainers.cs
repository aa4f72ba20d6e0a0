// Stand-in for the SCCM.Automation library: the containers an export (.smc file) holds per object, the
// import settings of an object and SccmDataWrapper, the content line the teleporter's grids show.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SCCM.Automation.DataContainer;
using SCCM.Automation.DataContainer.Interfaces;
using SCCM.DataContainer;

namespace SCCM.Automation.DataContainer.Interfaces
{
    /// <summary>
    /// One exported object: the site object and how it is to be imported.
    /// </summary>
    public interface ISCCMData
    {
        SccmObject Object { get; }
        ObjectImportSettings ImportSettings { get; set; }
    }
}

namespace SCCM.Automation.DataContainer
{
    /// <summary>
    /// How one object is imported; filled by the caller.
    /// </summary>
    [Serializable]
    public class ObjectImportSettings
    {
        /// <summary>New name (null or empty: keep).</summary>
        public string Name { get; set; }
        /// <summary>Target console folder (ContainerNodeID, 0: root).</summary>
        public uint FolderId { get; set; }
        /// <summary>Folder path below the type's root the folder pattern gave.</summary>
        public string FolderPath { get; set; }
        /// <summary>New content source folder (null or empty: keep).</summary>
        public string SourcePath { get; set; }
        public string LimitToCollectionId { get; set; }
        public string UserLimitToCollectionId { get; set; }
        public Guid DistributionPointGroupId { get; set; }
        public bool IsClearOwner { get; set; }
        public string Owner { get; set; }
        public bool IsImportDeployments { get; set; }
        public bool IsImportIncludeRules { get; set; } = true;
        public bool IsImportExcludeRules { get; set; } = true;
        public bool IsImportQueryRules { get; set; } = true;
        public bool IsImportDirectRules { get; set; } = true;
        public bool IsDuplicateAllowed { get; set; }
    }

    /// <summary>
    /// An exported application.
    /// </summary>
    [Serializable]
    public class ApplicationDataContainer : ISCCMData
    {
        public ApplicationContainers.SccmApplication Application { get; set; }
        public SccmObject Object => Application;
        public ObjectImportSettings ImportSettings { get; set; } = new ObjectImportSettings();
        /// <summary>Folder (below the export target) the application's content was copied to.</summary>
        public string ContentDirectoryName { get; set; }

        public ApplicationDataContainer() { }
        public ApplicationDataContainer(ApplicationContainers.SccmApplication application) { Application = application; }
    }

    /// <summary>
    /// An exported task sequence with the objects it references.
    /// </summary>
    [Serializable]
    public class TaskSequenceDataContainer : ISCCMData
    {
        public SccmTaskSequence TaskSequence { get; set; }
        public SccmObject Object => TaskSequence;
        public ObjectImportSettings ImportSettings { get; set; } = new ObjectImportSettings();
        /// <summary>The referenced packages, applications, drivers … as exported objects.</summary>
        public List<ISCCMData> References { get; set; } = new List<ISCCMData>();

        public TaskSequenceDataContainer() { }
        public TaskSequenceDataContainer(SccmTaskSequence taskSequence) { TaskSequence = taskSequence; }
    }

    /// <summary>
    /// Any other exported object (package, driver, OS image, collection, query, script …).
    /// </summary>
    [Serializable]
    public class ExportPackage : ISCCMData
    {
        public SccmObject Object { get; set; }
        public ObjectImportSettings ImportSettings { get; set; } = new ObjectImportSettings();
        /// <summary>Where the content is: the copy in the export folder, else the source path.</summary>
        public string ContentSourcePath { get; set; }
        /// <summary>Folder (below the export target) the content was copied to.</summary>
        public string ContentDirectoryName { get; set; }

        public ExportPackage() { }
        public ExportPackage(SccmObject sccmObject) { Object = sccmObject; ContentSourcePath = sccmObject?.SourcePath; }
    }

    /// <summary>
    /// A group of exported objects of one type (e.g. one console folder); has no object of its own.
    /// </summary>
    [Serializable]
    public class SCCMObjectContainer : ISCCMData
    {
        public SCCMObjectContainerTypes ContainerType { get; set; }
        public string Name { get; set; }
        public List<ISCCMData> Items { get; set; } = new List<ISCCMData>();
        public SccmObject Object => null;
        public ObjectImportSettings ImportSettings { get; set; } = new ObjectImportSettings();
    }
}

namespace SCCM.DataContainer
{
    /// <summary>
    /// One shown property of a content line: "Name" or "Property=Value".
    /// </summary>
    [Serializable]
    public class SccmContentProperty
    {
        public string ContentName { get; set; }

        public SccmContentProperty() { }
        public SccmContentProperty(string contentName) { ContentName = contentName; }

        public override string ToString() => ContentName;
    }
}

namespace SCCM.Automation
{
    /// <summary>
    /// A content line: one site object, its export data once loaded and its import / export state.
    /// </summary>
    [Serializable]
    public class SccmDataWrapper : INotifyPropertyChanged
    {
        private ImportState m_importState;
        private ExportState m_exportState;
        private string m_operationState;

        public SccmObject SCCMObject { get; set; }
        /// <summary>The export data of the object (application / task sequence container, ExportPackage); null until loaded.</summary>
        public ISCCMData Data { get; set; }
        public bool IsExtendedDataLoaded => Data != null;
        public string Id => SCCMObject?.Id;
        /// <summary>The id again, as the grid's ContentID column (the export of selected lines filters by it).</summary>
        public string ContentID => Id;
        public string Name => SCCMObject?.Name;
        public string DisplayName => SCCMObject?.DisplayName;
        public SCCMObjectContainerTypes ObjectType => SCCMObject.ObjectContainerType;
        public string Path => SCCMObject?.Path;
        public string SourcePath => SCCMObject?.SourcePath;
        /// <summary>Shown properties; the first is the name.</summary>
        public List<SccmContentProperty> ContentProperty { get; set; } = new List<SccmContentProperty>();
        /// <summary>Folder (below the export target) the content goes to.</summary>
        public string ContentDirectoryName { get; set; }
        public ImportState ImportState { get => m_importState; set => Set(ref m_importState, value); }
        public ExportState ExportState { get => m_exportState; set => Set(ref m_exportState, value); }
        /// <summary>Result text of the last operation on the line (import, export).</summary>
        public string OperationState { get => m_operationState; set => Set(ref m_operationState, value); }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public SccmDataWrapper() { }

        public SccmDataWrapper(SccmObject sccmObject)
        {
            SCCMObject = sccmObject;
            ContentProperty.Add(new SccmContentProperty(sccmObject.Name));
        }

        public SccmDataWrapper(ISCCMData data) : this(data.Object)
        {
            Data = data;
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString() => Name;
    }
}
