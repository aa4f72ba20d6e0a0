using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace weldeDor.sccmTeleporter.WindowManager
{
    /// <summary>
    /// The windows the program has open, in the order they were opened (the main window first).
    /// </summary>
    public class WindowManager
    {
        private static readonly WindowManager m_current = new WindowManager();

        /// <summary>
        /// Gets the window manager of the running program (null when no application runs).
        /// </summary>
        public static WindowManager Current
        {
            // The single instance is handed out only while an Application exists.
            get { return Application.Current != null ? m_current : null; }
        }

        /// <summary>
        /// Gets the open windows.
        /// </summary>
        public List<Window> Windows
        {
            // A copy, so windows opened or closed later don't change it. Throws
            // NullReferenceException when no Application runs, as MainWindow does.
            get { return Application.Current.Windows.Cast<Window>().ToList(); }
        }

        /// <summary>
        /// Gets the main window of the program.
        /// </summary>
        public Window MainWindow
        {
            get { return Application.Current.MainWindow; }
        }
    }

    /// <summary>
    /// A dialog window that shows content (export, import); the pickers it opens are owned by it.
    /// </summary>
    public interface IContentDialog
    {
    }
}
