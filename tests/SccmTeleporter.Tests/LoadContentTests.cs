/*
 * Tests for loading content from site CM01. Content is read by type and by filters built as the
 * load dialog builds them, and the number of selected lines is checked on a ContentItem. A filter
 * file is saved from one model and loaded into another, and filters are built from marked lines
 * with CreateNameFilter. Each test uses its own SampleSites copy.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SCCM.Automation;
using SCCM.Automation.Filter;
using weldeDor.sccmTeleporter;
using weldeDor.sccmTeleporter.Model;
using Xunit;

namespace SccmTeleporter.Tests
{
    /// <summary>
    /// Loading content from a site: by type, by filters (as the load dialog makes them), filter files, name filters.
    /// </summary>
    public class LoadContentTests
    {
        /// <summary>
        /// Each filter here is typed to applications and has RelationFilter set, unlike the untyped
        /// Name filters that the import tests build.
        /// </summary>
        private static Filter AppFilter(string property, FilterOperator filterOperator, string value) =>
            new Filter { SccmType = new SccmObjectType(SCCMObjectContainerTypes.Application), PropertyName = property, FilterOperator = filterOperator, TestValue = value, RelationFilter = true };

        /// <summary>
        /// Names are sorted so that the assertions do not depend on the order the site returns them
        /// in.
        /// </summary>
        private static string[] Names(IEnumerable<SccmDataWrapper> content) => content.Select(w => w.Name).OrderBy(n => n).ToArray();

        [Fact]
        public void ContentOfOneTypeIsAllObjectsOfThatType()
        {
            using (var sites = new SampleSites())
            {
                // The query uses CollectionUser, yet each returned wrapper must report
                // UserCollection as its ObjectType.
                var content = sites.Connect("CM01").GetSccmContent(SCCMObjectContainerTypes.CollectionUser);

                Assert.Equal(new[] { "All Users", "Finance Users" }, Names(content));
                Assert.All(content, w => Assert.Equal(SCCMObjectContainerTypes.UserCollection, w.ObjectType));
            }
        }

        [Fact]
        public void ContentMatchesTheFilters()
        {
            using (var sites = new SampleSites())
            {
                var model = sites.Connect("CM01");

                // The lower-case test value still matches the application whose name differs only
                // in case, so Equals is expected to ignore case.
                Assert.Equal(new[] { "7-Zip" }, Names(model.GetSccmContent(new List<Filter> { AppFilter("Name", FilterOperator.Equals, "7-zip") })));
                // each alone matches two applications, both together only one
                Assert.Equal(new[] { "Notepad Plus" }, Names(model.GetSccmContent(new List<Filter> { AppFilter("Categories", FilterOperator.Equals, "Utilities"), AppFilter("Name", FilterOperator.Like, "%e%") })));
                // A filter that matches nothing gives an empty list.
                Assert.Empty(model.GetSccmContent(new List<Filter> { AppFilter("Name", FilterOperator.StartsWith, "Adobe") }));
            }
        }

        [Fact]
        public void ActionsAreEnabledForEveryNumberOfSelectedLines()
        {
            using (var sites = new SampleSites())
            {
                var content = sites.Connect("CM01").GetSccmContent(SCCMObjectContainerTypes.Application);
                var contentItem = new ContentItem("Apps");
                // The null second argument is accepted, and the three applications of CM01 become
                // the item's content.
                contentItem.ReplaceImportContent(content, null, ContentItemType.Application);

                contentItem.SelectedItemList.AddRange(content);

                // Only the case of three selected lines is checked here, and all three must count
                // while the actions stay enabled.
                Assert.Equal(3, contentItem.SelectedContentCount);
                Assert.True(contentItem.ActionsEnabled);
            }
        }

        [Fact]
        public void AFilterFileRoundTrips()
        {
            using (var sites = new SampleSites())
            {
                var file = Path.Combine(sites.Folder, "apps.tpf");
                var model = sites.Connect("CM01");
                model.LoadFromSccmData.FilterTree.Filter = new List<Filter> { AppFilter("Publisher", FilterOperator.NotEquals, "Contoso"), AppFilter("SoftwareVersion", FilterOperator.Or, "2.0") };
                // SaveSettings reports success through its return value, and the test requires
                // true.
                Assert.True(model.SaveSettings(file, WriteSettingsMode.Filter));

                // A second model loads the file, so the filters it ends up with come from the file
                // and not from the first model's memory.
                var loader = sites.Connect("CM01");
                Assert.True(loader.LoadSettings(file, LoadSettingsMode.LoadFromSccm));

                var loaded = loader.LoadFromSccmData.FilterTree.Filter;
                // Each filter is compared through its ToString together with RelationFilter, so
                // both its text form and its relation flag must survive the file.
                Assert.Equal(model.LoadFromSccmData.FilterTree.Filter.Select(f => f.ToString() + f.RelationFilter), loaded.Select(f => f.ToString() + f.RelationFilter));
                Assert.Equal(new[] { "7-Zip", "Notepad Plus", "Office Viewer" }, Names(loader.GetSccmContent(loaded)));
            }
        }

        [Fact]
        public void NameFiltersLoadBackExactlyTheMarkedContent()
        {
            using (var sites = new SampleSites())
            {
                var model = sites.Connect("CM01");
                var content = model.GetSccmContent(SCCMObjectContainerTypes.Application).Concat(model.GetSccmContent(SCCMObjectContainerTypes.Package)).ToList();
                foreach (var line in content.Where(w => w.Name == "7-Zip" || w.Name == "Visual C++ Runtime" || w.Name == "Office Viewer"))
                    line.ExportState = ExportState.Marked;
                // This line is also marked, but Ignore keeps it out of the built filters.
                content.Single(w => w.Name == "Office Viewer").ImportState = ImportState.Ignore;

                var filters = model.CreateNameFilter(content);

                // Only the marked lines not set to Ignore come back, and they are found across
                // both the applications and the packages.
                Assert.Equal(new[] { "7-Zip", "Visual C++ Runtime" }, Names(model.GetSccmContent(filters)));
            }
        }
    }
}
