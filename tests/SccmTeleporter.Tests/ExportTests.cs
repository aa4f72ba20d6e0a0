/*
 * Tests export of marked site content to a content file with copies of its content folders,
 * loading such a file back and saving include-rule collections. It also covers export settings,
 * the grid list writers and two path helpers. Most tests connect to the CM01 sample site through
 * Prepare, which returns the model, the applications followed by the packages with all of them
 * marked, and the export data. That data has its sources in the sample folder and its targets in a
 * test export folder. The tests then change single flags, or the order or marks of that list.
 * Afterwards they check which folders and files exist, what the loaded file holds and what
 * model.LastError records.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SCCM.Automation;
using SCCM.Automation.DataContainer;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter;
using weldeDor.sccmTeleporter.Core;
using weldeDor.sccmTeleporter.Model;
using weldeDor.sccmTeleporter.View.Controls;
using Xunit;

namespace SccmTeleporter.Tests
{
    /// <summary>
    /// Export of content to a content file (.smc) with its content folders, loading the file back, export settings, grid list files.
    /// </summary>
    public class ExportTests
    {
        /// <summary>
        /// the site's applications and packages (in that order), marked for export; export settings writing below <paramref name="exportFolder"/>
        /// </summary>
        private static (SccmModel model, List<SccmDataWrapper> content, ExportContentData data) Prepare(SampleSites sites, string exportFolder)
        {
            var model = sites.Connect("CM01");
            // Applications come before packages; tests rely on this order when they pick
            // content[1] or loaded[2].
            var content = model.GetSccmContent(SCCMObjectContainerTypes.Application).Concat(model.GetSccmContent(SCCMObjectContainerTypes.Package)).ToList();
            content.ForEach(c => c.ExportState = ExportState.Marked);
            // Sources lie below the sample folder and targets below exportFolder, so each test can
            // look for copied folders by their relative path.
            var data = new ExportContentData
            {
                SccmModel = model,
                File = Path.Combine(exportFolder, "content.smc"),
                ApplicationSource = Path.Combine(sites.Folder, "Content"),
                ApplicationTarget = Path.Combine(exportFolder, "Apps"),
                PackageSource = Path.Combine(sites.Folder, "Content", "Packages"),
                PackageTarget = Path.Combine(exportFolder, "Packages")
            };
            return (model, content, data);
        }

        [Fact]
        public void ExportWritesTheMarkedContentAndCopiesItsContentFoldersBelowTheirSourcePath()
        {
            using (var sites = new SampleSites())
            {
                var export = Path.Combine(sites.Folder, "Export");
                var (model, content, data) = Prepare(sites, export);
                data.IsApplicationCopyContent = true;
                data.IsPackageCopyContent = true;
                // An unmarked object is left out of the file, and its content folder is not
                // copied.
                content.Single(c => c.Name == "7-Zip").ExportState = ExportState.NotMarked;
                var contentItem = new ContentItem("Export");
                // The content item carries the list into TeleporterModel.ExportContent.
                contentItem.ReplaceImportContent(content, null, ContentItemType.Unknown);

                new TeleporterModel { Content = contentItem }.ExportContent(data);

                Assert.Null(model.LastError);
                // A content folder keeps its path relative to the source root:
                // Content/Apps/NotepadPlus below the ApplicationSource Content lands at
                // Apps/NotepadPlus below the ApplicationTarget, hence Apps twice.
                Assert.Equal(File.ReadAllText(Path.Combine(sites.Folder, "Content", "Apps", "NotepadPlus", "icon.txt")), File.ReadAllText(Path.Combine(export, "Apps", "Apps", "NotepadPlus", "icon.txt")));
                Assert.True(File.Exists(Path.Combine(export, "Apps", "Apps", "OfficeViewer", "x64", "setup.txt")));
                Assert.True(File.Exists(Path.Combine(export, "Apps", "Apps", "OfficeViewer", "x86", "setup.txt")));
                Assert.False(Directory.Exists(Path.Combine(export, "Apps", "Apps", "7Zip")));
                // Packages are found relative to the PackageSource Content/Packages, so VCRedist
                // lands directly below PackageTarget.
                Assert.True(File.Exists(Path.Combine(export, "Packages", "VCRedist", "setup.txt")));

                // the file loaded back holds the exported objects with their content folders
                var loaded = new Serializer().LoadContent(data.File, ContentControlMode.Export).ItemList.ToList();
                // The loaded file holds only the three marked objects, in export order.
                Assert.Equal(new[] { "Notepad Plus", "Office Viewer", "Visual C++ Runtime" }, loaded.Select(w => w.Name));
                Assert.Equal(content.Where(c => c.Name != "7-Zip").Select(c => c.Id), loaded.Select(w => w.Id));
                // ContentDirectoryName is relative to the source root and uses the platform's path
                // separator.
                Assert.Equal(new[] { Path.Combine("Apps", "NotepadPlus"), Path.Combine("Apps", "OfficeViewer"), "VCRedist" }, loaded.Select(w => w.ContentDirectoryName));
                Assert.All(loaded, w => Assert.Equal(ExportState.Marked, w.ExportState));
                // The package's content source path points at the exported copy, not at the sample
                // folder.
                Assert.Equal(Path.Combine(export, "Packages", "VCRedist"), ((ExportPackage)loaded[2].Data).ContentSourcePath);
                // Office Viewer keeps both of its deployment types through the file.
                Assert.Equal(2, ((SCCM.Automation.ApplicationContainers.SccmApplication)loaded[1].SCCMObject).DeploymentTypes.Count);
            }
        }

        [Fact]
        public void SavingAddsTheCollectionsThatIncludeRulesName()
        {
            using (var sites = new SampleSites())
            {
                var model = sites.Connect("CM01");
                var contentItem = new ContentItem("Save");
                contentItem.ReplaceImportContent(model.GetSccmContent(SCCMObjectContainerTypes.DeviceCollection).Where(w => w.Name == "Pilot Workstations"), null, ContentItemType.Collection);

                model.ResolveCollectionIncludeExcludeRelations(model.SiteCode, contentItem, false);

                // Resolving the relations appends All Workstations, which the include rule of
                // Pilot Workstations names, after it.
                Assert.Equal(new[] { "Pilot Workstations", "All Workstations" }, contentItem.ItemList.Select(w => w.Name));
            }
        }

        [Fact]
        public void OnlyContentDirCopiesTheFoldersWithoutFiles()
        {
            using (var sites = new SampleSites())
            {
                var export = Path.Combine(sites.Folder, "Export");
                var (model, content, data) = Prepare(sites, export);
                // Only the application flag is set, so application folders are created empty and
                // package content is not copied at all.
                data.IsApplicationCopyOnlyContentDir = true;

                model.ExportSccmContentToFile(content, data);

                Assert.Null(model.LastError);
                Assert.True(Directory.Exists(Path.Combine(export, "Apps", "Apps", "OfficeViewer", "x86")));
                // No file at all may exist below the application target, yet the x86 folder does.
                Assert.Empty(Directory.GetFiles(Path.Combine(export, "Apps"), "*", SearchOption.AllDirectories));
                Assert.False(Directory.Exists(Path.Combine(export, "Packages")));
                Assert.True(File.Exists(data.File));
            }
        }

        [Fact]
        public void AnExistingFileIsNotOverwrittenAndTheExportGoesOn()
        {
            using (var sites = new SampleSites())
            {
                var export = Path.Combine(sites.Folder, "Export");
                var (model, content, data) = Prepare(sites, export);
                data.IsApplicationCopyContent = true;
                // A file already at the target must keep its content while the rest of the export
                // carries on.
                var existing = Path.Combine(export, "Apps", "Apps", "NotepadPlus", "setup.txt");
                Directory.CreateDirectory(Path.GetDirectoryName(existing));
                File.WriteAllText(existing, "kept");
                // Ordering by a bool puts false before true and is stable, so Notepad Plus moves
                // to the end while the other objects keep their order.
                content = content.OrderBy(c => c.Name == "Notepad Plus").ToList();

                model.ExportSccmContentToFile(content, data);

                Assert.Null(model.LastError);
                Assert.Equal("kept", File.ReadAllText(existing));
                // Other files of the same folder are still copied, and the content file is still
                // written afterwards.
                Assert.True(File.Exists(Path.Combine(export, "Apps", "Apps", "NotepadPlus", "icon.txt")));
                Assert.True(Directory.Exists(Path.Combine(export, "Apps", "Apps", "7Zip")));
                Assert.True(File.Exists(data.File));
            }
        }

        [Fact]
        public void DirectoryCopyKeepsAnExistingFileWhenNotToOverwrite()
        {
            var folder = Path.Combine(Path.GetTempPath(), "DirectoryCopy_" + Path.GetRandomFileName());
            try
            {
                Directory.CreateDirectory(Path.Combine(folder, "Source"));
                Directory.CreateDirectory(Path.Combine(folder, "Target"));
                File.WriteAllText(Path.Combine(folder, "Source", "setup.txt"), "new");
                File.WriteAllText(Path.Combine(folder, "Source", "icon.txt"), "icon");
                File.WriteAllText(Path.Combine(folder, "Target", "setup.txt"), "kept");

                // With false as the third argument, the existing setup.txt in Target keeps its
                // text while icon.txt is copied.
                Helper.DirectoryCopy(Path.Combine(folder, "Source"), Path.Combine(folder, "Target"), false, new List<string>());

                Assert.Equal("kept", File.ReadAllText(Path.Combine(folder, "Target", "setup.txt")));
                Assert.Equal("icon", File.ReadAllText(Path.Combine(folder, "Target", "icon.txt")));
            }
            finally
            {
                // The recursive delete removes the folder with everything created in it.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AStopAfterTheFirstObjectEndsTheExportWithNothingLeft()
        {
            using (var sites = new SampleSites())
            {
                var export = Path.Combine(sites.Folder, "Export");
                var (model, content, data) = Prepare(sites, export);
                data.IsApplicationCopyContent = true;
                // The Progress callback cancels once a message ends with the quoted name of the
                // second object, and it records whether the export folder existed at that moment.
                var stop = new System.Threading.CancellationTokenSource();
                var copied = false;
                model.StopToken = stop.Token;
                model.Progress = m => { if (m.EndsWith("'" + content[1].Name + "'")) { copied = Directory.Exists(export); stop.Cancel(); } };

                model.ExportSccmContentToFile(content, data);

                Assert.True(copied);
                // Assert.IsType checks the exact type, so the stop must surface as
                // OperationCanceledException itself.
                Assert.IsType<System.OperationCanceledException>(model.LastError);
                // After the stop the export folder is removed again, although the first object's
                // content had already been copied.
                Assert.False(Directory.Exists(export));
            }
        }

        [Fact]
        public void AFileThatIsNoContentFileIsRefused()
        {
            var file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "no content");
                var model = new SccmModel();

                // Plain text is refused: the model returns null with an error set, and
                // Serializer.LoadContent returns null too.
                Assert.Null(model.LoadSccmContentFromFile(file));
                Assert.NotNull(model.LastError);
                Assert.Null(new Serializer().LoadContent(file, ContentControlMode.Import));

                // A valid binary DataSet is still no content file and ends in a
                // SerializationException stored in LastError.
                File.WriteAllBytes(file, FuncLib.FLibSerialization.SerializeBinary(new System.Data.DataSet("Sites")));
                Assert.Null(model.LoadSccmContentFromFile(file));
                Assert.IsType<System.Runtime.Serialization.SerializationException>(model.LastError);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ExportSettingsRoundTrip()
        {
            var file = Path.GetTempFileName();
            try
            {
                var model = new SccmModel();
                model.ExportContentData.File = @"\\server\export\content.smc";
                model.ExportContentData.AdditionalDriverDirDepth = 2;
                model.ExportContentData.IsPackageCopyContentOnlyContentDir = true;
                model.ExportContentData.DriverPackageTarget = @"\\server\export\DriverPackages";
                model.ExportContentData.OSImageSource = @"\\server\sources\OSImages";
                model.ExportContentData.Settings.OsImageSourcePaths.IsReadOnly = true;
                // Saved in Project mode and read by a fresh model in ExportContent mode; the
                // values set above must survive, and IsApplicationCopyOnlyContentDir stays false.
                Assert.True(model.SaveSettings(file, WriteSettingsMode.Project));

                var loaded = new SccmModel();
                Assert.True(loaded.LoadSettings(file, LoadSettingsMode.ExportContent));

                var data = loaded.ExportContentData;
                Assert.Equal((@"\\server\export\content.smc", 2, true, false), (data.File, data.AdditionalDriverDirDepth, data.IsPackageCopyContentOnlyContentDir, data.IsApplicationCopyOnlyContentDir));
                Assert.Equal((@"\\server\export\DriverPackages", @"\\server\sources\OSImages", true), (data.DriverPackageTarget, data.OSImageSource, data.Settings.OsImageSourcePaths.IsReadOnly));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TheGridListIsWrittenAsExcelXmlAndAsCsv()
        {
            var folder = Path.Combine(Path.GetTempPath(), "GridList_" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                var headers = new object[] { "Name", "Path" };
                // The second row holds quotes, a comma and a null to exercise escaping in both
                // formats.
                var rows = new[] { new object[] { "7-Zip", @"Tools" }, new object[] { "Say \"hi\", all", null } };

                GridListWriter.WriteExcelML(Path.Combine(folder, "list.xml"), "List", headers, rows);
                GridListWriter.WriteCsv(Path.Combine(folder, "list.csv"), headers, rows);

                XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
                var sheet = XDocument.Load(Path.Combine(folder, "list.xml")).Root.Element(ss + "Worksheet");
                Assert.Equal("List", (string)sheet.Attribute(ss + "Name"));
                // Headers and cells come out in order, and the null cell is written as empty data.
                Assert.Equal(new[] { "Name", "Path", "7-Zip", "Tools", "Say \"hi\", all", "" }, sheet.Descendants(ss + "Data").Select(d => d.Value));
                // CSV wraps a field that contains quotes or a comma in quotes and doubles its
                // inner quotes; the null field leaves nothing after the comma.
                Assert.Equal(new[] { "Name,Path", "7-Zip,Tools", "\"Say \"\"hi\"\", all\"," }, File.ReadAllLines(Path.Combine(folder, "list.csv")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheContentRootIsThePartOfTheContentPathBeforeItsStructure()
        {
            // The path is matched against the structure, and the part before Application is
            // returned with its trailing backslash.
            Assert.Equal(@"\\srv\Content\", Helper.ParsePath(@"Application\\$APPNAME$\\$REV$", null, @"\\srv\Content\Application\7-Zip\3\Deploy.exe"));
        }

        [Fact]
        public void ATargetPathBelowTheSourcePathIsNoError()
        {
            // Record.Exception returns null when the call does not throw.
            Assert.Null(Record.Exception(() => Helper.GetTargetPathFromSourcPpath(@"\Content\Apps\7-Zip", @"\Content\Apps")));
        }
    }
}
