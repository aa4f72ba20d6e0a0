using System.ComponentModel;

namespace FuncLib
{
    /// <summary>
    /// Represents the method that handles the <see cref="FLibLogging.Logged"/> event.
    /// </summary>
    public delegate void LoggedEventHandler(string message, string stacktrace, FLibErrorLevels level);

    /// <summary>
    /// Levels of a logged entry.
    /// </summary>
    public enum FLibErrorLevels
    {
        Information,
        Warning,
        Error
    }

    /// <summary>
    /// Which entries are written to a log.
    /// </summary>
    public enum FLibLoggingLevels
    {
        /// <summary>
        /// Ordered from least to most entries written.
        /// </summary>
        None,
        Errors,
        ErrorsAndWarnings,
        Full
    }

    /// <summary>
    /// Where a new node is placed in an XML document.
    /// </summary>
    public enum FLibXMLModes
    {
        InsertBefore,
        Append,
        InsertAfter
    }

    /// <summary>
    /// Result codes of a licence check; the description is the exception text.
    /// </summary>
    public enum FLibLicenseErrorCodes
    {
        /// <summary>
        /// None is zero, so a default-initialised code means no error.
        /// </summary>
        [Description("No error.")]
        None = 0,
        [Description("Unknown licence error.")]
        UnknownError,
        [Description("Licence file not found.")]
        LicenseNotFound,
        [Description("The licence is not valid for this application.")]
        InvalidGuid,
        [Description("The licence is not valid for this server.")]
        InvalidServer,
        [Description("The licence has expired.")]
        LicenseHasExpired,
        [Description("A change of the system date was detected.")]
        DateTimeChangeDetected
    }

    /// <summary>
    /// Registry root keys.
    /// </summary>
    public enum FLibRegistryFolders
    {
        HKEY_CLASSES_ROOT,
        HKEY_CURRENT_CONFIG,
        HKEY_CURRENT_USER,
        HKEY_LOCAL_MACHINE,
        HKEY_USERS
    }

    /// <summary>
    /// Organizational units used by <see cref="FLibLDAP"/>.
    /// </summary>
    public enum FLibOUTypes
    {
        Groups,
        GroupsAdministrative,
        Users,
        UsersAdministrative
    }

    /// <summary>
    /// Object classes used by <see cref="FLibLDAP"/>.
    /// </summary>
    public enum FLibLDAPTypes
    {
        Group,
        User,
        Computer
    }

    /// <summary>
    /// ADSI group types.
    /// </summary>
    public enum FLibLDAPGroupTypes
    {
        /// <summary>
        /// The underlying values are 0 and 1; only the names spell the ADSI constants.
        /// </summary>
        ADS_GROUP_TYPE_DOMAIN_LOCAL_GROUP,
        ADS_GROUP_TYPE_GLOBAL_GROUP
    }

    /// <summary>
    /// Shutdown modes of <see cref="FLibShutdown"/>.
    /// </summary>
    public enum ShutdownTypes
    {
        Shutdown,
        Restart,
        Logoff
    }

    /// <summary>
    /// Win32_Service start modes (the description is the WMI value).
    /// </summary>
    public enum FLibServiceStartModes
    {
        /// <summary>
        /// UNDEFINED is value 0, so an unset field reads as undefined rather than Boot.
        /// </summary>
        UNDEFINED,
        Boot,
        System,
        Auto,
        Manual,
        Disabled
    }

    /// <summary>
    /// Win32_Service states (the description is the WMI value).
    /// </summary>
    public enum FLibServiceStates
    {
        UNDEFINED,
        Stopped,
        /// <summary>
        /// Enum names cannot contain spaces, so the WMI text with its space is kept in Description.
        /// </summary>
        [Description("Start Pending")]
        StartPending,
        [Description("Stop Pending")]
        StopPending,
        Running,
        Paused
    }

    /// <summary>
    /// Win32_Service methods.
    /// </summary>
    public enum FLibServiceActions
    {
        /// <summary>
        /// Member names equal the Win32_Service method names.
        /// </summary>
        ChangeStartMode,
        StartService,
        StopService,
        PauseService,
        ResumeService
    }

    /// <summary>
    /// WinRM transport protocols.
    /// </summary>
    public enum FLibWinRMProtocols
    {
        http,
        https
    }
}
