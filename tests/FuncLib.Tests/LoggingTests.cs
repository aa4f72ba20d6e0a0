/*
 * Checks FLibProvider logging end to end: entries in the log file, the Logged event, the level
 * filter, renaming of a full log file, error entries in the event log, and error mails sent to a
 * local SMTP server. Each test gets a provider and a log file from TestProvider.Create in the
 * constructor. Dispose deletes that file and its .log1 copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace FuncLib.Tests
{
    /// <summary>
    /// Tests in one xUnit collection don't run in parallel, so this class and NetworkTests never
    /// start SMTP servers on port 25 at the same time.
    /// </summary>
    [Collection("SMTP port 25")]
    public class LoggingTests : IDisposable
    {
        private readonly FLibProvider m_provider;
        private readonly string m_logFile;

        public LoggingTests()
        {
            m_provider = TestProvider.Create(out m_logFile);
        }

        public void Dispose()
        {
            File.Delete(m_logFile);
            File.Delete(Path.ChangeExtension(m_logFile, "log1"));
        }

        [Fact]
        public void ProviderRefusesAWrongHash()
        {
            // A hash that doesn't match makes the constructor throw DllNotFoundException.
            Assert.Throws<DllNotFoundException>(() => new FLibProvider("0000"));
        }

        [Fact]
        public void LogEventWritesToTheLogFileAndRaisesLogged()
        {
            var logged = new List<string>();
            m_provider.Logging.Logged += (message, stacktrace, level) => logged.Add(level + ":" + message);

            m_provider.Logging.LogEvent("Test", "disk almost full", "at Main()", FLibErrorLevels.Warning);

            // The event gets the source and message joined by a space, plus the level.
            Assert.Contains("Warning:Test disk almost full", logged);
            string[] lines = File.ReadAllLines(m_logFile);
            // Each entry takes two lines: a text line that starts with the level and the user, and
            // a second line that ends in (1).
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("Warning: User '", lines[0]);
            Assert.Contains("wrote: Test disk almost full at ", lines[0]);
            Assert.EndsWith("(1)", lines[1]);
        }

        [Fact]
        public void LoggingLevelErrorsWritesOnlyErrorsWithTheirStackTrace()
        {
            // With the level set to Errors, only the Error entry is written, two lines in all, and
            // its text adds the stack trace after "The stacktrace was:".
            m_provider.Logging.LoggingLevel = FLibLoggingLevels.Errors;

            m_provider.Logging.LogEvent("Import", "started", FLibErrorLevels.Information);
            m_provider.Logging.LogEvent("Import", "slow", FLibErrorLevels.Warning);
            m_provider.Logging.LogEvent("Import", "failed", "at Import()", FLibErrorLevels.Error);

            string[] lines = File.ReadAllLines(m_logFile);
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("Error: User '", lines[0]);
            Assert.Contains("wrote: Import failed. The stacktrace was: at Import() at ", lines[0]);
        }

        [Fact]
        public void AFullLogFileIsRenamedToLog1()
        {
            // The file already holds exactly MaxLogFileSize bytes, so the next entry renames it,
            // unchanged, to .log1 and writes itself into a new log file.
            File.WriteAllText(m_logFile, new string('x', 102400));
            m_provider.Logging.MaxLogFileSize = 102400;

            m_provider.Logging.LogEvent("Test", "next entry", FLibErrorLevels.Information);

            Assert.Equal(102400, new FileInfo(Path.ChangeExtension(m_logFile, "log1")).Length);
            Assert.Contains("wrote: Test next entry at ", File.ReadAllText(m_logFile));
        }

        [Fact]
        public void ErrorsGoToTheEventLog()
        {
            string store = Path.Combine(Path.GetTempPath(), "FuncLibTests_" + Path.GetRandomFileName());
            // Mono reads MONO_EVENTLOG_TYPE to keep its event log in a local folder, so the
            // provider is built after this is set; the finally block clears the variable and
            // deletes the folder.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + store);
            try
            {
                // The nested initializer sets Logfile on the provider's existing Logging object.
                var provider = new FLibProvider(TestProvider.Hash, "FuncLibTests") { Logging = { Logfile = m_logFile } };

                provider.Logging.LogEvent("Import", "slow", FLibErrorLevels.Warning);
                provider.Logging.LogEvent("Import", "failed", "at Import()", FLibErrorLevels.Error);

                // Single() shows that only the Error entry reached the event log, not the Warning;
                // it sits under source FuncLib in the log named by the provider's second argument,
                // while the file got both entries, four lines.
                EventLogEntry entry = new EventLog("FuncLibTests").Entries.Cast<EventLogEntry>().Single();
                Assert.Equal(EventLogEntryType.Error, entry.EntryType);
                Assert.Equal("Import failed", entry.Message);
                Assert.Equal("FuncLib", entry.Source);
                Assert.Equal(4, File.ReadAllLines(m_logFile).Length);
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
                Directory.Delete(store, true);
            }
        }

        [Fact]
        public void AnErrorIsMailedToTheRecipients()
        {
            // Only a mail host is configured, so the server listens on the standard SMTP port 25.
            using (var server = new LocalServer("aiosmtpd -n -l 127.0.0.1:{0}", 25))
            {
                var logging = m_provider.Logging;
                logging.SendMailOnError = true;
                logging.MailServer = "127.0.0.1";
                logging.MailSender = "funclib@example.com";
                // Recipients are separated by semicolons here; the To header shows them joined by
                // commas.
                logging.MailRecipients = "ops@example.com; dev@example.com";
                // %1 becomes the application info, %2 the source and message, and %3 the stack
                // trace, as the asserts below check.
                logging.MailSubject = "%1 reports an error";
                logging.MailBody = "%2 | %3";

                logging.LogEvent("Import", "failed", "at Import()", FLibErrorLevels.Error);

                string mail = server.WaitForMail();
                Assert.Contains("To: ops@example.com, dev@example.com", mail);
                Assert.Contains("Subject: " + FLibHelper.GetApplicationInfo() + " reports an error", mail);
                Assert.Contains("Import failed | at Import()", mail);
            }
        }
    }
}
