using System.Configuration;
using weldeDor.sccmTeleporerr.DataContainer;

namespace SCCMTeleporter.Properties
{
    /// <summary>
    /// User settings of the program: the tabs of both panes, the window's layout and the options, kept between runs.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one instance so that the settings can be read and written from
        /// several threads; every caller goes through Default.
        /// </summary>
        private static readonly Settings m_default = (Settings)Synchronized(new Settings());

        public static Settings Default => m_default;

        /// <summary>
        /// Tabs of the source (export) pane.
        /// </summary>
        [UserScopedSetting]
        public ViewData ExportViewData
        {
            // The settings key is the property's name, so renaming a property loses the value
            // saved under the old name.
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

        /// <summary>
        /// Whether the tabs of both panes are saved when the program closes (chosen in the options).
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool SaveTabs
        {
            // With no saved value this is true, so tabs are saved unless the user turned it off in
            // the options.
            get { return (bool)this[nameof(SaveTabs)]; }
            set { this[nameof(SaveTabs)] = value; }
        }

        /// <summary>
        /// Names of the theme and of the culture of the language the user picked.
        /// </summary>
        [UserScopedSetting]
        public string ThemeName
        {
            get { return (string)this[nameof(ThemeName)]; }
            set { this[nameof(ThemeName)] = value; }
        }

        /// <summary>
        /// The culture name of the language picked; its summary is shared with ThemeName above.
        /// </summary>
        [UserScopedSetting]
        public string LanguageName
        {
            get { return (string)this[nameof(LanguageName)]; }
            set { this[nameof(LanguageName)] = value; }
        }
    }
}
