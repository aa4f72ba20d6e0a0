/*
 * Tests SccmModel.Connect on the sample sites. Without a licence the connect throws and leaves the
 * model empty. With one, the model reads the site's code, name, version, permissions, folders and
 * distribution point groups, and Disconnect clears them again.
 */
using System;
using SCCM.Automation;
using weldeDor.sccmTeleporter;
using weldeDor.sccmTeleporter.Model;
using weldeDor.sccmTeleporter.View.Controls;
using Xunit;

namespace SccmTeleporter.Tests
{
    public class ConnectTests
    {
        [Fact]
        public void ConnectIsRefusedWithoutALicence()
        {
            // SampleSites is disposed at the end, so whatever it sets up lasts only for this test.
            using (new SampleSites())
            {
                var model = new SccmModel();

                // A model from the parameterless constructor has no licence, so Connect throws
                // before any site data is set.
                var refusal = Assert.Throws<LicenseException>(() => model.Connect("CM01", ContentControlMode.Export));

                Assert.Contains("not licensed", refusal.Message);
                Assert.Null(model.SiteCode);
                Assert.False(model.IsConnected);
            }
        }

        [Fact]
        public void BehindTheLicenceCheckTheModelReadsTheSite()
        {
            using (var sites = new SampleSites())
            {
                // A fully qualified host name reaches the CM01 sample site.
                var model = sites.Connect("cm01.contoso.com");

                Assert.Equal("P01", model.SiteCode);
                Assert.Equal("Contoso Headquarters", model.SiteName);
                Assert.Equal("5.00.9106.1000", model.SiteVersion);
                Assert.True(model.HasExportPermissions);
                Assert.Contains(model.SccmFolderHierarchicDictionary[SCCMObjectContainerTypes.Application], f => f.Name == "Tools" && f.SubFolders[0].Name == "Editors");
                // Besides the real groups, the group list holds an entry with an empty Guid.
                Assert.Contains(model.SccmDistributionPointGroupList, g => g.GroupId == Guid.Empty);
                Assert.True(model.SccmDistributionPointGroupList.Count > 1);

                model.Disconnect();
                Assert.Null(model.SiteCode);
                Assert.Null(model.SccmFolderDictionary);
            }
        }
    }
}
