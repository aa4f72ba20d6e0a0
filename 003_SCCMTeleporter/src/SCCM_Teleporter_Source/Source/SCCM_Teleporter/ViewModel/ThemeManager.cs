using System.Collections.ObjectModel;
using System.Windows;
using weldeDor.sccmTeleporter.Model;

namespace weldeDor.sccmTeleporter
{
    public class ThemeManager
    {
        private static ThemeManager m_instance;
        private Theme selectedTheme;
        private readonly ObservableCollection<Theme> themesList;

        public Theme SelectedTheme
        {
            get { return this.selectedTheme; }

            set { }
        }

        public ObservableCollection<Theme> ThemesList
        {
            get { return this.themesList; }
        }

        public static ThemeManager Instance
        {
            get { return m_instance ?? (m_instance = new ThemeManager()); }
        }

        private ThemeManager()
        {
        }

        public void SetTheme(Theme theme)
        {
        }
    }
}
