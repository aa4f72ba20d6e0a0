using System.Windows;
using weldeDor.sccmTeleporter.Core;
using weldeDor.sccmTeleporter.View.Main;

namespace weldeDor.sccmTeleporter
{
    /// <summary>
    /// The program: opens the main window over the main view model.
    /// </summary>
    public partial class App : Application
    {
        private static ViewModel m_mainWindowViewModel;
        private static readonly Serializer m_serializer = new Serializer();

        /// <summary>
        /// Gets the view model of the main window.
        /// </summary>
        public static ViewModel MainWindowViewModel => m_mainWindowViewModel;

        /// <summary>
        /// Gets the serializer of content and filter files.
        /// </summary>
        public static Serializer Serializer => m_serializer;

        /// <summary>
        /// The view model is created only here, so MainWindowViewModel is null until startup has
        /// run.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            m_mainWindowViewModel = new ViewModel();
            // DataContext is set before Show so the window's bindings resolve against the view
            // model from the start.
            MainWindow = new MainWindow { DataContext = m_mainWindowViewModel };
            MainWindow.Show();
        }
    }
}
