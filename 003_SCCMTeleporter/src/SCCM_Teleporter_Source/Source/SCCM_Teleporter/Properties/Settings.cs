using System.Configuration;
using weldeDor.sccmTeleporerr.DataContainer;

namespace SCCMTeleporter.Properties
{
    /// <summary>
    /// User settings of the program: the tabs of both panes and the window's layout, kept between runs.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings m_default = (Settings)Synchronized(new Settings());

        public static Settings Default => m_default;

        /// <summary>
        /// Tabs of the source (export) pane.
        /// </summary>
        [UserScopedSetting]
        public ViewData ExportViewData
        {
            get { return (ViewData)this[nameof(ExportViewData)]; }
            set { this[nameof(ExportViewData)] = value; }
        }

        /// <summary>
        /// Tabs of the target (import) pane.
        /// </summary>
        [UserScopedSetting]
        public ViewData ImportViewData
        {
            get { return (ViewData)this[nameof(ImportViewData)]; }
            set { this[nameof(ImportViewData)] = value; }
        }

        /// <summary>
        /// Position, size and state of the main window.
        /// </summary>
        [UserScopedSetting]
        public LayoutData LayoutData
        {
            get { return (LayoutData)this[nameof(LayoutData)]; }
            set { this[nameof(LayoutData)] = value; }
        }
    }
}
