/*
 * Builds a set of filters on SCCM object types in a dialog, previews the resulting filter
 * statement and loads the matching content from the site. Three lists are kept in step.
 * SccmTypeList holds each chosen type once, and m_selectedFilterList holds one tree node per type
 * with that type's filters as children. m_allFilterList holds every filter flat, and is what gets
 * previewed, saved and sent to the site. Any change to the tree nodes rebuilds AvailableFilterList
 * from the site's content, so SccmModel must be set before types are added. A successful load
 * raises Closed.
 */
using Microsoft.Win32;
using weldeDor.sccmTeleporter.Model;
using weldeDor.sccmTeleporter.View.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Xml.Serialization;
using Telerik.Windows.Data;
using SCCM.Automation;
using SccmType = SCCM.Automation.Filter.SccmObjectType;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
    public class LoadFromSccmDialogViewModel : BasicViewModel
    {
        /// <summary>
        /// Shared by the open and save dialogs, limiting both to .tpf files.
        /// </summary>
        public static readonly string FilterFileFilter = "SCCM Teleporter Filter|*.tpf";
        /// <summary>
        /// Properties offered for new filters, rebuilt by GenerateAvailableFilterList whenever the
        /// tree nodes change.
        /// </summary>
        private readonly ObservableCollection<SCCM.Automation.Filter.Filter> m_availableFilterList;
        private ContentControlViewModel m_contentControlViewModel;
        /// <summary>
        /// Flat list of every added filter in order of adding; its first entry carries the relation
        /// flag set in FilterOnPropertyChanged.
        /// </summary>
        private readonly ObservableCollection<SCCM.Automation.Filter.Filter> m_allFilterList;
        /// <summary>
        /// Tree nodes, one per chosen type, each holding that type's filters.
        /// </summary>
        private readonly RadObservableCollection<FilterWrapper> m_selectedFilterList;
        private SCCM.Automation.Filter.Filter m_selectedFilter;
        private SCCM.Automation.SCCMObjectContainerTypes m_selectedSccmType = SCCM.Automation.SCCMObjectContainerTypes.Application;
        /// <summary>
        /// Set by the dialog from the tree selection; the add and remove handlers treat it as a
        /// FilterWrapper, a single filter or an IList of items.
        /// </summary>
        private object m_selectedTreeViewItem;
        private bool m_isRelationEnabled;
        private bool m_isTextBoxInput;
        private bool m_isComboBoxInput;
        private bool m_isDateTimeInput;
        private bool m_isAddFilterEnabled;
        private string m_preview;
        private bool m_isOkEnabled;
        private ICommand m_okCommand;
        /// <summary>
        /// Backing delegate for Closed; Close invokes it with a null sender.
        /// </summary>
        private EventHandler m_closed;
        private List<SccmDataWrapper> m_displayContent;
        private SccmModel m_sccmModel;

        public ObservableCollection<SCCM.Automation.Filter.Filter> AvailableFilterList
        {
            get => m_availableFilterList;
        }

        public ContentControlViewModel ContentControlViewModel
        {
            get => m_contentControlViewModel;
            set
            {
                m_contentControlViewModel = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The model of the site the content is loaded from.
        /// </summary>
        public SccmModel SccmModel
        {
            get => m_sccmModel;
            set
            {
                m_sccmModel = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// AddSccmType checks this list to keep types unique, and OnRemoveFilter removes from it so
        /// a type can be added again.
        /// </summary>
        public List<SccmType> SccmTypeList { get; }

        public SCCM.Automation.SCCMObjectContainerTypes SelectedSccmType
        {
            get => m_selectedSccmType;
            set
            {
                m_selectedSccmType = value;
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<SCCM.Automation.Filter.Filter> AllFilterList
        {
            get => m_allFilterList;
        }

        public RadObservableCollection<FilterWrapper> SelectedFilterList
        {
            get => m_selectedFilterList;
        }

        public object SelectedTreeViewItem
        {
            get => m_selectedTreeViewItem;
            set
            {
                m_selectedTreeViewItem = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsAddFilterEnabled
        {
            get => m_isAddFilterEnabled;
            set
            {
                m_isAddFilterEnabled = value;
                NotifyPropertyChanged();
            }
        }

        public SCCM.Automation.Filter.Filter SelectedFilter
        {
            get => m_selectedFilter;
            set
            {
                m_selectedFilter = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsRelationEnabled
        {
            get => m_isRelationEnabled;
            set
            {
                m_isRelationEnabled = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsTextBoxInput
        {
            get => m_isTextBoxInput;
            set
            {
                m_isTextBoxInput = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsComboBoxInput
        {
            get => m_isComboBoxInput;
            set
            {
                m_isComboBoxInput = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsDateTimeInput
        {
            get => m_isDateTimeInput;
            set
            {
                m_isDateTimeInput = value;
                NotifyPropertyChanged();
            }
        }

        public string Preview
        {
            get => m_preview;
            set
            {
                m_preview = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsOkEnabled
        {
            get => m_isOkEnabled;
            set
            {
                m_isOkEnabled = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The content the filters loaded from SCCM (null until loaded).
        /// </summary>
        public List<SccmDataWrapper> DisplayContent
        {
            get => m_displayContent;
            private set
            {
                m_displayContent = value;
                NotifyPropertyChanged();
                // ContentType is computed from this list, so its binding is refreshed too.
                NotifyPropertyChanged(nameof(ContentType));
            }
        }

        /// <summary>
        /// Where the content was loaded from (the site server).
        /// </summary>
        public string SourcePath => SccmModel?.SiteServer;

        /// <summary>
        /// The kind of the loaded content.
        /// </summary>
        public ContentItemType ContentType => m_displayContent == null ? ContentItemType.Unknown : ContentItem.GetContentItemType(m_displayContent);

        public ICommand AddSccmTypeCommand { get; }

        public ICommand AddFilterCommand { get; }

        public ICommand RemoveFilterCommand { get; }

        public ICommand OkCommand
        {
            get => m_okCommand;
            set
            {
                m_okCommand = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand ClearFilterCommand { get; }

        public ICommand LoadFilterCommand { get; }

        public ICommand SaveFilterCommand { get; }

        #region ctor

        // Class to expose LoadFromSccmData as a ViewModel
        public LoadFromSccmDialogViewModel()
        {
            AddSccmTypeCommand = new RelayCommand(OnAddSccmType);
            AddFilterCommand = new RelayCommand(OnAddFilter);
            RemoveFilterCommand = new RelayCommand(OnRemoveFilter);
            ClearFilterCommand = new RelayCommand(o => OnClearFilter());
            LoadFilterCommand = new RelayCommand(o => OnLoadFilter());
            SaveFilterCommand = new RelayCommand(o => OnSaveFilter());
            OkCommand = new RelayCommand(o => OnOk());
            // OkCommand and the filter commands must already exist here, since the button groups
            // capture these command instances.
            CommandGroups = new[]
            {
                new ButtonGroupCommand("Load from SCCM",OkCommand),
                new ButtonGroupCommand("Filter",LoadFilterCommand,SaveFilterCommand,ClearFilterCommand)
            };
            m_allFilterList = new ObservableCollection<SCCM.Automation.Filter.Filter>();
            m_availableFilterList = new ObservableCollection<SCCM.Automation.Filter.Filter>();
            SccmTypeList = new List<SccmType>();
            m_selectedFilterList = new RadObservableCollection<FilterWrapper>();
            // Every add, remove or clear of a tree node rebuilds the offered properties.
            m_selectedFilterList.CollectionChanged += (sender, args) =>
                GenerateAvailableFilterList();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Inform and remove all availabe filter if a particular SCCM is not in the filter list
        /// </summary>
        private void GenerateAvailableFilterList()
        {
            // Rebuilt from scratch, so a removed type's properties vanish and nothing is offered
            // when no type is chosen. The properties come from the runtime type of the first
            // content object of that type on the site, or from SccmObject when the site has none.
            // Only string, value-type and List<string> properties qualify.
            m_availableFilterList.Clear();
            // Offer a filter on each simple property of the site's objects of the types in the selected list
            foreach (var wrapper in m_selectedFilterList)
                foreach (var property in (SccmModel.GetSccmContent(wrapper.SccmType.SccmType).FirstOrDefault()?.SCCMObject.GetType() ?? typeof(SccmObject)).GetProperties()
                    .Where(p => p.PropertyType == typeof(string) || p.PropertyType.IsValueType || p.PropertyType == typeof(List<string>)))
                    m_availableFilterList.Add(new SCCM.Automation.Filter.Filter { SccmType = wrapper.SccmType, PropertyName = property.Name });
        }

        /// <summary>
        /// Just for the preview textbox
        /// </summary>
        private void GeneratePreview()
        {
            // The builder turns the flat filter list into the statement text; with no filters a
            // prompt is shown instead.
            if (m_allFilterList.Any())
            {
                var builder = new WhoIsWhoBuilder();
                Preview = builder.CreateFilterStatement(m_allFilterList);
            }
            else
            {
                Preview = "Please select a filter";
            }
            // OK stays disabled until at least one filter exists.
            IsOkEnabled = m_allFilterList.Any();
        }

        /// <summary>
        /// Add the selected type to the filter list
        /// </summary>
        private void OnAddSccmType(object o)
        {
            AddSccmType(SelectedSccmType);
        }

        /// <summary>
        /// Add a type to the filter list (once) with a tree node for its filters
        /// </summary>
        private void AddSccmType(SCCM.Automation.SCCMObjectContainerTypes sccmType)
        {
            // Types compare by their enum value, so adding the same type a second time is ignored;
            // the list and the node each get their own SccmType instance.
            if (SccmTypeList.All(s => s.SccmType != sccmType))
            {
                SccmTypeList.Add(new SccmType(sccmType));
                // Adding the node raises CollectionChanged, which rebuilds AvailableFilterList to
                // include the new type.
                m_selectedFilterList.Add(new FilterWrapper(new SccmType(sccmType)));
            }
        }

        /// <summary>
        /// If there is more than one selection in the treeview -> throw exception
        /// Add selected filter to the list
        /// </summary>
        private void OnAddFilter(object o)
        {
            // A multi-item tree selection arrives as an IList; more than one item throws instead
            // of adding anything.
            if (SelectedTreeViewItem is IList selectedItems && selectedItems.Count > 1)
                throw new Exception("Please select one filter to use!");
            // Adds a fresh copy with its own SccmType rather than the offered entry, so editing
            // the added filter leaves AvailableFilterList untouched.
            if (SelectedFilter != null)
                AddFilter(new SCCM.Automation.Filter.Filter { SccmType = new SccmType(SelectedFilter.SccmType.SccmType), PropertyName = SelectedFilter.PropertyName });
        }

        /// <summary>
        /// Add filter and set some property value
        /// Connect propert changed event to generate preview
        /// </summary>
        private void AddFilter(SCCM.Automation.Filter.Filter filter)
        {
            // Filters compare by ToString, so a filter whose text matches an existing one is
            // skipped and nothing else changes.
            if (m_allFilterList.Any(f => f.ToString() == filter.ToString()))
                return;
            m_allFilterList.Add(filter);
            // Every added filter starts with RelationFilter true and GlobalParentForField false,
            // including filters loaded from a file, whose stored values are overwritten.
            filter.RelationFilter = true;
            filter.GlobalParentForField = false;
            // Later edits to the filter regenerate the preview through FilterOnPropertyChanged.
            filter.PropertyChanged += FilterOnPropertyChanged;
            // Goes under the node of its type. If no node for that type exists, the filter only
            // joins the flat list, which is why OnLoadFilter adds the type first.
            m_selectedFilterList.FirstOrDefault(w => w.SccmType.SccmType == filter.SccmType.SccmType)?.FilterList.Add(filter);
            GeneratePreview();
        }

        /// <summary>
        /// Generate preview
        /// If filter operator changed and filter count > 1: Set filter relation type
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="propertyChangedEventArgs"></param>
        private void FilterOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Any property change on any filter refreshes the preview first.
            GeneratePreview();
            // Only an operator change goes further. Whichever filter changed, the first filter in
            // the flat list gets RelationFilter true when that operator is And and false
            // otherwise. The count check keeps index 0 valid.
            if (sender is SCCM.Automation.Filter.Filter filter)
                if (propertyChangedEventArgs.PropertyName == nameof(filter.FilterOperator))
                    if (m_allFilterList.Count >= 1)
                        m_allFilterList[0].RelationFilter = filter.FilterOperator == SCCM.Automation.Filter.FilterOperator.And;
        }

        /// <summary>
        /// Remove selected filter from the list
        /// </summary>
        private void OnRemoveFilter(object o)
        {
            // a filter: drop it; a type: drop the type with its filters
            var wrapper = SelectedTreeViewItem as FilterWrapper;
            // The filters are copied to a list first because they are removed from the same
            // collections inside the loop. A selected node drops all its filters; a selected
            // filter drops only entries equal to it.
            foreach (var filter in wrapper != null ? wrapper.FilterList.ToList() : m_allFilterList.Where(f => Equals(f, SelectedTreeViewItem)).ToList())
            {
                // Removes from the flat list and from every node so the lists stay in step.
                m_allFilterList.Remove(filter);
                foreach (var w in m_selectedFilterList)
                    w.FilterList.Remove(filter);
            }
            // A removed node also leaves SccmTypeList so the same type can be added again, and
            // removing it rebuilds AvailableFilterList.
            if (wrapper != null)
            {
                m_selectedFilterList.Remove(wrapper);
                SccmTypeList.RemoveAll(s => s.SccmType == wrapper.SccmType.SccmType);
            }
            // Preview and OK state follow the reduced flat list.
            GeneratePreview();
        }

        /// <summary>
        /// Load filter from ini file saved by Teleporter
        /// </summary>
        private void OnLoadFilter()
        {
            // Starts in the model's working directory and shows only .tpf files.
            var fd = new OpenFileDialog
            {
                InitialDirectory = SccmModel.WorkingDirectory,
                Title = "Select a filter to load",
                CheckPathExists = true,
                DefaultExt = ".tpf",
                Filter = FilterFileFilter,
                FilterIndex = 1
            };
            // If dialog is accepted
            if (fd.ShowDialog() == true)
                // Invoke the wait cursor method
                MessageStatus = SccmModel.RunSccmWebOperation(() =>
                {
                    // Long task like load settings
                    if (!SccmModel.LoadSettings(fd.FileName, LoadSettingsMode.LoadFromSccm))
                        throw new Exception(SccmModel.LastError.Message);
                    // If task on Loading Settings is successfully:
                    // Connect all object to this class to show the preview correct
                    OnClearFilter();
                    // Loaded filters replace the previous ones rather than merge, since
                    // OnClearFilter ran just before; a failed load throws before the old filters
                    // are cleared. Each filter's type is added first so AddFilter finds its node,
                    // and duplicate types and filters are skipped.
                    foreach (var filter in SccmModel.LoadFromSccmData.FilterTree.Filter)
                    {
                        AddSccmType(filter.SccmType.SccmType);
                        AddFilter(filter);
                    }
                });
        }

        /// <summary>
        /// Load the content the filters select from SCCM and close the dialog
        /// </summary>
        private void OnOk()
        {
            // The site query runs inside a stoppable action and the model's web operation wrapper,
            // whose result becomes the status message; setting DisplayContent also refreshes
            // ContentType.
            ContentControlViewModel.RunStoppableAction(Strings.Loading, Strings.LoadingdataFromSCCM, () => MessageStatus = SccmModel.RunSccmWebOperation(() => DisplayContent = SccmModel.GetSccmContent(m_allFilterList.ToList())));
            // Closes only when the model recorded no error, so a failed load keeps the dialog open
            // with its filters.
            if (SccmModel.LastError == null)
                Close();
        }

        /// <summary>
        /// Empty past filter and generate a new preview
        /// </summary>
        public void OnClearFilter()
        {
            // Clearing the nodes triggers the CollectionChanged handler, which empties
            // AvailableFilterList.
            m_selectedFilterList.Clear();
            m_allFilterList.Clear();
            SccmTypeList.Clear();
            SelectedFilter = null;
            // With no filters left the preview shows the prompt and OK is disabled.
            GeneratePreview();
        }

        /// <summary>
        /// Save current filter to ini file
        /// </summary>
        private void OnSaveFilter()
        {
            var sd = new SaveFileDialog
            {
                InitialDirectory = SccmModel.WorkingDirectory,
                Title = "Set filename",
                CheckPathExists = true,
                DefaultExt = ".tpf",
                Filter = FilterFileFilter,
                FilterIndex = 1
            };
            if (sd.ShowDialog() == true)
                //Invoke the wait cursor method
                MessageStatus = SccmModel.RunSccmWebOperation(() =>
                {
                    // SaveSettings takes only a file name and a mode, so the flat filter list is
                    // first copied into the model's filter tree.
                    SccmModel.LoadFromSccmData.FilterTree.Filter = m_allFilterList.ToList();
                    // A failed save throws with the model's last error message.
                    if (!SccmModel.SaveSettings(sd.FileName, WriteSettingsMode.Filter))
                        throw new Exception(SccmModel.LastError.Message);
                });
        }

        #endregion

        #region Events

        /// <summary>
        /// Event for loading dialog with dependencies
        /// </summary>
        public event EventHandler Closed
        {
            add => m_closed += value;
            remove => m_closed -= value;
        }

        #endregion

        #region Command Action

        /// <summary>
        /// Close the current window (load dialog)
        /// </summary>
        private void Close()
        {
            // Raised only when a handler is attached, with a null sender.
            if (m_closed != null) m_closed(null, EventArgs.Empty);
        }

        #endregion

        #region Nested type: FilterWrapper

        /// <summary>
        /// Extend SccmType class with a child list (filter list)
        /// </summary>
        [Serializable]
        [XmlInclude(typeof(SCCM.Automation.Filter.Filter))]
        public class FilterWrapper : INotifyPropertyChanged
        {
            [XmlIgnore]
            private bool m_isExpanded;
            private SccmType m_sccmType;
            private RadObservableCollection<SCCM.Automation.Filter.Filter> m_filterList;
            private PropertyChangedEventHandler m_propertyChanged;

            public SccmType SccmType
            {
                get => m_sccmType;
                set
                {
                    m_sccmType = value;
                    OnPropertyChanged();
                }
            }

            public RadObservableCollection<SCCM.Automation.Filter.Filter> FilterList
            {
                get => m_filterList;
                set
                {
                    m_filterList = value;
                    OnPropertyChanged();
                }
            }

            public bool IsExpanded
            {
                get => m_isExpanded;
                set
                {
                    // Raises PropertyChanged only when the value actually changes.
                    if (value.Equals(m_isExpanded)) return;
                    m_isExpanded = value;
                    OnPropertyChanged();
                }
            }

            #region ctor

            /// <summary>
            /// Leaves SccmType and FilterList null; only the other constructor creates the filter
            /// list. XmlSerializer needs a public parameterless constructor.
            /// </summary>
            public FilterWrapper()
            {
            }

            public FilterWrapper(SccmType sccmType)
            {
                m_sccmType = sccmType;
                m_filterList = new RadObservableCollection<SCCM.Automation.Filter.Filter>();
            }

            #endregion

            #region Events

            public event PropertyChangedEventHandler PropertyChanged
            {
                add => m_propertyChanged+= value;
                remove => m_propertyChanged-= value;
            }

            protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                // Reads the delegate once so the null check and the call use the same value.
                var handler = m_propertyChanged;
                if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
            }

            #endregion
        }

        #endregion
    }
}
