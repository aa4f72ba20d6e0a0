// Stand-in for the SCCM.Automation library (an SCCM / Configuration Manager client library): the object
// types of a site, the root-folder constants and the few enums the teleporter names. See SCCMProvider.cs.

using System;
using System.Collections.Generic;

namespace SCCM.Automation
{
    /// <summary>
    /// Kinds of site objects (and of console folders). Several names are aliases the callers use
    /// (CollectionDevice = DeviceCollection …); <see cref="SccmObjectTypes.Normalize"/> maps them.
    /// </summary>
    [Serializable]
    public enum SCCMObjectContainerTypes
    {
        Package = 2,
        Deployment = 3,
        Query = 7,
        OSImage = 18,
        TaskSequence = 20,
        DriverPackage = 23,
        Driver = 25,
        DeviceCollection = 5000,
        UserCollection = 5001,
        Application = 6000,
        Script = 7000,
        StatusQuery = 7001,
        SmsCollections = 9000,
        CollectionDevice = 9001,
        CollectionUser = 9002,
        SCCMScript = 9003,
        QueryInventory = 9004,
        QueryStatus = 9005,
        SystemQuery = 9006,
        DriverContainerPackage = 9007
    }

    /// <summary>
    /// Helpers for <see cref="SCCMObjectContainerTypes"/>.
    /// </summary>
    public static class SccmObjectTypes
    {
        private static readonly Dictionary<SCCMObjectContainerTypes, SCCMObjectContainerTypes> m_aliases = new Dictionary<SCCMObjectContainerTypes, SCCMObjectContainerTypes>
        {
            { SCCMObjectContainerTypes.CollectionDevice, SCCMObjectContainerTypes.DeviceCollection },
            { SCCMObjectContainerTypes.CollectionUser, SCCMObjectContainerTypes.UserCollection },
            { SCCMObjectContainerTypes.SCCMScript, SCCMObjectContainerTypes.Script },
            { SCCMObjectContainerTypes.QueryInventory, SCCMObjectContainerTypes.Query },
            { SCCMObjectContainerTypes.SystemQuery, SCCMObjectContainerTypes.Query },
            { SCCMObjectContainerTypes.QueryStatus, SCCMObjectContainerTypes.StatusQuery },
            { SCCMObjectContainerTypes.DriverContainerPackage, SCCMObjectContainerTypes.DriverPackage }
        };

        /// <summary>
        /// Maps an alias to the type the site stores (CollectionUser → UserCollection, QueryInventory → Query …).
        /// </summary>
        public static SCCMObjectContainerTypes Normalize(SCCMObjectContainerTypes type)
        {
            return m_aliases.TryGetValue(type, out var normalized) ? normalized : type;
        }

        /// <summary>
        /// True if an object of type <paramref name="objectType"/> belongs to <paramref name="type"/>
        /// (SmsCollections takes device and user collections).
        /// </summary>
        public static bool IsOfType(SCCMObjectContainerTypes objectType, SCCMObjectContainerTypes type)
        {
            type = Normalize(type);
            if (type == SCCMObjectContainerTypes.SmsCollections)
                return objectType == SCCMObjectContainerTypes.DeviceCollection || objectType == SCCMObjectContainerTypes.UserCollection;
            return Normalize(objectType) == type;
        }

        /// <summary>
        /// The WMI class of the SMS provider that holds objects of this type.
        /// </summary>
        public static string ScriptName(SCCMObjectContainerTypes type)
        {
            switch (Normalize(type))
            {
                case SCCMObjectContainerTypes.Application: return "SMS_Application";
                case SCCMObjectContainerTypes.Package: return "SMS_Package";
                case SCCMObjectContainerTypes.Driver: return "SMS_Driver";
                case SCCMObjectContainerTypes.DriverPackage: return "SMS_DriverPackage";
                case SCCMObjectContainerTypes.OSImage: return "SMS_ImagePackage";
                case SCCMObjectContainerTypes.TaskSequence: return "SMS_TaskSequencePackage";
                case SCCMObjectContainerTypes.Query: return "SMS_Query";
                case SCCMObjectContainerTypes.StatusQuery: return "SMS_StatusMessageQuery";
                case SCCMObjectContainerTypes.Script: return "SMS_Scripts";
                case SCCMObjectContainerTypes.Deployment: return "SMS_DeploymentInfo";
                default: return "SMS_Collection";
            }
        }
    }

    /// <summary>
    /// Constants of the console folders: the root folder of every type has the ContainerNodeID 0.
    /// </summary>
    public static class CASYS
    {
        public const uint PARAM_ROOTID = 0;
    }

    /// <summary>
    /// Root folder ids of the collection trees (the same root, 0, as every other type).
    /// </summary>
    public static class AdminService
    {
        public const uint SMS_ROOT_COLLECTION_ID = CASYS.PARAM_ROOTID;
        public const uint SMS_ROOT_USER_COLLECTION_ID = CASYS.PARAM_ROOTID;
    }

    /// <summary>
    /// Import state of a content line (grid).
    /// </summary>
    [Serializable]
    public enum ImportState
    {
        Import,
        Ignore,
        Imported,
        Failed
    }

    /// <summary>
    /// Export state of a content line (grid).
    /// </summary>
    [Serializable]
    public enum ExportState
    {
        NotMarked,
        Marked
    }
}

namespace SCCM.Automation.Enum
{
    /// <summary>
    /// Kind of a collection membership rule.
    /// </summary>
    [Serializable]
    public enum CollectionRuleType
    {
        Direct,
        Query,
        Include,
        Exclude
    }

    /// <summary>
    /// Rights of a site user (site file, element User, attribute Rights).
    /// </summary>
    [Serializable, Flags]
    public enum SccmRights
    {
        None = 0,
        Read = 1,
        Create = 2,
        Delete = 4,
        Modify = 8,
        All = Read | Create | Delete | Modify
    }
}

namespace Microsoft.ConfigurationManagement.ManagementProvider
{
    /// <summary>
    /// SMS_Collection.CollectionType.
    /// </summary>
    [Serializable]
    public enum CollectionType
    {
        Other = 0,
        User = 1,
        Device = 2
    }
}
