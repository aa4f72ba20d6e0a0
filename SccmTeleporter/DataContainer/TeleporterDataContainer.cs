/*
 * Holds the list of SCCM data objects; the list exists from construction and only this class can
 * replace it, though callers may add to it.
 */
using System.Collections.Generic;

using SCCM.Automation.DataContainer.Interfaces;

namespace weldeDor.sccmTeleporter.DataContainer
{
    [System.Serializable()]
    public class TeleporterDataContainer
    {
        public List<ISCCMData> ContentList { get; private set; }

        public TeleporterDataContainer()
        {
            this.ContentList = new List<ISCCMData>();
        }
    }
}
