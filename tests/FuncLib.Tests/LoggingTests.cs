using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace FuncLib.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void ProviderRefusesAWrongHash()
        {
            Assert.Throws<DllNotFoundException>(() => new FLibProvider("0000"));
        }

        [Fact]
        public void LogEventWritesToTheLogFileAndRaisesLogged()
        {
            var provider = TestProvider.Create(out string logFile);
            var logged = new List<string>();
            provider.Logging.Logged += (message, stacktrace, level) => logged.Add(level + ":" + message);

            provider.Logging.LogEvent("Test", "disk almost full", "at Main()", FLibErrorLevels.Warning);

            Assert.Contains("Warning:Test disk almost full", logged);
            string[] lines = File.ReadAllLines(logFile);
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("Warning: User '", lines[0]);
            Assert.Contains("wrote: Test disk almost full at ", lines[0]);
            Assert.EndsWith("(1)", lines[1]);
            File.Delete(logFile);
        }
    }
}
