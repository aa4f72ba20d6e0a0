namespace weldeDor.sccmTeleporter.Model
{
    /// <summary>
    /// Kind of content a <see cref="ContentItem"/> holds.
    /// </summary>
    public enum ContentItemType
    {
        /// <summary>
        /// Unknown is first, so it is the default value of the enum. ContentItem.GetContentItemType
        /// returns it for empty or mixed content.
        /// </summary>
        Unknown,
        Application,
        Deployment,
        Package,
        Driver,
        DriverPackage,
        OSImage,
        TaskSequence,
        Collection,
        Query,
        Script,
        Security,
        DisplayGroup,
        Environment,
        Printer
    }

    /// <summary>
    /// Which settings a settings file is loaded into.
    /// </summary>
    public enum LoadSettingsMode
    {
        /// <summary>
        /// SccmModel.LoadSettings loads the export settings for every value other than
        /// LoadFromSccm.
        /// </summary>
        ExportContent,
        LoadFromSccm
    }

    /// <summary>
    /// Which settings are written to a settings file.
    /// </summary>
    public enum WriteSettingsMode
    {
        /// <summary>
        /// SccmModel.SaveSettings writes the export settings for every value other than Filter,
        /// Project included.
        /// </summary>
        Project,
        Filter
    }
}
