using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using FuncLib;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter;
using weldeDor.sccmTeleporter.Log;
using Xunit;

namespace SccmTeleporter.Tests
{
    /// <summary>
    /// The main window's jobs that need no WPF type: what the log list receives, what the settings keep of the panes.
    /// </summary>
    public class MainWindowTests
    {
        [Fact]
        public void TheProgramsLoggerReachesTheLogListWithItsLevel()
        {
            var logged = new List<Tuple<string, FLibErrorLevels>>();
            LoggedEventHandler handler = (message, stacktrace, level) => logged.Add(Tuple.Create(message, level));
            Helper.FLibProvider.Logging.Logged += handler;
            try
            {
                FileLogger.Instance.WriteException("copy failed", 2);
                FileLogger.Instance.WriteException("folder missing", 1);
            }
            finally
            {
                Helper.FLibProvider.Logging.Logged -= handler;
            }

            Assert.Equal(2, logged.Count);
            Assert.Contains("copy failed", logged[0].Item1);
            Assert.Equal(FLibErrorLevels.Error, logged[0].Item2);
            Assert.Equal(FLibErrorLevels.Warning, logged[1].Item2);
        }

        [Fact]
        public void ThePanesTabsAndConnectionSurviveTheSettingsXml()
        {
            var viewData = new ViewData
            {
                TabDataList = { new ViewTabData { TabName = "Apps" }, new ViewTabData { TabName = "Drivers" } },
                SelectedTabIndex = 1,
                AutoLoadContent = true,
                SccmConnectionData = new SccmConnectionData { SccmServer = "CM01", SccmUser = @"CONTOSO\admin", SccmPassword = Helper.EncryptString(Helper.ToSecureString("secret")), SelectedContextType = CredentialType.CredCustom }
            };

            var serializer = new XmlSerializer(typeof(ViewData));
            var xml = new StringWriter();
            serializer.Serialize(xml, viewData);
            var restored = (ViewData)serializer.Deserialize(new StringReader(xml.ToString()));

            Assert.Equal(new[] { "Apps", "Drivers" }, restored.TabDataList.Select(t => t.TabName));
            Assert.Equal(1, restored.SelectedTabIndex);
            Assert.True(restored.AutoLoadContent);
            Assert.Equal("CM01", restored.SccmConnectionData.SccmServer);
            Assert.DoesNotContain("secret", xml.ToString());
            Assert.Equal("secret", Helper.ToInsecureString(Helper.DecryptString(restored.SccmConnectionData.SccmPassword)));
        }
    }
}
