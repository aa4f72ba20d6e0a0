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
            set { }
        }

        public DataTemplate TabItemTemplate
        {
            get { return this.tabItemTemplate; }
            set { }
        }

        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            return null;
        }
    }
}
