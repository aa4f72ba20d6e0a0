/*
 * Holds the saved view: the open tabs by name, the selected tab, an auto-load flag and the
 * connection. A new instance starts with an empty tab list and the first tab selected;
 * AutoLoadContent starts false and SccmConnectionData null.
 */
using System.Collections.Generic;
using System.Configuration;
using weldeDor.sccmTeleporter.DataContainer;

namespace weldeDor.sccmTeleporerr.DataContainer
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class ViewData
    {
        public List<ViewTabData> TabDataList { get; set; }

        public int SelectedTabIndex { get; set; }

        public bool AutoLoadContent { get; set; }

        public SccmConnectionData SccmConnectionData { get; set; }

        public ViewData()
        {
            this.TabDataList = new List<ViewTabData>();

            this.SelectedTabIndex = 0;
        }
    }

    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class ViewTabData
    {
        public string TabName { get; set; }
    }
}
