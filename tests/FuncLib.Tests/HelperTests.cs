/*
 * Exercises FuncLib's smaller helpers, one fact for each area: validation of identifiers and
 * addresses, formatting of WMI hardware values, hashes and text utilities, command-line parsing,
 * named timers, mapping DataTable rows to objects, and cleaning HTML through FLibTidyHtml. Each
 * fact builds its own inputs. Only the timer fact needs an FLibProvider, which TestProvider.Create
 * makes together with a log file that the fact deletes at its end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Xml;
using Xunit;

namespace FuncLib.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Target type for ToList: public properties receive row values from columns of the same
        /// name, or from the columns given in a mapping.
        /// </summary>
        public class SiteRow
        {
            public string Code { get; set; }
            public int Version { get; set; }
        }

        [Fact]
        public void ValidationRules()
        {
            // IsGUID accepts the GUID: prefix and the braced upper-case form, but rejects a value
            // that lacks its last groups.
            Assert.True(FLibValidation.IsGUID("GUID:0f8fad5b-d9cb-469f-a165-70867728950e"));
            Assert.True(FLibValidation.IsGUID("{0F8FAD5B-D9CB-469F-A165-70867728950E}"));
            Assert.False(FLibValidation.IsGUID("0f8fad5b-d9cb-469f-a165"));
            Assert.True(FLibValidation.IsFQDN("sccm01.corp.example.com"));
            // An underscore makes the name invalid.
            Assert.False(FLibValidation.IsFQDN("sccm_01.corp"));
            Assert.True(FLibValidation.IsMACAddress("00:1A:2b:3C:4d:5E"));
            Assert.False(FLibValidation.IsMACAddress("00:1A:2b:3C:4d"));
            Assert.True(FLibValidation.IsMailAddress("first.last@example.com"));
            // A domain without a top-level part is refused.
            Assert.False(FLibValidation.IsMailAddress("first.last@example"));
            // IsNumeric allows a sign and group separators; IsInt refuses a decimal point.
            Assert.True(FLibValidation.IsNumeric("-1,234.5"));
            Assert.False(FLibValidation.IsNumeric("12a"));
            Assert.True(FLibValidation.IsInt("-42"));
            Assert.False(FLibValidation.IsInt("4.2"));
            Assert.True(FLibValidation.IsIPAddress("10.0.0.1"));
            // An octet above 255 is refused.
            Assert.False(FLibValidation.IsIPAddress("10.0.0.256"));
            // Text that is only whitespace doesn't count as a string.
            Assert.False(FLibValidation.IsString(" \t"));
            var dataSet = new DataSet();
            // Order matters here: the empty DataSet fails, Tables.Add inside the next assert gives
            // it a table, and only then does IsDataSet succeed, while the new table, with no rows
            // or columns, still fails IsDataTable.
            Assert.False(FLibValidation.IsDataSet(dataSet));
            Assert.False(FLibValidation.IsDataTable(dataSet.Tables.Add()));
            Assert.True(FLibValidation.IsDataSet(dataSet));
            var xml = new XmlDocument();
            xml.LoadXml("<sites />");
            // The second argument must match the name of the root element.
            Assert.True(FLibValidation.IsXmlDocument(xml, "sites"));
            Assert.False(FLibValidation.IsXmlDocument(xml, "site"));
        }

        [Fact]
        public void WmiHardwareValuesAreFormatted()
        {
            // 5368709120 bytes are 5 × 1073741824, so B2GB gives 5; the expected text has no
            // trailing blank even though the suffix has one.
            Assert.Equal("5 GB", FLibFormatter.FormatValue(5368709120, FLibFormatter.FormatTypes.B2GB, " GB "));
            // 2048 KB ÷ 1024 = 2 MB.
            Assert.Equal("2", FLibFormatter.FormatValue("2048", FLibFormatter.FormatTypes.KB2MB));
            Assert.Equal("1234", FLibFormatter.FormatValue("1234", FLibFormatter.FormatTypes.Long));
            // Text that isn't a number gives an empty string, and so does null, with or without a
            // suffix.
            Assert.Equal(string.Empty, FLibFormatter.FormatValue("n/a", FLibFormatter.FormatTypes.Long));
            Assert.Equal(string.Empty, FLibFormatter.FormatValue(null, FLibFormatter.FormatTypes.Long, "MB"));
            // FormFactor and MemoryType codes become full sentences ending in a period;
            // GetMemoryType takes the code as a string.
            Assert.Equal("DIMM (Dual In-line Memory Module).", FLibFormatter.FormatValue(8, FLibFormatter.FormatTypes.FormFactor));
            Assert.Equal("DRAM (Dynamic Random Access Memory).", FLibFormatter.FormatValue(2, FLibFormatter.FormatTypes.MemoryType));
            Assert.Equal("Synchronous DRAM (SDRAM).", FLibFormatter.GetMemoryType("3"));
            Assert.Equal("EEPROM (Electrically Erasable Programmable Read-Only Memory).", FLibFormatter.GetMemoryType("12"));
        }

        [Fact]
        public void HelpersForGuidsHashesAndText()
        {
            // A new GUID comes in braces with upper-case hex digits.
            Assert.Matches("^{[0-9A-F]{8}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}}$", FLibHelper.CreateGUID());
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", FLibHelper.GetSHA1Hash("abc"));
            // A second hash, over a non-ASCII name, pins down the text encoding the hash is taken
            // over.
            Assert.Equal("cd2562f4b5ecc3e02e669737fde72b4ca6f2039f", FLibHelper.GetSHA1Hash("Müller"));
            // The apostrophe is percent-encoded as %27, and its percent sign is encoded again as
            // %25, giving %2527.
            Assert.Equal("O%2527Brien", FLibHelper.EscapeQuotes("O'Brien"));
            // Counting ignores case: lower-case a twice plus upper-case A once make 3.
            Assert.Equal(3, FLibHelper.OccurencesOfChar("BanAna", 'a'));
            Assert.Equal("FuncLib", FLibHelper.GetApplicationName());

            // Calls of the named function are stripped whatever their case and their arguments
            // kept; the out list gets each argument in upper case, in the order they appear.
            string sql = FLibHelper.ExludeFunctionCalls("upper(Name) = 'A' AND UPPER(Site) = 'P01'", "UPPER", out List<string> excluded);
            Assert.Equal("Name = 'A' AND Site = 'P01'", sql);
            Assert.Equal(new[] { "NAME", "SITE" }, excluded);
            // Text without a call comes back unchanged; this overload has no out list.
            Assert.Equal("Name = 'A'", FLibHelper.ExludeFunctionCalls("Name = 'A'", "UPPER"));
        }

        [Fact]
        public void CommandLineKeysAndValues()
        {
            // The Connection value contains an equals sign of its own, and the last item has no
            // slash.
            string[] args = { "/Server=sql01", "/verbose", "/Connection=Data Source=sql01", "CMD=Import" };

            // With true the key is given bare and matches only an argument that carries a value,
            // so verbose fails; with false the key is given with its slash, and case is ignored
            // either way.
            Assert.True(FLibCMD.CheckForCommandLineKey(args, "server", true));
            Assert.True(FLibCMD.CheckForCommandLineKey(args, "/VERBOSE", false));
            Assert.False(FLibCMD.CheckForCommandLineKey(args, "verbose", true));
            Assert.False(FLibCMD.CheckForCommandLineKey(args, "Site", false));
            // The value is everything after the first equals sign, so Data Source=sql01 keeps its
            // own; a missing key gives an empty string.
            Assert.Equal("sql01", FLibCMD.GetCommandLineValue(args, "Server"));
            Assert.Equal("Data Source=sql01", FLibCMD.GetCommandLineValue(args, "connection"));
            Assert.Equal(string.Empty, FLibCMD.GetCommandLineValue(args, "Site"));
            // HasCommand finds the CMD= item whatever its case; GetCommand is false for a command
            // that wasn't given.
            Assert.True(FLibCMD.HasCommand(args, "import"));
            Assert.False(FLibCMD.GetCommand(args, "Export"));
        }

        [Fact]
        public void NamedTimersRunChangeAndCancel()
        {
            var timers = new FLibTimers(TestProvider.Create(out string logFile));
            var fired = new ManualResetEventSlim();
            // The callback gets the FLibTimer as its state and signals only while the timer isn't
            // cancelled.
            var timer = new FLibTimer(state => { if (!((FLibTimer)state).Canceler.IsCancellationRequested) fired.Set(); }, null);
            var second = new FLibTimer(state => { }, null);

            timers.Add("Refresh", ref timer, 0, 60);
            // A name that differs only in case counts as the same name, so second isn't added and
            // its Timer stays null.
            timers.Add("REFRESH", ref second, 0, 60);

            // A due time of 0 lets the first callback run at once; the wait gives up after five
            // seconds.
            Assert.True(fired.Wait(5000));
            Assert.Same(timer, timers.Get("refresh"));
            Assert.Null(second.Timer);
            Assert.True(timers.Change("refresh", 60, 60));
            // Change returns false for a name that was never added.
            Assert.False(timers.Change("Cleanup", 60, 60));
            // Cancel sets the timer's cancellation token; the test then disposes the underlying
            // Timer itself and deletes the log file the provider wrote.
            timers.Cancel("Refresh");
            Assert.Throws<OperationCanceledException>(() => timer.Canceler.ThrowIfCancellationRequested());
            timer.Timer.Dispose();
            System.IO.File.Delete(logFile);
        }

        [Fact]
        public void DataTablesBecomeListsAndListsText()
        {
            var table = new DataTable();
            table.Columns.Add("Code");
            table.Columns.Add("Version", typeof(int));
            table.Rows.Add("P01", 5);
            // DBNull in an int column becomes 0 in the object.
            table.Rows.Add("P02", DBNull.Value);

            IList<SiteRow> rows = table.ToList<SiteRow>();
            Assert.Equal(new[] { "P01:5", "P02:0" }, new[] { rows[0].Code + ":" + rows[0].Version, rows[1].Code + ":" + rows[1].Version });

            table.Columns["Code"].ColumnName = "SiteCode";
            // The dictionary maps the property Code to the column SiteCode; with a mapping,
            // Version, which isn't listed, stays 0 even though the row holds 5.
            IList<SiteRow> mapped = table.ToList<SiteRow>(new Dictionary<string, string> { { "Code", "SiteCode" } });
            Assert.Equal("P02", mapped[1].Code);
            Assert.Equal(0, mapped[0].Version);

            Assert.Equal("P01,P02", new List<string> { "P01", "P02" }.ToConcatenatedString());
            // An empty list joins to an empty string.
            Assert.Equal(string.Empty, new List<string>().ToConcatenatedString());
        }

        [Fact]
        public void TidyCleansABrokenPage()
        {
            var tidy = new FLibTidyHtml();

            // The unclosed b and the li items without end tags come back closed; the test expects
            // two warnings and no error for these repairs.
            string html = tidy.ParseHtml(tidy, "<html><body><p>Hello <b>world</p><ul><li>one<li>two</ul></body></html>", out int errors, out int warnings);

            Assert.Equal("<html><body><p>Hello <b>world</b></p><ul><li>one</li><li>two</li></ul></body></html>", html);
            Assert.Equal(0, errors);
            Assert.Equal(2, warnings);
            // The page declares a charset other than the UTF-8 that Tidy.Parse reads with; the
            // test expects the markup back exactly as given, plus one error.
            string mismatch = "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\"><p>ä";
            Assert.Equal(mismatch, tidy.ParseHtml(tidy, mismatch, out errors, out warnings));
            Assert.Equal(1, errors);
        }
    }
}
