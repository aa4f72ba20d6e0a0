using System;
using System.Collections.Generic;
using SCCM.Automation.Filter;

namespace weldeDor.sccmTeleporter.Model
{
    /// <summary>
    /// What a load from SCCM selects: its filters (a .tpf file holds them).
    /// </summary>
    [Serializable]
    public class LoadFromSccmData
    {
        /// <summary>
        /// Initialized so that a new object, or one read without this element, has an empty tree
        /// rather than null.
        /// </summary>
        public FilterTree FilterTree { get; set; } = new FilterTree();
    }

    /// <summary>
    /// The filters of a load from SCCM.
    /// </summary>
    [Serializable]
    public class FilterTree
    {
        /// <summary>
        /// Initialized so that an absent list reads as empty rather than null.
        /// </summary>
        public List<Filter> Filter { get; set; } = new List<Filter>();
    }
}
