using weldeDor.sccmTeleporter.Model;

namespace weldeDor.sccmTeleporter.View.UserInterfaceItems
{
    /// <summary>
    /// The tab a <see cref="ContentItem"/> is shown in; its selected content control is the one for the item's kind of content.
    /// </summary>
    public class ContentTab
    {
        /// <summary>
        /// Each get of SelectedContentControl builds a new view from the item's type at that time.
        /// </summary>
        private readonly ContentItem m_contentItem;

        public ContentTab(ContentItem contentItem)
        {
            m_contentItem = contentItem;
        }

        /// <summary>
        /// Gets the content control the tab shows.
        /// </summary>
        public ContentControlView SelectedContentControl => new ContentControlView(m_contentItem.Type);
    }

    /// <summary>
    /// Which content control (grid of one kind of content) is visible.
    /// </summary>
    public class ContentControlView
    {
        private readonly ContentItemType m_type;

        public ContentControlView(ContentItemType type)
        {
            m_type = type;
        }

        /// <summary>
        /// For a listed type exactly one flag is true. For any other type, such as Unknown, none
        /// is, and no control shows.
        /// </summary>
        public bool IsApplicationVisible => m_type == ContentItemType.Application;
        public bool IsDeploymentVisible => m_type == ContentItemType.Deployment;
        /// <summary>
        /// Packages, driver packages and OS images share one control.
        /// </summary>
        public bool IsPackageVisible => m_type == ContentItemType.Package || m_type == ContentItemType.DriverPackage || m_type == ContentItemType.OSImage;
        public bool IsDisplayGroupVisible => m_type == ContentItemType.DisplayGroup;
        public bool IsEnvironmentVisible => m_type == ContentItemType.Environment;
        public bool IsPrinterVisible => m_type == ContentItemType.Printer;
        public bool IsSecurityVisible => m_type == ContentItemType.Security;
        public bool IsCollectionVisible => m_type == ContentItemType.Collection;
        public bool IsTaskSequenceVisible => m_type == ContentItemType.TaskSequence;
    }
}
