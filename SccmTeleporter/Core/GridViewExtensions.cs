using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.Win32;
using Telerik.Windows.Controls;

namespace weldeDor.sccmTeleporter.Core
{
    /// <summary>
    /// Export of a grid's lines.
    /// </summary>
    public static class GridViewExtensions
    {
        /// <summary>
        /// Writes the lines the grid shows (after its filters) as an Excel XML spreadsheet (ExcelML), one column per
        /// visible column (and hidden ones if <paramref name="includeHiddenColumns"/>); asks for the file if
        /// <paramref name="askForFile"/>, else writes "<paramref name="title"/>.xml" in the current folder.
        /// </summary>
        public static void ExportToExcelML(this RadGridView gridView, string title, bool includeHiddenColumns, bool askForFile)
        {
            Export(gridView, title, includeHiddenColumns, askForFile, ".xml", "Excel XML spreadsheet (*.xml)|*.xml", (file, headers, rows) => GridListWriter.WriteExcelML(file, title, headers, rows));
        }

        /// <summary>
        /// Writes the lines the grid shows (after its filters) as comma separated values (CSV), like <see cref="ExportToExcelML"/>.
        /// </summary>
        public static void ExportToCsv(this RadGridView gridView, string title, bool includeHiddenColumns, bool askForFile)
        {
            Export(gridView, title, includeHiddenColumns, askForFile, ".csv", "Comma separated values (*.csv)|*.csv", GridListWriter.WriteCsv);
        }

        private static void Export(RadGridView gridView, string title, bool includeHiddenColumns, bool askForFile, string extension, string filter,
            Action<string, IEnumerable<object>, IEnumerable<IEnumerable<object>>> write)
        {
            // Without asking, the name is relative, so the file lands in the current folder; a
            // title with invalid path characters makes the write throw.
            var fileName = title + extension;
            if (askForFile)
            {
                var dialog = new SaveFileDialog { Title = title, FileName = fileName, Filter = filter, OverwritePrompt = true };
                // ShowDialog returns a nullable bool; a cancelled or closed dialog (false or null)
                // exports nothing.
                if (dialog.ShowDialog() != true)
                    return;
                fileName = dialog.FileName;
            }

            // The same column list orders the headers and every row, so each cell stays under its
            // header.
            var columns = gridView.Columns.Where(c => includeHiddenColumns || c.IsVisible).ToList();
            // Both selections are lazy: cell values are read only while the writer enumerates
            // them. Headers are objects and are written through ToString.
            write(fileName, columns.Select(c => c.Header), gridView.Items.Cast<object>().Select(item => columns.Select(c => c.GetValueForItem(item))));
        }
    }

    /// <summary>
    /// Writes a list (header line, then lines) as an Excel XML spreadsheet or as comma separated values.
    /// </summary>
    public static class GridListWriter
    {
        private static readonly XNamespace m_spreadsheet = "urn:schemas-microsoft-com:office:spreadsheet";

        /// <summary>
        /// Writes an Excel XML spreadsheet: one worksheet named <paramref name="title"/>, the header line, then the lines.
        /// </summary>
        public static void WriteExcelML(string fileName, string title, IEnumerable<object> headers, IEnumerable<IEnumerable<object>> rows)
        {
            // The header is the first Row of the Table; every cell is typed String, so numbers and
            // dates arrive in Excel as text.
            var table = new XElement(m_spreadsheet + "Table", Row(headers));
            foreach (var row in rows)
                table.Add(Row(row));

            // The mso-application processing instruction identifies the file to Excel as a
            // spreadsheet rather than plain XML.
            new XDocument(new XProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""),
                new XElement(m_spreadsheet + "Workbook", new XAttribute(XNamespace.Xmlns + "ss", m_spreadsheet),
                    new XElement(m_spreadsheet + "Worksheet", new XAttribute(m_spreadsheet + "Name", title), table))).Save(fileName);
        }

        /// <summary>
        /// Writes comma separated values (UTF-8): the header line, then the lines; values holding a comma, quote or line break are quoted.
        /// </summary>
        public static void WriteCsv(string fileName, IEnumerable<object> headers, IEnumerable<IEnumerable<object>> rows)
        {
            // The header line is prepended as an ordinary row, so it is quoted the same way; null
            // values become empty fields, and Encoding.UTF8 writes a byte order mark.
            File.WriteAllLines(fileName, new[] { headers }.Concat(rows).Select(r => string.Join(",", r.Select(v => CsvValue(v?.ToString() ?? string.Empty)))), Encoding.UTF8);
        }

        private static string CsvValue(string value)
        {
            // Example: a"b,c becomes "a""b,c"; values without these characters are written bare.
            return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        private static XElement Row(IEnumerable<object> values)
        {
            return new XElement(m_spreadsheet + "Row", values.Select(v =>
                new XElement(m_spreadsheet + "Cell", new XElement(m_spreadsheet + "Data", new XAttribute(m_spreadsheet + "Type", "String"), v?.ToString() ?? string.Empty))));
        }
    }
}
