/*
 * Holds one shared ThemeManager, created on first access, with three fixed themes. Applying a
 * theme builds a resource dictionary that overrides the system window, control and menu-bar
 * brushes and swaps it into the application's merged dictionaries, replacing the one added before.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using weldeDor.sccmTeleporter.Model;

namespace weldeDor.sccmTeleporter
{
    public class ThemeManager
    {
        private static ThemeManager m_instance;
        private Theme selectedTheme;
        private readonly ObservableCollection<Theme> themesList;
        private ResourceDictionary m_themeResources;

        public Theme SelectedTheme
        {
            get { return this.selectedTheme; }

            set { this.SetTheme(value); }
        }

        public ObservableCollection<Theme> ThemesList
        {
            get { return this.themesList; }
        }

        public static ThemeManager Instance
        {
            // The instance is created on the first read of this property.
            get { return m_instance ?? (m_instance = new ThemeManager()); }
        }

        private ThemeManager()
        {
            this.themesList = new ObservableCollection<Theme>
            {
                new Theme("Light", "#FFFFFFFF", "#FFF0F0F0"),
                new Theme("Blue", "#FFE8F0FA", "#FFD5E3F3"),
                new Theme("Green", "#FFEFF7EE", "#FFDCEBDA")
            };
            // The first theme is only marked as selected here; nothing is applied until SetTheme
            // is called.
            this.selectedTheme = this.themesList[0];
        }

        /// <summary>
        /// Applies the theme to the program: its brushes replace the system background colours the controls draw with
        /// (texts keep the system's colour).
        /// </summary>
        public void SetTheme(Theme theme)
        {
            // A null theme, or no running WPF application, leaves the resources and SelectedTheme
            // unchanged.
            if (theme == null || Application.Current == null)
                return;

            ResourceDictionary resources = new ResourceDictionary
            {
                [SystemColors.WindowBrushKey] = Brush(theme.WindowColor),
                [SystemColors.ControlBrushKey] = Brush(theme.ControlColor),
                [SystemColors.MenuBarBrushKey] = Brush(theme.ControlColor)
            };

            // Only the dictionary this manager added last is removed, so at most one theme
            // dictionary is merged at a time.
            if (this.m_themeResources != null)
                Application.Current.Resources.MergedDictionaries.Remove(this.m_themeResources);
            Application.Current.Resources.MergedDictionaries.Add(this.m_themeResources = resources);
            this.selectedTheme = theme;
        }

        private static SolidColorBrush Brush(string color)
        {
            // The colours are "#AARRGGBB" strings; text the converter cannot parse throws.
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
        }
    }
}
