namespace weldeDor.sccmTeleporter
{
    /// <summary>
    /// Texts shown by the program; <see cref="Name"/> and <see cref="DisplayName"/> are also the SCCM property names a name filter tests.
    /// </summary>
    public static class Strings
    {
        public const string Content = "Content";
        public const string Tab = "Tab";
        public const string PleaseEnterTabName = "Please enter a name for the tab.";
        public const string Loading = "Loading";
        /// <summary>
        /// Follows a count, e.g. "3 loaded selected content from file".
        /// </summary>
        public const string Load = "loaded";
        public const string SelectedContent = "selected content";
        public const string FromFile = "from file";
        public const string FromSCCM = "from SCCM";
        public const string NoContentPack = "The file holds no content.";
        public const string InvalidContentPack = "The file is no valid content file.";
        public const string InvalidContentControlMode = "Invalid content control mode";
        public const string LoadingdataFromSCCM = "Loading data from SCCM...";
        public const string UnableToLoadDataFromSCCM = "Unable to load data from SCCM.";
        public const string NoContentAvailableSccm = "No content available in SCCM.";
        /// <summary>
        /// Joined with MadeForContentTab by ": " into one message; changing either changes that
        /// sentence.
        /// </summary>
        public const string ConnectionMustBe = "The connection must be";
        public const string MadeForContentTab = "made for this content tab";
        public const string Saving = "Saving";
        public const string PreparingContent = "Preparing content";
        public const string Save = "Save";
        public const string CompletedSuccessful = "completed successfully";
        public const string Export = "Export";
        public const string Exporting = "Exporting";
        public const string ResolvingRelations = "Resolving relations...";
        public const string TransferContent = "Transferring content...";
        /// <summary>
        /// Name and DisplayName go into saved filter files as property names; changing them changes
        /// which SCCM property the filters test.
        /// </summary>
        public const string Name = "Name";
        public const string DisplayName = "DisplayName";
    }
}
