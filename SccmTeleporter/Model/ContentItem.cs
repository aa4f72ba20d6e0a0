/*
 * Keeps one tab's list of SCCM data lines and a separate list of the lines the user has selected,
 * and raises property-change events so bound views refresh the counts and whether actions are
 * enabled. Both lists are created once and are only changed in place, so a binding keeps the same
 * instances for the life of the item. Each list change announces the affected counts through its
 * CollectionChanged handler. CallFasterDataNotification mutes those handlers around a batch and
 * announces the counts once afterwards. GetContentItemType works out the single kind of a set of
 * lines, which a caller can then pass to ReplaceImportContent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
    public class ContentItem : INotifyPropertyChanged, IEnumerable<SccmDataWrapper>
    {
        private string m_name;
        private bool m_isAddNewTab;
        private string m_sourcePath;
        private ContentItemType m_type;
        private readonly ContentMessage m_importMessage = new ContentMessage();
        private readonly ContentMessage m_exportMessage = new ContentMessage();
        private readonly ContentTab m_contentTab;
        private SccmDataWrapper m_selectedItem;
        private string m_sccmObjectGridViewSearch;
        private bool m_isFiltered;
        /// <summary>
        /// Mutes both collection handlers, not only the selection one, while
        /// CallFasterDataNotification runs its action.
        /// </summary>
        private bool m_suppressSelectionNotification;
        /// <summary>
        /// Readonly and returned by Content, ImportContent, ItemList and the enumerator, so they
        /// all expose this one list; new content clears and refills it rather than replacing the
        /// instance.
        /// </summary>
        private readonly RadObservableCollection<SccmDataWrapper> m_itemList = new RadObservableCollection<SccmDataWrapper>();
        private readonly RadObservableCollection<SccmDataWrapper> m_selectedItemList = new RadObservableCollection<SccmDataWrapper>();

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_name = value;
                // The first call raises Name through CallerMemberName. HeaderName is raised as
                // well because it only reads Name and would otherwise show a stale header.
                OnPropertyChanged();
                OnPropertyChanged(nameof(HeaderName));
            }
        }

        /// <summary>
        /// The name shown in the header of the tab (the <see cref="Name"/>).
        /// </summary>
        public string HeaderName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Name; }
            // Writes through Name, so both notifications are raised.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Name = value; }
        }

        public bool IsAddNewTab
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_isAddNewTab; }
            // Raises no change notification.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_isAddNewTab = value; }
        }

        /// <summary>
        /// Where the content came from (a content file or an SCCM server).
        /// </summary>
        public string SourcePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_sourcePath; }
        }

        /// <summary>
        /// The kind of content the item holds.
        /// </summary>
        public ContentItemType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_type; }
        }

        /// <summary>
        /// The content (the same list as <see cref="ItemList"/>).
        /// </summary>
        public RadObservableCollection<SccmDataWrapper> Content
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_itemList; }
        }

        /// <summary>
        /// The content loaded for import (the same list as <see cref="ItemList"/>).
        /// </summary>
        public RadObservableCollection<SccmDataWrapper> ImportContent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_itemList; }
        }

        public ContentMessage ImportMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_importMessage; }
        }

        public ContentMessage ExportMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_exportMessage; }
        }

        /// <summary>
        /// The tab the item is shown in.
        /// </summary>
        public ContentTab ContentTab
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_contentTab; }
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
                // Skips the notification when the new value is the same as the current one, so
                // setting the same selection again raises nothing.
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
                // Example: with zero selected lines and IsFiltered false this is false; with
                // IsFiltered true it is true even with zero selected lines.
                return SelectedContentCount > 0 || IsFiltered;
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
            // Raises no notification of its own; ActionsEnabled is announced again only when a
            // list changes or a batch ends.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_isFiltered = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContentItem(string name) : this(name, ContentItemType.Unknown)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContentItem(string name, ContentItemType type)
        {
            // Goes through the setter, but no listener can be subscribed this early, so the
            // notifications reach no one.
            Name = name;
            m_type = type;
            // The tab receives this instance before the list handlers below are attached.
            m_contentTab = new ContentTab(this);

            // Attached before any content is added, so every later list change updates the counts
            // unless a batch mutes it.
            SelectedItemList.CollectionChanged += SelectedItemList_CollectionChanged;
            ItemList.CollectionChanged += ItemList_CollectionChanged;
        }

        /// <summary>
        /// Replaces the content with the given one from the given source.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReplaceImportContent(IEnumerable<SccmDataWrapper> content, string sourcePath, ContentItemType type)
        {
            // Reads the input completely first, so a sequence computed from m_itemList itself is
            // finished before Clear empties it. A null content throws here, before anything
            // changes.
            var contentList = content.ToList();
            // Clear raises CollectionChanged, as does any change AddRange raises.
            // ItemList_CollectionChanged then announces VisibleContentCount and ActionsEnabled
            // unless the call runs inside CallFasterDataNotification.
            m_itemList.Clear();
            m_itemList.AddRange(contentList);
            m_sourcePath = sourcePath;
            m_type = type;
            // The source and kind are announced only after the list has been refilled.
            OnPropertyChanged(nameof(SourcePath));
            OnPropertyChanged(nameof(Type));
        }

        /// <summary>
        /// Called when content is loaded into the tab; a tab keeps no filters (a name-filter file is made from the marked content, SccmModel.CreateNameFilter).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateFilters(List<SccmDataWrapper> contentList)
        {
        }

        /// <summary>
        /// Runs an action that changes the lists and tells the changes of the counts once, after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CallFasterDataNotification(Action action)
        {
            // Mutes both list handlers, so a batch of many adds or removes does not raise two
            // notifications for each change.
            m_suppressSelectionNotification = true;
            try
            {
                action();
            }
            finally
            {
                // Reset in finally so a throwing action cannot leave the handlers muted. In that
                // case the exception propagates and the three announcements below are skipped.
                m_suppressSelectionNotification = false;
            }
            // Raised once for every batch that completes, even if the action changed nothing.
            OnPropertyChanged(nameof(VisibleContentCount));
            OnPropertyChanged(nameof(SelectedContentCount));
            OnPropertyChanged(nameof(ActionsEnabled));
        }

        /// <summary>
        /// The kind of the content: the kind of its lines if they are all of one kind, else Unknown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ContentItemType GetContentItemType(IEnumerable<SccmDataWrapper> content)
        {
            // Normalizes and removes duplicate kinds before mapping. Empty content gives zero
            // kinds and mixed content gives several; both end as Unknown. Two different normalized
            // values count as two here even if the switch would map both to the same kind.
            var types = content.Select(c => SccmObjectTypes.Normalize(c.ObjectType)).Distinct().ToList();
            if (types.Count != 1)
                return ContentItemType.Unknown;

            // Example: three lines that all normalize to Package leave the single value Package
            // and return ContentItemType.Package.
            switch (types[0])
            {
                case SCCMObjectContainerTypes.Application: return ContentItemType.Application;
                case SCCMObjectContainerTypes.Deployment: return ContentItemType.Deployment;
                case SCCMObjectContainerTypes.Package: return ContentItemType.Package;
                case SCCMObjectContainerTypes.Driver: return ContentItemType.Driver;
                case SCCMObjectContainerTypes.DriverPackage: return ContentItemType.DriverPackage;
                case SCCMObjectContainerTypes.OSImage: return ContentItemType.OSImage;
                case SCCMObjectContainerTypes.TaskSequence: return ContentItemType.TaskSequence;
                // Device and user collections share the Collection kind, as do the two query kinds
                // below.
                case SCCMObjectContainerTypes.DeviceCollection:
                case SCCMObjectContainerTypes.UserCollection: return ContentItemType.Collection;
                case SCCMObjectContainerTypes.Query:
                case SCCMObjectContainerTypes.StatusQuery: return ContentItemType.Query;
                case SCCMObjectContainerTypes.Script: return ContentItemType.Script;
                default: return ContentItemType.Unknown;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<SccmDataWrapper> GetEnumerator()
        {
            // Enumerates the live list, so changing ItemList during a foreach over this item
            // throws.
            return m_itemList.GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call does nothing when no one is subscribed. With no argument,
            // CallerMemberName supplies the calling property's name, for example Name from the
            // Name setter.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectedItemList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Returns early while a batch runs; CallFasterDataNotification announces the counts
            // itself afterwards.
            if (m_suppressSelectionNotification) return;
            OnPropertyChanged(nameof(SelectedContentCount));
            OnPropertyChanged(nameof(ActionsEnabled));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ItemList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Follows the same muting rule as the selection handler.
            if (m_suppressSelectionNotification) return;
            OnPropertyChanged(nameof(VisibleContentCount));
            OnPropertyChanged(nameof(ActionsEnabled));
        }
    }
}
