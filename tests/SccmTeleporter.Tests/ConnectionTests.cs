/*
 * Tests the stored list of remembered connections and connecting to a site whose users need a
 * password. The first test writes to the real per-user file, so it saves that file's bytes first
 * and, in finally, puts them back or deletes the file. The second test edits a sample site file to
 * add a user. It then checks that the credentials land on the side that matches the pane's mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter;
using weldeDor.sccmTeleporter.Common;
using weldeDor.sccmTeleporter.Model;
using weldeDor.sccmTeleporter.View.Controls;
using Xunit;

namespace SccmTeleporter.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void RememberedConnectionsKeepThePasswordEncryptedAndCanBeRemoved()
        {
            string file = new AppDataFile("SccmConnections.xml").FilePath;
            byte[] userFile = File.Exists(file) ? File.ReadAllBytes(file) : null;
            try
            {
                var connections = new List<SccmConnectionData>
                {
                    new SccmConnectionData { SccmServer = "CM01", SiteCode = "P01", SccmUser = @"CONTOSO\exporter", SccmPassword = "s3cr3t!", SelectedContextType = CredentialType.CredCustom, AppFolderFilter = "Tools" },
                    new SccmConnectionData { SccmServer = "CM02", SiteCode = "P02" }
                };
                // ShowEncryptedPasswords is static and shared across tests, so it is set before
                // writing.
                SccmConnection.ShowEncryptedPasswords = false;
                SccmConnection.Write(connections);

                // The password must not reach the file in plain text, and writing must leave the
                // object in memory unchanged.
                Assert.DoesNotContain("s3cr3t!", File.ReadAllText(file));
                Assert.Equal("s3cr3t!", connections[0].SccmPassword);
                var read = SccmConnection.ReadSccmConnectionList();
                // The second connection comes back with CredCurrentUser as its credential type
                // although none was set.
                Assert.Equal(new[] { "CM01|P01|CONTOSO\\exporter|s3cr3t!|CredCustom|Tools", "CM02|P02|||CredCurrentUser|" },
                    read.Select(c => string.Join("|", c.SccmServer, c.SiteCode, c.SccmUser, c.SccmPassword, c.SelectedContextType, c.AppFolderFilter)));

                // the dialog removes the selected connection from its list and writes the list
                read.Remove(new SccmConnectionData { SccmServer = "CM01", SccmUser = @"CONTOSO\exporter" });
                // CM01 is gone after this write, so Remove matched the stored entry by server and
                // user rather than by reference.
                SccmConnection.Write(read);
                Assert.Equal(new[] { "CM02" }, SccmConnection.ReadSccmConnectionList().Select(c => c.SccmServer));
            }
            finally
            {
                if (userFile == null)
                    File.Delete(file);
                else
                    File.WriteAllBytes(file, userFile);
            }
        }

        [Fact]
        public void ASiteWithUsersChecksThePasswordAndKeepsTheCredentialsOfThePanesMode()
        {
            using (var sites = new SampleSites())
            {
                string siteFile = Path.Combine(sites.Folder, "CM02.xml");
                // Adds a user with a password and Read rights to the CM02 site file before the
                // model reads it.
                File.WriteAllText(siteFile, File.ReadAllText(siteFile).Replace("<Users />", "<Users><User Name=\"CONTOSO\\importer\" Password=\"secret\" Rights=\"Read\" /></Users>"));
                var model = new SccmModel(Helper.FLibProvider, License.Instance);

                // A wrong password throws UnauthorizedAccessException and leaves the model
                // unconnected.
                Assert.Throws<UnauthorizedAccessException>(() => model.ConnectToSite("CM02", @"CONTOSO\importer", "wrong", ContentControlMode.Import));
                Assert.False(model.IsConnected);

                model.ConnectToSite("CM02", @"CONTOSO\importer", "secret", ContentControlMode.Import);
                Assert.Equal(@"CONTOSO\importer", model.SccmManager.ConnectedUser);
                Assert.Equal("P02", model.SccmSiteCode);
                // In Import mode the credentials go to the target side, and the source credential
                // stays null.
                Assert.Equal(CredentialType.CredCustom, model.CredentialType);
                Assert.Equal(@"CONTOSO\importer", model.TargetNetworkCredential.UserName);
                Assert.Null(model.SourceNetworkCredential);
                // Read rights allow export but not import.
                Assert.True(model.HasExportPermissions);
                Assert.False(model.HasImportPermissions);

                // the pane cleans up after a connect: the site's folders and DP groups stay
                model.SccmManager.CleanUpCheckArea();
                // CleanUpCheckArea must not clear what the connect loaded.
                Assert.NotNull(model.SccmFolderDictionary);
                Assert.NotNull(model.SccmDistributionPointGroupList);
            }
        }
    }
}
