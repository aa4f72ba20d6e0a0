using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Data;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
    /// <summary>
    /// Keeps one entry of the objects the summary holds more than once (an object several others need, e.g. a package two task
    /// sequences reference); <see cref="Message"/> names them ("" if there were none).
    /// </summary>
    public class DependendObjectsReducer
    {
        private readonly RadObservableCollection<ImportContentDialogViewModel.SummaryData> m_summary;

        public DependendObjectsReducer(RadObservableCollection<ImportContentDialogViewModel.SummaryData> summary)
        {
            m_summary = summary;
        }

        public string Message { get; private set; } = "";

        public void Execute()
        {
            // Only SummaryDetailsData entries are grouped, by type and name. The first of each
            // group stays and the rest are removed. For example, three entries for one package
            // remove two.
            var duplicates = m_summary.OfType<ImportContentDialogViewModel.SummaryDetailsData>().GroupBy(d => new { d.SccmType, d.Name }).SelectMany(g => g.Skip(1)).ToList();
            duplicates.ForEach(d => m_summary.Remove(d));
            // Each removed name is listed once, even if several copies of it were removed.
            Message = duplicates.Count == 0 ? "" : "Needed more than once, imported once: " + string.Join(", ", duplicates.Select(d => d.Name).Distinct()) + ".";
        }
    }
}
