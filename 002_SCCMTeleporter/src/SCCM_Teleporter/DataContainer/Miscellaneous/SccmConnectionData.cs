namespace weldeDor.sccmTeleporerr.DataContainer
{
    [System.Serializable()]
    public class SccmConnectionData
    {
        public string Name { get; set; }

        public string Server { get; set; }

        public string User { get; set; }

        public string Password {get; set;}

        public override bool Equals(object obj)
        {
            SccmConnectionData secondSccmConnectionData = obj as SccmConnectionData;
            
            if (secondSccmConnectionData == null) { return false; }
            
            return this.Server == secondSccmConnectionData.Server && this.User == secondSccmConnectionData.User;
        }
    }
}
