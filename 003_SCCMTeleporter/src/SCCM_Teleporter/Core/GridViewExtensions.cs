using System.Linq;
using System.Windows.Controls;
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
        private static readonly XNamespace m_spreadsheet = "urn:schemas-microsoft-com:office:spreadsheet";

        /// <summary>
        /// Writes the lines the grid shows (after its filters) as an Excel XML spreadsheet (ExcelML), one column per
        /// visible column (and hidden ones if <paramref name="includeHiddenColumns"/>); asks for the file if
        /// <paramref name="askForFile"/>, else writes "<paramref name="title"/>.xml" in the current folder.
        /// </summary>
        public static void ExportToExcelML(this RadGridView gridView, string title, bool includeHiddenColumns, bool askForFile)
        {
            var fileName = title + ".xml";
            if (askForFile)
            {
                var dialog = new SaveFileDialog { Title = title, FileName = fileName, Filter = "Excel XML spreadsheet (*.xml)|*.xml", OverwritePrompt = true };
                if (dialog.ShowDialog() != true)
                    return;
                fileName = dialog.FileName;
            }

            var columns = ((DataGrid)gridView).Columns.Where(c => includeHiddenColumns || c.Visibility == System.Windows.Visibility.Visible).ToList();
            var table = new XElement(m_spreadsheet + "Table", Row(columns.Select(c => c.Header)));
            foreach (var item in gridView.Items)
                table.Add(Row(columns.Select(c => ValueOf(item, c.SortMemberPath))));

            new XDocument(new XProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""),
                new XElement(m_spreadsheet + "Workbook", new XAttribute(XNamespace.Xmlns + "ss", m_spreadsheet),
                    new XElement(m_spreadsheet + "Worksheet", new XAttribute(m_spreadsheet + "Name", title), table))).Save(fileName);
        }

        private static XElement Row(System.Collections.Generic.IEnumerable<object> values)
        {
            return new XElement(m_spreadsheet + "Row", values.Select(v =>
                new XElement(m_spreadsheet + "Cell", new XElement(m_spreadsheet + "Data", new XAttribute(m_spreadsheet + "Type", "String"), v?.ToString() ?? string.Empty))));
        }

        /// <summary>
        /// The item's value along a property path (names joined by dots).
        /// </summary>
        private static object ValueOf(object item, string path)
        {
            foreach (var name in (path ?? string.Empty).Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries))
                item = item?.GetType().GetProperty(name)?.GetValue(item);
            return item;
        }
    }
}
