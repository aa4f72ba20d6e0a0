/*
 * Holds the string constants of the licence check: key and vector strings, two file extensions, a
 * table name with its field names, and pieces for building a temporary path.
 */
namespace FuncLib
{
    /// <summary>
    /// Constant strings of the licence check.
    /// </summary>
    internal static class Constant
    {
        public const string Vector = "FLibLicenseIV";
        public const string Key = "FLibLicenseKey";
        public const string FileLicense = ".lic";
        public const string FileExtension = ".tmp";
        /// <summary>
        /// The TableField constants below are field names under this table name.
        /// </summary>
        public const string TableName = "License";
        public const string TableFieldApplication = "Application";
        public const string TableFieldCustomer = "Customer";
        public const string TableFieldExpirationDateEnabled = "ExpirationDateEnabled";
        public const string TableFieldExpirationDate = "ExpirationDate";
        public const string TableFieldGUID = "GUID";
        public const string TableFieldNodes = "Nodes";
        public const string TableFieldServer = "Server";
        /// <summary>
        /// The name of an environment variable, not a path; TempPath holds a single backslash.
        /// </summary>
        public const string TempPathVariable = "TEMP";
        public const string TempPath = "\\";
        public const string Dash = "-";
    }
}
