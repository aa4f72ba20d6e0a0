/*
 * Tests for importing objects from site CM01 into site CM02. Objects are read from a model
 * connected to CM01, with their extended data loaded, and handed to ImportSccmContentToSccm on a
 * model connected to CM02 in Import mode. The results are then checked on the wrappers'
 * ImportState, on the target model, and on a fresh connection that rereads the saved target site.
 * Each test runs inside its own SampleSites, which copies the site files to a temporary folder and
 * deletes them afterwards. The tests cover renaming, folder placement, content copying,
 * distribution, dependency and driver package mapping, duplicate drivers, rollback, continue and
 * stop on error, and the settings file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SCCM.Automation;
using SCCM.Automation.ConfigurationManagerConnector;
using SCCM.Automation.Enum;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter.Model;
using weldeDor.sccmTeleporter.View.Controls;
using Xunit;
using AppRevision = SCCM.Automation.ApplicationContainers.SccmApplication;

namespace SccmTeleporter.Tests
{
    /// <summary>
    /// Imports from the source site CM01 into the target site CM02 through two connected models.
    /// </summary>
    public class ImportTests
    {
        /// <summary>the lines of the source objects of these names, their export data loaded</summary>
        private static List<SccmDataWrapper> Content(SccmModel source, params string[] names)
        {
            // Builds one Name filter per given name, with no object type, so a single call can
            // return objects of different kinds. The tests expect one wrapper per name, in the
            // order given; for example, the error helper reads three states in name order.
            var content = source.GetSccmContent(names.Select(n => new SCCM.Automation.Filter.Filter { PropertyName = "Name", TestValue = n }).ToList());
            // Loads the extended data into each wrapper in place. The returned list holds these
            // same wrappers, so any ImportState the import sets on them is visible to the caller
            // through this list.
            content.ForEach(w => source.GetExtendenObjectData(w));
            return content;
        }

        /// <summary>the target site as saved (a new connection reads the site file)</summary>
        private static SccmSiteData SavedTarget()
        {
            // A new provider rereads the site file, so the assertions see what the import saved
            // rather than the model's in-memory state. This only works while a SampleSites
            // instance has SCCM_SITES set, which is why every call sits inside a using block.
            var provider = new SCCMProvider();
            provider.Connect("CM02");
            return provider.Site;
        }

        /// <summary>
        /// The regex turns a name ending in " Plus" into its prefix followed by " Pro". The
        /// expected folder path is the chosen "Imported" folder followed by "Tools\Editors". The
        /// content folder, the icon and the setup file all land under ApplicationTarget, the owner
        /// is replaced because IsClearOwner is false, and the application is added to the
        /// distribution point group.
        /// </summary>
        [Fact]
        public void AnImportRenamesByRegexPlacesInThePatternFolderCopiesContentAndDistributes()
        {
            using (var sites = new SampleSites())
            {
                var target = sites.Connect("CM02", ContentControlMode.Import);
                var contentTarget = Path.Combine(sites.Folder, "Target");
                var settings = new ImportContentData
                {
                    IsNamingExtendedMode = true, IsSearchNameRegex = true, ApplicationNameSearch = "^(.*) Plus$", ApplicationNameReplace = "$1 Pro",
                    ApplicationSccmFolder = target.SccmFolderDictionary[SCCMObjectContainerTypes.Application].Single(f => f.Name == "Imported"),
                    IsApplicationCopyContent = true, IsApplicationCopyOnlyContentDir = false, ApplicationTarget = contentTarget,
                    DistributionPointGroup = target.SccmDistributionPointGroupList.Last(), IsClearOwner = false, NewOwner = @"CONTOSO\importer"
                };
                var content = Content(sites.Connect("CM01"), "Notepad Plus");

                target.ImportSccmContentToSccm(content, settings);

                Assert.Null(target.LastError);
                Assert.Equal(ImportState.Imported, content[0].ImportState);
                // Single also checks that the target holds no application other than the imported
                // one.
                var app = (AppRevision)target.GetSccmContent(SCCMObjectContainerTypes.Application).Single().SCCMObject;
                Assert.Equal("Notepad Pro", app.Name);
                Assert.Equal(@"Imported\Tools\Editors", app.Path);
                Assert.Equal(@"CONTOSO\importer", app.Owner);
                Assert.Equal(Path.Combine(contentTarget, "NotepadPlus"), app.DeploymentTypes[0].ContentLocation);
                Assert.Equal(Path.Combine(contentTarget, "NotepadPlus", "icon.txt"), app.IconSourcePath);
                Assert.True(File.Exists(Path.Combine(contentTarget, "NotepadPlus", "setup.txt")));
                // Reading the saved site shows that the distribution was written to the group's
                // ContentIds, not only kept in memory.
                Assert.Contains(app.Id, SavedTarget().DistributionPointGroups.Single().ContentIds);
            }
        }

        /// <summary>
        /// The simple replacement changes "Pilot Workstations" into "Pilot Clients", but the folder
        /// path stays "Workstations", so the rename is applied to the name and not to the path. The
        /// limiting collection must be the settings' SMS00001. With include rules turned off, only
        /// the single Direct rule remains.
        /// </summary>
        [Fact]
        public void SimpleNamingRenamesAndACollectionWithoutItsLimitingCollectionGetsTheSettingsOne()
        {
            using (var sites = new SampleSites())
            {
                var target = sites.Connect("CM02", ContentControlMode.Import);
                var settings = new ImportContentData { NameSimpleSearch = "Workstations", NameSimpleReplace = "Clients", DeviceCollectionLimitToCollectionId = "SMS00001", IsImportDeviceCollectionIncludeRules = false };

                target.ImportSccmContentToSccm(Content(sites.Connect("CM01"), "Pilot Workstations"), settings);

                var collection = (SCCM.Automation.SccmCollection)target.GetSccmContent(SCCMObjectContainerTypes.DeviceCollection).Single(w => w.Name == "Pilot Clients").SCCMObject;
                Assert.Equal("SMS00001", collection.LimitToCollectionID);
                Assert.Equal(CollectionRuleType.Direct, collection.Rules.Single().RuleType);
                Assert.Equal("Workstations", collection.Path);
            }
        }

        /// <summary>
        /// The deployment comes from a type-filtered query and is imported together with its
        /// collection and its application. On the target, its TargetId and CollectionID must equal
        /// the ids those two objects received there. With the pattern Deployments\{Source}, the
        /// collection is expected in Deployments\Workstations.
        /// </summary>
        [Fact]
        public void ADeploymentLoadedByItsTypeComesWithItsApplicationAndItsCollectionByTheApplicationRules()
        {
            using (var sites = new SampleSites())
            {
                var target = sites.Connect("CM02", ContentControlMode.Import);
                var settings = new ImportContentData { IsImportApplicationDeployments = true, ApplicationDeviceCollectionSccmFolderPattern = @"Deployments\{Source}" };
                var source = sites.Connect("CM01");
                // as the load dialog asks for the type Deployment
                var deployments = source.GetSccmContent(new List<SCCM.Automation.Filter.Filter> { new SCCM.Automation.Filter.Filter { SccmType = new SCCM.Automation.Filter.SccmObjectType(SCCMObjectContainerTypes.Deployment), PropertyName = "Name", TestValue = "7-Zip to All Workstations" } });

                target.ImportSccmContentToSccm(deployments.Concat(Content(source, "All Workstations", "7-Zip")).ToList(), settings);

                var site = SavedTarget();
                var collection = site.Collections.Single(c => c.Name == "All Workstations");
                var deployment = site.Deployments.Single();
                Assert.Equal(site.Applications.Single(a => a.Name == "7-Zip").Id, deployment.TargetId);
                Assert.Equal(collection.Id, deployment.CollectionID);
                Assert.Equal(@"Deployments\Workstations", target.GetSccmContent(SCCMObjectContainerTypes.DeviceCollection).Single(w => w.Id == collection.Id).Path);
                Assert.Empty(collection.Rules); // query rules of deployment collections are not imported by default
            }
        }

        /// <summary>
        /// The three applications are passed in the order first, second, third. The first depends
        /// on the second and the second on the third, so each dependency is listed after the
        /// application that needs it. The saved Dependencies must hold the target ids of those
        /// applications.
        /// </summary>
        [Fact]
        public void AnApplicationPointsAtTheImportedApplicationsItDependsOnAlsoThoseListedAfterIt()
        {
            using (var sites = new SampleSites())
            {
                var target = sites.Connect("CM02", ContentControlMode.Import);

                target.ImportSccmContentToSccm(Content(sites.Connect("CM01"), "Notepad Plus", "Office Viewer", "7-Zip"), new ImportContentData());

                var applications = SavedTarget().Applications.ToDictionary(a => a.Name);
                Assert.Equal(new[] { applications["Office Viewer"].Id }, applications["Notepad Plus"].Dependencies);
                Assert.Equal(new[] { applications["7-Zip"].Id }, applications["Office Viewer"].Dependencies);
            }
        }

        /// <summary>
        /// The first call imports the driver. The line is then reset to Import, and the second call
        /// with default settings must fail and leave a single driver. The third call runs while the
        /// line is still Failed and allows duplicates, and the test expects a second driver.
        /// </summary>
        [Fact]
        public void ADuplicateDriverIsRefusedUnlessAllowed()
        {
            using (var sites = new SampleSites())
            {
                var target = sites.Connect("CM02", ContentControlMode.Import);
                var content = Content(sites.Connect("CM01"), "Intel Ethernet Connection");
                target.ImportSccmContentToSccm(content, new ImportContentData());

                content[0].ImportState = ImportState.Import;
                target.ImportSccmContentToSccm(content, new ImportContentData());
                Assert.Equal(ImportState.Failed, content[0].ImportState);
                Assert.Single(target.GetSccmContent(SCCMObjectContainerTypes.Driver));

                target.ImportSccmContentToSccm(content, new ImportContentData { IsDuplicateDriverAllowed = true });
                Assert.Equal(2, target.GetSccmContent(SCCMObjectContainerTypes.Driver).Count);
            }
        }

        /// <summary>
        /// The driver and the task sequence are imported together, and the driver must be linked to
        /// the target id of the driver package named in the assert.
        /// </summary>
        [Fact]
        public void ADriverGoesIntoTheDriverPackageItsTaskSequenceBrings()
        {
            using (var sites = new SampleSites())
            {
                var target = sites.Connect("CM02", ContentControlMode.Import);

                target.ImportSccmContentToSccm(Content(sites.Connect("CM01"), "Intel Ethernet Connection", "Deploy Windows 11"), new ImportContentData());

                var site = SavedTarget();
                Assert.Equal(new[] { site.Packages.Single(p => p.Name == "Dell Latitude Drivers").Id }, site.Drivers.Single().DriverPackages);
            }
        }

        /// <summary>imports an application (folders created, content copied), a collection the site refuses (its included collection is missing) and a user collection</summary>
        private static List<SccmDataWrapper> ImportWithAnError(SampleSites sites, ErrorBehavior onImportError, string contentTarget)
        {
            // Used by both the rollback test and the continue test. The second of the three lines
            // is the one the site refuses, and both callers check that line's state in second
            // position.
            var target = sites.Connect("CM02", ContentControlMode.Import);
            var content = Content(sites.Connect("CM01"), "Notepad Plus", "Pilot Workstations", "Finance Users");
            // Content copying is on so that the rollback test can check the copied folder under
            // contentTarget.
            target.ImportSccmContentToSccm(content, new ImportContentData { OnImportError = onImportError, IsApplicationCopyContent = true, ApplicationTarget = contentTarget });
            // The import sets LastError instead of throwing, and this assert makes sure the
            // failure really happened.
            Assert.NotNull(target.LastError);
            return content;
        }

        /// <summary>
        /// The before snapshot is taken before any model connects. After the rollback, the object
        /// ids and the folder ContainerNodeIDs must match the snapshot in the same order, and the
        /// copied content folder must be gone. Lines that had succeeded fall back to Import, while
        /// the refused line stays Failed.
        /// </summary>
        [Fact]
        public void AnErrorWithRollbackLeavesTheTargetSiteAndFoldersAsTheyWere()
        {
            using (var sites = new SampleSites())
            {
                var before = SavedTarget();
                var contentTarget = Path.Combine(sites.Folder, "Target");

                var content = ImportWithAnError(sites, ErrorBehavior.Rollback, contentTarget);

                var after = SavedTarget();
                Assert.Equal(before.AllObjects.Select(o => o.Id), after.AllObjects.Select(o => o.Id));
                Assert.Equal(before.Folders.Select(f => f.ContainerNodeID), after.Folders.Select(f => f.ContainerNodeID));
                Assert.False(Directory.Exists(contentTarget));
                Assert.Equal(new[] { ImportState.Import, ImportState.Failed, ImportState.Import }, content.Select(w => w.ImportState).ToArray());
            }
        }

        /// <summary>
        /// With Continue, the lines around the refused one still reach Imported and are present in
        /// the saved site.
        /// </summary>
        [Fact]
        public void AnErrorWithContinueImportsTheOtherObjects()
        {
            using (var sites = new SampleSites())
            {
                var content = ImportWithAnError(sites, ErrorBehavior.Continue, Path.Combine(sites.Folder, "Target"));

                var after = SavedTarget();
                Assert.Equal(new[] { ImportState.Imported, ImportState.Failed, ImportState.Imported }, content.Select(w => w.ImportState).ToArray());
                Assert.Contains(after.Applications, a => a.Name == "Notepad Plus");
                Assert.Contains(after.Collections, c => c.Name == "Finance Users");
            }
        }

        /// <summary>
        /// The Progress callback waits for a message that ends with the quoted name of the second
        /// line. At that point it records whether the first line is already Imported and then
        /// cancels, so the stop happens after one object has finished. Rollback must then reset the
        /// first line to Import, mark the second Failed, report an OperationCanceledException in
        /// LastError, and leave the objects and folders as they were.
        /// </summary>
        [Fact]
        public void AStopAfterTheFirstObjectWithRollbackLeavesTheTargetSiteAsItWas()
        {
            using (var sites = new SampleSites())
            {
                var before = SavedTarget();
                var target = sites.Connect("CM02", ContentControlMode.Import);
                var content = Content(sites.Connect("CM01"), "Notepad Plus", "Finance Users");
                var stop = new System.Threading.CancellationTokenSource();
                var imported = false;
                // StopToken and Progress must be set before the import starts, because the
                // callback is what triggers the cancel.
                target.StopToken = stop.Token;
                target.Progress = m => { if (m.EndsWith("'Finance Users'")) { imported = content[0].ImportState == ImportState.Imported; stop.Cancel(); } };

                target.ImportSccmContentToSccm(content, new ImportContentData { OnImportError = ErrorBehavior.Rollback });

                Assert.True(imported);
                Assert.IsType<System.OperationCanceledException>(target.LastError);
                Assert.Equal(new[] { ImportState.Import, ImportState.Failed }, content.Select(w => w.ImportState).ToArray());
                Assert.Equal(before.AllObjects.Select(o => o.Id), SavedTarget().AllObjects.Select(o => o.Id));
                Assert.Equal(before.Folders.Select(f => f.ContainerNodeID), SavedTarget().Folders.Select(f => f.ContainerNodeID));
            }
        }

        /// <summary>
        /// The settings are saved and then loaded into a fresh instance, whose
        /// LoadTeleporterSettings call returns the loaded settings. The distribution point group is
        /// a separate instance after loading and must still compare equal. The folder keeps its
        /// ContainerNodeID as an unsigned value and its Path.
        /// </summary>
        [Fact]
        public void ImportSettingsRoundTripThroughTheirXmlFile()
        {
            using (var sites = new SampleSites())
            {
                var file = Path.Combine(sites.Folder, "import.xml");
                var settings = new ImportContentData
                {
                    ApplicationSccmFolderPattern = @"Teleported\{Source}", IsSearchNameRegex = true, OnImportError = ErrorBehavior.Continue,
                    IsApplicationCopyContent = true, ApplicationTarget = @"\\cm02\source$\Apps", DistributionPointGroup = new SccmDistributionPointGroup(System.Guid.NewGuid(), "DPs", null),
                    ApplicationSccmFolder = new SCCM.Automation.Filter.SccmFolder { ContainerNodeID = 16777217, Name = "Imported", Path = "Imported", ObjectType = SCCMObjectContainerTypes.Application }
                };

                settings.SaveTeleporterSettings(file);
                var loaded = new ImportContentData().LoadTeleporterSettings(file);

                Assert.Equal(settings.ApplicationSccmFolderPattern, loaded.ApplicationSccmFolderPattern);
                Assert.True(loaded.IsSearchNameRegex && loaded.IsApplicationCopyContent);
                Assert.Equal(ErrorBehavior.Continue, loaded.OnImportError);
                Assert.Equal(settings.ApplicationTarget, loaded.ApplicationTarget);
                Assert.Equal(settings.DistributionPointGroup, loaded.DistributionPointGroup);
                Assert.Equal(16777217u, loaded.ApplicationSccmFolder.ContainerNodeID);
                Assert.Equal("Imported", loaded.ApplicationSccmFolder.Path); // the folder the import dialog shows
            }
        }
    }
}
