using FuncLib;

namespace weldeDor.sccmTeleporter.Log
{
    /// <summary>
    /// Writes the program's messages to its log file (through FuncLib's logging; the log list shows them too).
    /// </summary>
    public sealed class FileLogger
    {
        /// <summary>
        /// Created once when the class is first used, so every caller shares one instance.
        /// </summary>
        private static readonly FileLogger m_instance = new FileLogger();

        public static FileLogger Instance => m_instance;

        private FileLogger()
        {
        }

        /// <summary>
        /// Writes an error text with the given level (0 Information, 1 Warning, 2 Error).
        /// </summary>
        public void WriteException(string message, int level)
        {
            // The int is cast unchecked: a level outside the enum's names is passed on as a bare
            // number.
            Helper.FLibProvider.Logging.LogEvent(Helper.ApplicationInfo.ProductName, message, (FLibErrorLevels)level);
        }
    }
}
