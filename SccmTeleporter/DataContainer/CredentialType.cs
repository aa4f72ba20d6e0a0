namespace weldeDor.sccmTeleporerr.DataContainer
{
    /// <summary>
    /// Which credentials a connection to SCCM uses.
    /// </summary>
    [System.Serializable()]
    public enum CredentialType
    {
        /// <summary>
        /// The credentials of the logged on user.
        /// </summary>
        CredCurrentUser,
        /// <summary>
        /// The user and password given with the connection.
        /// </summary>
        CredCustom
    }
}
