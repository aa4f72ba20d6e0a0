/*
 * Holds one site connection: server, user, password, credential type, share, site code and folder
 * filters for each object type. Two connections count as equal when server and user match,
 * whatever their name, password or filters, and the hash code uses the same two fields so that
 * equal objects hash alike.
 */
namespace weldeDor.sccmTeleporerr.DataContainer
{
    [System.Serializable()]
    public class SccmConnectionData
    {
        public string Name { get; set; }

        public string SccmServer { get; set; }

        public string SccmUser { get; set; }

        public string SccmPassword {get; set;}

        public CredentialType SelectedContextType { get; set; }

        public string UncShare { get; set; }

        public string SiteCode { get; set; }

        /// <summary>
        /// Folder filters per object type (applications, driver and content packages, update packages,
        /// queries, task sequences, scripts)
        /// </summary>
        public string AppFolderFilter { get; set; }
        public string DpFolderFilter { get; set; }
        public string CpFolderFilter { get; set; }
        public string UpFolderFilter { get; set; }
        public string QInFolderFilter { get; set; }
        public string QUsFolderFilter { get; set; }
        public string QStFolderFilter { get; set; }
        public string QAlFolderFilter { get; set; }
        public string QMsFolderFilter { get; set; }
        public string QSuFolderFilter { get; set; }
        public string TaFolderFilter { get; set; }
        public string ScFolderFilter { get; set; }

        public override bool Equals(object obj)
        {
            SccmConnectionData secondSccmConnectionData = obj as SccmConnectionData;
            
            if (secondSccmConnectionData == null) { return false; }
            
            // String == compares by value and is case-sensitive, so servers "srv" and "SRV"
            // differ, while two connections with null users and the same server are equal.
            return this.SccmServer == secondSccmConnectionData.SccmServer && this.SccmUser == secondSccmConnectionData.SccmUser;
        }

        public override int GetHashCode()
        {
            // A null server or user adds 0 to the XOR, so two connections with both fields null
            // hash to 0 and also match in Equals.
            return (this.SccmServer?.GetHashCode() ?? 0) ^ (this.SccmUser?.GetHashCode() ?? 0);
        }
    }
}
