/*
 * Chooses the data template for each tab item. An item that is a ContentItem marked as the add-new
 * tab gets NewTabItemTemplate, and anything else gets TabItemTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace weldeDor.sccmTeleporter
{
    public class TabTemplateSelector : DataTemplateSelector
    {
        private DataTemplate tabItemTemplate;
        private DataTemplate newTabItemTemplate;

        public DataTemplate NewTabItemTemplate
        {
            get { return this.newTabItemTemplate; }
            set { this.newTabItemTemplate = value; }
        }

        public DataTemplate TabItemTemplate
        {
            get { return this.tabItemTemplate; }
            set { this.tabItemTemplate = value; }
        }

        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            // A null item or an item that is not a ContentItem falls through to TabItemTemplate.
            return (item as weldeDor.sccmTeleporter.Model.ContentItem)?.IsAddNewTab == true ? this.NewTabItemTemplate : this.TabItemTemplate;
        }
    }
}
