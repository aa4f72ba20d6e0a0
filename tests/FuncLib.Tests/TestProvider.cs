using System.IO;
using System.Runtime.Serialization;
using FuncLib;

namespace FuncLib.Tests
{
    /// <summary>
    /// Creates the FLibProvider every test uses, with the hash of the FuncLib.dll that is loaded, and a log file of the test's own.
    /// </summary>
    internal static class TestProvider
    {
        /// <summary>
        /// The constructor needs the hash, so an instance is made without running it just to call
        /// GetHash.
        /// </summary>
        internal static string Hash => ((FLibProvider)FormatterServices.GetUninitializedObject(typeof(FLibProvider))).GetHash();

        internal static FLibProvider Create(out string logFile)
        {
            var provider = new FLibProvider(Hash);
            // A random name gives each test its own log, so parallel tests never share one.
            logFile = Path.Combine(Path.GetTempPath(), "FuncLibTests_" + Path.GetRandomFileName() + ".log");
            provider.Logging.Logfile = logFile;
            // This keeps tests out of the event log. ErrorsGoToTheEventLog builds its own provider
            // for that.
            provider.Logging.EventLoggingLevel = FLibLoggingLevels.None;
            return provider;
        }
    }
}
