using System.Collections.Generic;

namespace weldeDor.sccmTeleporter.Model
{
    /// <summary>
    /// Collects what an operation of the model did (file written, content folders copied), for the view to show.
    /// </summary>
    public class DataCollector
    {
        private readonly List<string> m_entries = new List<string>();

        /// <summary>
        /// Gets the entries in the order they were added.
        /// </summary>
        public List<string> Entries
        {
            get { return m_entries; }
        }

        public void Add(string entry)
        {
            m_entries.Add(entry);
        }
    }
}
