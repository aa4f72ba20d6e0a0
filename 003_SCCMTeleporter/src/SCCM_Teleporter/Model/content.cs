using System.Runtime.CompilerServices;
using weldeDor.sccmTeleporter.View.UserInterfaceItems;
using Microsoft.ConfigurationManagement.ManagementProvider;
using System.Windows.Controls;
using SCCM.Automation;
using SCCM.DataContainer;
using Telerik.Windows.Data;
using Telerik.Windows.Controls.RibbonView;
using System.ComponentModel;
using System.Collections.Specialized;


namespace weldeDor.sccmTeleporter.Model
{
    /// <summary>
    /// Item or New Tab Item
    /// </summary>
    public class ContentItem : INotifyPropertyChanged
    {
        private string m_name;
        private SccmDataWrapper m_selectedItem;
        private string m_sccmObjectGridViewSearch;
        private bool m_isFiltered;
        private bool m_suppressSelectionNotification;
        private readonly RadObservableCollection<SccmDataWrapper> m_itemList = new RadObservableCollection<SccmDataWrapper>();
        private readonly RadObservableCollection<SccmDataWrapper> m_selectedItemList = new RadObservableCollection<SccmDataWrapper>();

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_name = value; }
        }

        public bool IsAddNewTab
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public RadObservableCollection<SccmDataWrapper> ItemList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_itemList; }
        }

        public RadObservableCollection<SccmDataWrapper> SelectedItemList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_selectedItemList; }
        }

        public SccmDataWrapper SelectedItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_selectedItem; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (m_selectedItem != value)
                {
                    m_selectedItem = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets whether any type of action is possible. If true, all buttons and menu items will be enabled.
        /// </summary>
        public bool ActionsEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                bool actionsEnabled = SelectedContentCount > 0 && SelectedContentCount < 3 || IsFiltered;
                return actionsEnabled;
            }
        }

        public int VisibleContentCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ItemList.Count; }
        }

        public int SelectedContentCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return SelectedItemList.Count; }
        }

        public bool IsFiltered
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_isFiltered; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_isFiltered = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContentItem(string name)
        {
            Name = name;

            SelectedItemList.CollectionChanged += SelectedItemList_CollectionChanged;
            ItemList.CollectionChanged += ItemList_CollectionChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectedItemList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (m_suppressSelectionNotification) return;
            OnPropertyChanged(nameof(SelectedContentCount));
            OnPropertyChanged(nameof(ActionsEnabled));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ItemList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            OnPropertyChanged(nameof(VisibleContentCount));
            OnPropertyChanged(nameof(ActionsEnabled));
        }
    }
}
