namespace FuncLib
{
    /// <summary>
    /// Kind of database behind a DataLinkLayer database connection (FuncLib itself talks to SQL Server only).
    /// </summary>
    public enum DatabaseTypes
    {
        /// <summary>
        /// SQL Server is the only kind this enum can express.
        /// </summary>
        SQLServer
    }
}
