using Microsoft.Win32;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter.Core;
using weldeDor.sccmTeleporter.Model;
using weldeDor.sccmTeleporter.View.Dialogs;
using SCCM.Automation;
using SCCM.Automation.Filter;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace weldeDor.sccmTeleporter.View.Controls
{
    /// <summary>
    /// Represents the viewmodel of the ContentControl.
    /// </summary>
    public partial class ContentControlViewModel : BasicViewModel
    {
        #region private members
        private string m_fileFilter;
        private ContentItem m_selectedContentItem;
        private ContentControlMode m_controlMode;
        private ExportContentDialog m_exportContentDialog;
        private LoadFromSccmDialog m_loadFromSccmDialog;
        private bool m_isInfoPanelVisible;
        private bool m_isSccmOperationStateColumnVisible;
        /// <summary>
        /// Set only while a stoppable action runs; StopActionCommand invokes it and does nothing
        /// while it is null.
        /// </summary>
        private StopActionDelegate m_stopActionDelegate;
        /// <summary>
        /// True from key down to key up, so a held key with auto-repeat shows the information panel
        /// only once.
        /// </summary>
        private bool m_isGridKeyDown;
        private double m_contentTabHeight;
        private string m_infoPanelErrorText;
        /// <summary>
        /// Each pane has its own model and so its own SCCM connection.
        /// </summary>
        private readonly SccmModel m_sccmModel;
        private readonly ObservableCollection<ContentItem> m_contentList;
        private SccmConnectionData _sccmConnectionData;
        private ICommand m_loadFromFileCommand;
        private ICommand m_loadFromSccmCommand;
        private ICommand m_saveToFileCommand;
        private ICommand m_saveToSccmCommand;
        private ICommand m_addTabCommand;
        private ICommand m_removeTabCommand;
        private ICommand m_renameTabCommand;
        private ICommand m_connectCommand;
        private ICommand m_createNameFilterCommand;
        private ICommand m_closeInfoCommand;
        private readonly ICommand m_stopActionCommand;
        private readonly ICommand m_gridKeyDownCommand;
        private readonly ICommand m_gridKeyUpCommand;
        private readonly ICommand m_gridSelectionChangedCommand;
        private readonly ICommand m_exportlListExcelCommand;
        private readonly ICommand m_exportlListCsvCommand;
        private readonly ICommand m_contentTabSizeChangedCommand;
        private readonly ICommand m_filteredChangedCommand;

        #endregion
        #region properties
        /// <summary>
        /// Gets the serializer of content and filter files (the program's).
        /// </summary>
        private static Serializer Serializer => App.Serializer;

        /// <summary>
        /// Gets or sets the control mode.
        /// </summary>
        public ContentControlMode ControlMode
        { 
            get => m_controlMode;
            // The action visibilities and the mode string are computed from the mode, so they are
            // raised here together with it.
            set
            {
                m_controlMode = value;
                FirePropertyChanged();
                FirePropertyChanged(nameof(ImportActionsVisibility));
                FirePropertyChanged(nameof(ExportActionsVisibility));
                FirePropertyChanged(nameof(ControlModeString));
            }
        }
        public double ContentTabHeight
        {
            get => m_contentTabHeight;
            set
            {
                m_contentTabHeight = value;
                FirePropertyChanged();
            }
        }
        /// <summary>
        /// Gets or sets the infrmation on how the user wants to connect.
        /// </summary>
        public SccmConnectionData UsedSccmConnectionData
        {
            get => _sccmConnectionData;
            set
            {
                _sccmConnectionData = value;
                FirePropertyChanged();
            }
        }
        public SccmModel SccmModel => m_sccmModel;

        /// <summary>
        /// Gets the contents in the currently open tab.
        /// </summary>
        public ObservableCollection<ContentItem> ContentList => m_contentList;

        /// <summary>
        /// Gets or sets the currently selected <see cref="ContentItem"/>.
        /// </summary>
        public ContentItem SelectedContentItem
        {
            get => m_selectedContentItem;
            set
            {
                m_selectedContentItem = value;
                FirePropertyChanged();
            }
        }

        
        /// <summary>
        /// The image of the "connect to server" button.
        /// </summary>
        public string ConnectedButtonImage
        {
            // The connection properties read the model live but raise nothing themselves; after a
            // connect or disconnect they must be raised (see
            // FirePropertyChangedAndDoOtherStuffForSccmConnectionRelated).
            get
            {
                if (m_sccmModel.SccmManager.IsConnected)
                    return @"\View\Resources\Connected_Large.png";
                else
                    return @"\View\Resources\Connect_Large.png";
            }
        }

        /// <summary>
        /// The text of the "connect to server" button.
        /// </summary>
        public string ConnectedString
        {
            get
            {
                if (m_sccmModel.SccmManager.IsConnected)
                    return "Disconnect";
                else
                    return "Connect to SCCM Server";
            }
        }

        public FontWeight ConnectedStringFontWeight
        {
            get
            {
                if (m_sccmModel.SccmManager.IsConnected)
                    return FontWeights.Bold;
                else
                    return FontWeights.Normal;
            }
        }

        /// <summary>
        /// The tooltip for the "connect to server" button.
        /// </summary>
        public string ConnectedButtonTooltip
        {
            get
            {
                if (m_sccmModel.SccmManager.IsConnected)
                    return "Disconnect";
                else
                    return "Connect to SCCM Server";
            }
        }

        /// <summary>
        /// The current control and which actions are visible.
        /// </summary>
        public string ControlModeString => ControlMode.ToString();

        /// <summary>
        /// The current SCCM site code.
        /// </summary>
        public string SiteCode => m_sccmModel?.SccmManager?.SiteCode;
        
        /// <summary>
        /// The SCCM site server version.
        /// </summary>
        public string SiteVersion => m_sccmModel?.SccmManager?.SiteVersion;

        /// <summary>
        /// The SCCM server name.
        /// </summary>
        public string SiteServer => m_sccmModel?.SccmManager?.Server;

        /// <summary>
        /// The connected user.
        /// </summary>
        public string SiteServerConnectedUser => m_sccmModel?.SccmManager?.ConnectedUser;

        /// <summary>
        /// Visibility of the site server info panel.
        /// </summary>
        public Visibility SiteServerInfoVisibility
        {
            get
            {
                if (m_sccmModel.SccmManager.IsConnected)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Visibility of import buttons and actions.
        /// </summary>
        public Visibility ImportActionsVisibility
        {
            get 
            {
                if (m_controlMode == ContentControlMode.Import)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Visibility of export buttons and actions.
        /// </summary>
        public Visibility ExportActionsVisibility
        {
            get 
            {
                if (m_controlMode == ContentControlMode.Export)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// True if the Path column should be visible. (Applications)
        /// </summary>
        public bool IsPathColumnVisibible => m_exportContentDialog?.IsContentApplicationSelected == true;

        /// <summary>
        /// Gets or sets the visibility of the sccm operation state column.
        /// </summary>
        public bool IsSccmOperationStateColumnVisible
        {
            get => m_isSccmOperationStateColumnVisible;
            set
            {
                m_isSccmOperationStateColumnVisible = value;
                FirePropertyChanged();
            }
        }

        /// <summary>
        /// True if the Directory column should be visible. (Applications)
        /// </summary>
        public bool IsDirectoryColumnVisible => m_exportContentDialog?.IsContentApplicationSelected == true;

        /// <summary>
        /// Gets the export dialog of the pane (content to export, its settings and the export); shown when first needed and again after it was closed.
        /// </summary>
        private ExportContentDialog ExportContentDialog
        {
            // Even reading this property opens the dialog when none is open, as the export and
            // filter commands do.
            get
            {
                if (m_exportContentDialog == null)
                {
                    m_exportContentDialog = new ExportContentDialog { DataContext = new ExportContentDialogViewModel { SccmModel = m_sccmModel, ShowFileSelection = true, ContentControlViewModel = this }, Owner = Application.Current?.MainWindow };
                    // Clearing the field on close lets the next read build a new dialog; while
                    // none is open the field is null, which OnSaveToFile and the column properties
                    // test.
                    m_exportContentDialog.Closed += (sender, e) => m_exportContentDialog = null;
                    m_exportContentDialog.Show();
                }
                return m_exportContentDialog;
            }
        }

        /// <summary>
        /// Tabs can be closed only while the pane is connected.
        /// </summary>
        public bool IsCloseTabEnabled => m_sccmModel.IsConnected;

        public string InfoPanelErrorText
        {
            get => m_infoPanelErrorText;
            set
            {
                m_infoPanelErrorText = value;
                FirePropertyChanged();
            }
        }
        public bool IsInfoPanelVisible
        {
            get => m_isInfoPanelVisible;
            set
            {
                m_isInfoPanelVisible = value;
                FirePropertyChanged();
            }
        }
        #endregion
        #region commands
        /// <summary>
        /// Gets the command to load content from file.
        /// </summary>
        public ICommand LoadFromFileCommand
        {
            get => m_loadFromFileCommand;
            private set { }
        }
        /// <summary>
        /// Gets the command to load content from SCCM.
        /// </summary>
        public ICommand LoadFromSccmCommand
        {
            get => m_loadFromSccmCommand;
            private set { }
        }
        /// <summary>
        /// Gets the command to save content to a file.
        /// </summary>
        public ICommand SaveToFileCommand
        {
            get => m_saveToFileCommand;
            private set { }
        }
        /// <summary>
        /// Gets the command to save content to SCCM.
        /// </summary>
        public ICommand SaveToSccmCommand
        {
            get => m_saveToSccmCommand;
            private set { }
        }
        /// <summary>
        /// Gets the command to add a new tab to the content control.
        /// </summary>
        public ICommand AddTabCommand
        {
            get => m_addTabCommand;
            private set { }
        }
        /// <summary>
        /// Gets the command to remove a tab from the content control.
        /// </summary>
        public ICommand RemoveTabCommand
        {
            get => m_removeTabCommand;
            private set { }
        }
        /// <summary>
        /// Gets the command to rename a tab from the content control.
        /// </summary>
        public ICommand RenameTabCommand
        {
            get => m_renameTabCommand;
            private set { }
        }
        /// <summary>
        /// Gets the commadn to connect to SCCM.
        /// </summary>
        public ICommand ConnectButtonCommand
        {
            get => m_connectCommand;
            private set { }
        }
        /// <summary>
        /// Gets the command to create a name filter.
        /// </summary>
        public ICommand CreateNameFilterCommand
        {
            get => m_createNameFilterCommand;
            private set { }
        }
        /// <summary>
        /// Gets the command to close a info panel.
        /// </summary>
        public ICommand CloseInfoCommand
        {
            get => m_closeInfoCommand;
            private set { }
        }
      
        public ICommand StopActionCommand => m_stopActionCommand;

        public ICommand GridKeyDownCommand => m_gridKeyDownCommand;
        public ICommand GridKeyUpCommand => m_gridKeyUpCommand;
        public ICommand GridSelectionChangedCommand => m_gridSelectionChangedCommand;
        public ICommand ExportListExcelCommand => m_exportlListExcelCommand;
        public ICommand ExportListCsvCommand => m_exportlListCsvCommand;
        public ICommand ContentTabSizeChangedCommand => m_contentTabSizeChangedCommand;
        public ICommand FilteredChangedCommand => m_filteredChangedCommand;
        #endregion
        /// <summary>
        /// Creates a new <see cref="ContentControlViewModel"/> instance.
        /// </summary>
        public ContentControlViewModel()
        {
            m_loadFromFileCommand = new DelegateCommand(a => OnLoadFromFile());
            m_loadFromSccmCommand = new DelegateCommand(a => OnLoadFromSccm());
            m_saveToFileCommand = new DelegateCommand(a => OnSaveToFile());
            m_saveToSccmCommand = new DelegateCommand(a => OnSaveToSccm());
            m_addTabCommand = new DelegateCommand(a => OnAddTab());
            m_removeTabCommand = new DelegateCommand(OnRemoveTab);
            m_renameTabCommand = new DelegateCommand(OnRenameTab);
            m_connectCommand = new DelegateCommand(a => OnConnectButton());
            m_createNameFilterCommand = new DelegateCommand(a => OnCreateNameFilter());
            m_closeInfoCommand = new DelegateCommand(o => IsInfoPanelVisible = false);
            m_stopActionCommand = new DelegateCommand(a => OnStopActionCommand());
            m_gridKeyDownCommand = new DelegateCommand(OnGridKeyDown);
            m_gridKeyUpCommand = new DelegateCommand(a => OnGridKeyUp());
            m_gridSelectionChangedCommand = new DelegateCommand(OnGridSelectionChanged);
            m_exportlListExcelCommand = new DelegateCommand(OnExportlListExcel);
            m_exportlListCsvCommand = new DelegateCommand(OnExportlListCsv);
            m_contentTabSizeChangedCommand = new DelegateCommand(OnContentTabSizeChanged);
            m_filteredChangedCommand = new DelegateCommand(OnFilteredChanged);

            m_sccmModel = new SccmModel();
            m_contentList = new ObservableCollection<ContentItem>();

            // Adding or removing a tab raises ContentList itself, so bindings to the whole list
            // refresh.
            ContentList.CollectionChanged += (o,a) => FirePropertyChanged(nameof(ContentList));

            FirePropertyChanged(nameof(ContentList));
            FirePropertyChanged(nameof(ConnectedButtonImage));
            FirePropertyChanged(nameof(ConnectedButtonTooltip));
            FirePropertyChanged(nameof(ConnectedStringFontWeight));
            FirePropertyChanged(nameof(ConnectedString));
        }

        #region command callbacks

        public void OnFilteredChanged(object o)
        {
            // The Path column's visibility is read from the export dialog, so it is raised again
            // whenever the grid's filter changes.
            FirePropertyChanged(nameof(IsPathColumnVisibible));
        }
        /// <summary>
        /// Is called when the <see cref="AddTabCommand"/> is being executed.
        /// </summary>
        public void OnAddTab()
        {
            // display a prompt and ask for the name.
            var prompt = new PromptDialog("Tab Name", "Please enter a name for the tab.");

            // callback called when the prompt window is closed.
            prompt.Closed += OnPromptAddTabClosed;

            prompt.ShowDialog();
        }

        private void OnPromptAddTabClosed(object sender, WindowClosedEventArgs e)
        {
            // Cancelling or closing the prompt adds no tab.
            if (((PromptDialog)sender).PromptResult != DialogResult.OK)
                return;

            // construct a name for the new tab.
            string header = string.IsNullOrWhiteSpace(((PromptDialog)sender).TextValue) == false ? ((PromptDialog)sender).TextValue : $"{Strings.Content} {ContentList.Count + 1}";

            // A blank name becomes "Content N" with N one more than the tab count: with 2 tabs,
            // "Content 3"; after a tab was removed a number can repeat.
            ContentList.Add(new ContentItem(header, ContentItemType.Unknown));
        }
        /// <summary>
        /// Is called when the <see cref="RemoveTabCommand"/> is being executed.
        /// </summary>
        private void OnRemoveTab(object o)
        {
            if (o is ContentItem contentItem)
            {
                // An item that is not one of this pane's tabs is ignored.
                if (ContentList.IndexOf(contentItem) == -1)
                    return;

                ContentList.Remove(contentItem);
            }
        }

        /// <summary>
        /// Is called when the <see cref="RenameTabCommand"/> is being executed.
        /// </summary>
        private void OnRenameTab(object o)
        {
            if (o is ContentItem contentItem)
            {
                if (ContentList.IndexOf(contentItem) == -1)
                    return;

                var prompt = new PromptDialog(Strings.Tab, Strings.PleaseEnterTabName);

                prompt.Closed += (sender, e) =>
                {
                    // Unlike adding a tab, a blank name is taken as entered.
                    if (((PromptDialog)sender).PromptResult == DialogResult.OK)
                        contentItem.HeaderName = ((PromptDialog)sender).TextValue;
                };

                prompt.ShowDialog();
            }
        }

        /// <summary>
        /// Is called when the <see cref="LoadFromFileCommand"/> is being executed.
        /// </summary>
        private void OnLoadFromFile()
        {
            // the import pane loads into its selected tab: nothing to do without one
            if (ControlMode == ContentControlMode.Import && SelectedContentItem == null)
                return;

            // Only one file of the program's .smc type can be picked.
            var fd = new OpenFileDialog() { FileName = "my-content", Filter = @"SCCMTeleporter files (*.smc)|*.smc", FilterIndex = 1, RestoreDirectory = true, Multiselect = false};

            // At this point Windows is in charge and our app will pause.
            if (fd.ShowDialog() != true)
                return;

            ContentItem contentItem;
            // Now we are back
            switch (ControlMode)
            {
                case ContentControlMode.Import:
                    // LoadContent returns null for a file it cannot read; the tab then shows an
                    // error and keeps its content.
                    contentItem = Serializer.LoadContent(fd.FileName, ContentControlMode.Import);

                    if (contentItem != null)
                    {
                        SelectedContentItem.ImportMessage.PendingMessage = $"{Strings.Loading} {Strings.SelectedContent} {Strings.FromFile}";
                        SelectedContentItem.CallFasterDataNotification(() => SelectedContentItem.ReplaceImportContent(contentItem.Content, contentItem.SourcePath, contentItem.Type));

                        if (SelectedContentItem.ImportContent.Any())
                        {
                            // Only a load that brought content marks the export message as
                            // pending.
                            SelectedContentItem.ExportMessage.IsPendingOrError = true;
                            SelectedContentItem.ImportMessage.PendingMessage = $"{SelectedContentItem.ImportContent.Count} {Strings.Load} {Strings.SelectedContent} {Strings.FromFile}";
                        }
                        else
                            SelectedContentItem.ImportMessage.PendingMessage = $"{Strings.NoContentPack}";

                        // Filters are built from the loaded content, also when there is none.
                        SelectedContentItem.CallFasterDataNotification(() => SelectedContentItem.CreateFilters(SelectedContentItem.ImportContent.ToList()));

                    }
                    else
                        SelectedContentItem.ImportMessage.ErrorMessage = $"{Strings.InvalidContentPack}";

                    break;
                case ContentControlMode.Export:
                    // The export pane loads into the export dialog, which opens if needed; its
                    // tabs stay unchanged.
                    contentItem = Serializer.LoadContent(fd.FileName, ContentControlMode.Export);

                    if (contentItem != null)
                        ExportContentDialog.LoadContentWrapperDataAsync(contentItem.Content.ToList());
                    else
                        InfoPanelErrorText = $"{Strings.InvalidContentPack}";
                    
                    break;
                // Loading needs the pane's mode set to Import or Export; None throws.
                case ContentControlMode.None:
                default:
                    throw new NotSupportedException($"{Strings.InvalidContentControlMode}.{nameof(ContentControlMode)}:{ControlMode}");
            }
        }

        /// <summary>
        /// Is called when the <see cref="LoadFromSccmCommand"/> is being executed.
        /// </summary>
        private void OnLoadFromSccm()
        {
            // the import pane loads into its selected tab: nothing to do without one
            if (ControlMode == ContentControlMode.Import && SelectedContentItem == null)
                return;

            // Connects only if not yet connected; if the user cancels, the model stays
            // disconnected and the error branch below reports it.
            ShowConnectDialog();

            if (m_sccmModel.IsConnected)
            {
                LoadFromSccmDialogViewModel loadFromSccmDialogViewModel = null;

                switch (ControlMode)
                {
                    case ContentControlMode.Import:
                        SelectedContentItem.ImportMessage.PendingMessage = Strings.LoadingdataFromSCCM;
                        
                        // gets the basic data from the sccm server.
                        loadFromSccmDialogViewModel = LoadContentFromSccm();

                        // A cancelled load dialog empties the tab's import content and shows an
                        // error on the tab.
                        if (loadFromSccmDialogViewModel == null)
                        {
                            SelectedContentItem.CallFasterDataNotification(() => SelectedContentItem.ReplaceImportContent(new List<SccmDataWrapper>(), null, ContentItemType.Unknown));
                            SelectedContentItem.ImportMessage.ErrorMessage = Strings.UnableToLoadDataFromSCCM;
                        }
                        else
                        {
                            SelectedContentItem.CallFasterDataNotification(() => SelectedContentItem.ReplaceImportContent(loadFromSccmDialogViewModel.DisplayContent, loadFromSccmDialogViewModel.SourcePath, loadFromSccmDialogViewModel.ContentType));

                            if (SelectedContentItem.ImportContent.Any())
                            {
                                SelectedContentItem.ExportMessage.IsPendingOrError = true;

                                SelectedContentItem.ImportMessage.PendingMessage = $"{SelectedContentItem.ImportContent.Count} {Strings.Load} {Strings.SelectedContent} {Strings.FromSCCM}";
                            }
                            else
                            {
                                SelectedContentItem.ImportMessage.PendingMessage = Strings.NoContentAvailableSccm;
                            }

                            SelectedContentItem.CallFasterDataNotification(() => SelectedContentItem.CreateFilters(SelectedContentItem.ImportContent.ToList()));
                        }
                        
                        break;
                    case ContentControlMode.Export:
                        // The export pane has no selected tab to report on, so its progress goes
                        // to the info panel text.
                        InfoPanelErrorText = $"{Strings.LoadingdataFromSCCM}";

                        // gets the basic data from the sccm server.
                        loadFromSccmDialogViewModel = LoadContentFromSccm();

                        if (loadFromSccmDialogViewModel != null)
                            ExportContentDialog.LoadContentWrapperDataAsync(loadFromSccmDialogViewModel.DisplayContent.ToList());
                        else
                            InfoPanelErrorText = $"{Strings.NoContentAvailableSccm}";
                        
                        break;
                    case ContentControlMode.None:
                    default:
                        throw new NotSupportedException($"{Strings.InvalidContentControlMode}.{nameof(ContentControlMode)}:{ControlMode}");
                }
            }
            else
            {
                // Without a selected tab the message goes to the info panel instead.
                if (SelectedContentItem != null)
                    SelectedContentItem.ImportMessage.ErrorMessage = $"{Strings.ConnectionMustBe}: {Strings.MadeForContentTab}";
                else
                    InfoPanelErrorText = $"{Strings.ConnectionMustBe}: {Strings.MadeForContentTab}";
            }
        }
        /// <summary>
        /// Is called when the <see cref="SaveToFileCommand"/> is being executed.
        /// </summary>
        private void OnSaveToFile()
        {
            // the content of the export dialog, else of the tab
            var copyContentItem = m_exportContentDialog?.ExportDataPackageContent.ContentItem ?? SelectedContentItem;
            // Neither an open export dialog nor a selected tab: there is nothing to save.
            if (copyContentItem == null)
                return;
            // The save dialog is owned by the export dialog while it is open, so it shows above
            // it.
            var sd = new SaveFileDialog() { FileName = "my-content.smc", Filter = @"SCCMTeleporter files (*.smc)|*.smc", FilterIndex = 1, RestoreDirectory = true, };

            // At this point Windows is in charge and our app will pause.
            if (sd.ShowDialog(m_exportContentDialog ?? Application.Current?.MainWindow) != true)
                return;
            var progressViewModel = new ProgressViewModel(Strings.Saving, $"{Strings.PreparingContent}...");
            ProgressDialog progressDialog = new ProgressDialog(progressViewModel);

            // Scheduled on the UI thread, where it runs once the modal progress dialog below
            // starts its loop; no one keeps the token's source, so the resolve cannot be
            // cancelled.
            Task.Factory.StartNew(() => m_sccmModel.ResolveCollectionIncludeExcludeRelations(m_sccmModel.SccmManager.SiteCode, copyContentItem, false), new CancellationTokenSource().Token, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext()).ContinueWith(t =>
            {
                // nothing is saved if resolving the relations failed
                var isSaved = !t.IsFaulted && Serializer.SaveContent(copyContentItem, sd.FileName, m_sccmModel);

                // Closing the progress dialog ends its ShowDialog below, only after the content
                // was saved or failed.
                progressDialog.Close();

                // A failed resolve reports its base exception; if only SaveContent returned false,
                // the model's LastError is shown.
                MessageDialog messageDialog = new MessageDialog(DialogResult.OK, Strings.Save, isSaved ? $"{Strings.Save} {Strings.CompletedSuccessful}!{Environment.NewLine}{Environment.NewLine}{new System.IO.FileInfo(sd.FileName).FullName}" : (t.Exception?.GetBaseException() ?? m_sccmModel.LastError).Message);

                messageDialog.ShowDialog();
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // Blocks while the dispatcher runs the task and its continuation; the continuation's
            // Close ends it.
            progressDialog.ShowDialog();
           
        }
        /// <summary>
        /// Is called when the <see cref="SaveToSccmCommand"/> is being executed.
        /// </summary>
        private void OnSaveToSccm()
        {
            // do nothing if the tab has no content
            if (SelectedContentItem == null || !SelectedContentItem.ItemList.Any())
                return;

            // the import (its folder and collection pickers too) needs the target site: connect first, as loading from SCCM does.
            ShowConnectDialog();
            // If the connect dialog was cancelled nothing is imported.
            if (!m_sccmModel.IsConnected)
                return;

            // the import dialog shows the content with the site's last import settings and imports it into the connected site.
            var importContentDialogViewModel = new ImportContentDialogViewModel();
            importContentDialogViewModel.SetContent(SelectedContentItem);
            importContentDialogViewModel.SccmModel = m_sccmModel;
            importContentDialogViewModel.ContentControlViewModel = this;
            importContentDialogViewModel.ShowSummary();
            var importContentDialog = new ImportContentDialog { DataContext = importContentDialogViewModel, Owner = Application.Current?.MainWindow };
            // When the view model reports it is closed, the window is closed, which ends the
            // ShowDialog below.
            importContentDialogViewModel.Closed += (s, e) => importContentDialog.Close();

            // at this point the dialog is closed; the lines show their import state.
            importContentDialog.ShowDialog();
            // The state column is shown after any import dialog, also one that was cancelled.
            IsSccmOperationStateColumnVisible = true;
        }

        /// <summary>
        /// Is called when the <see cref="ConnectButtonCommand"/> is being executed.
        /// </summary>
        private void OnConnectButton()
        {
            // the button says Disconnect while the pane is connected.
            if (m_sccmModel.IsConnected)
                m_sccmModel.Disconnect();
            else
                ShowConnectDialog();

            // Same list as FirePropertyChangedAndDoOtherStuffForSccmConnectionRelated but without
            // its clean-up, raised after both connect and disconnect.
            FirePropertyChanged(nameof(SiteCode));
            FirePropertyChanged(nameof(SiteServerInfoVisibility));
            FirePropertyChanged(nameof(SiteVersion));
            FirePropertyChanged(nameof(SiteServer));
            FirePropertyChanged(nameof(SiteServerConnectedUser));
            FirePropertyChanged(nameof(IsCloseTabEnabled));
            FirePropertyChanged(nameof(ConnectedButtonImage));
            FirePropertyChanged(nameof(ConnectedButtonTooltip));
            FirePropertyChanged(nameof(ConnectedStringFontWeight));
            FirePropertyChanged(nameof(ConnectedString));
        }

        private void OnContentTabSizeChanged(object obj)
        {
            FirePropertyChanged(nameof(ContentTabHeight));
        }

        private void OnGridKeyDown(object obj)
        {
            // Auto-repeat sends key down again and again; the flag lets only the first one show
            // the panel.
            if (m_isGridKeyDown == false)
            {
                IsInfoPanelVisible = true;
                m_isGridKeyDown = true;
            }
        }

        private void OnGridKeyUp()
        {
            m_isGridKeyDown = false;
        }

        private void OnExportlListExcel(object obj)
        {
            OnExportList(ExportContentDialog.ExportGridView, "Export SCCM-teleporter List");
        }

        private void OnExportlListCsv(object obj)
        {
            // Reading ExportContentDialog opens the dialog if none is open, so the grid exported
            // is always that dialog's.
            ExportContentDialog.ExportGridView.ExportToCsv("Export SCCM-teleporter List", true, true);
        }

        private void OnExportList(RadGridView gridView, string identifier)
        {
            var cancellationTokenSource = new CancellationTokenSource();
            // The delegate is kept so the pane's Stop can cancel; the token only stops the task
            // from starting, not an export already running.
            var progressViewModel = new ProgressViewModel(Strings.Export, Strings.ResolvingRelations, m_stopActionDelegate = delegate { CancelAction(cancellationTokenSource); });

            var progressDialog = new ProgressDialog(progressViewModel);

            // Runs on the UI thread, as grid calls must, once the modal dialog below keeps the
            // dispatcher going.
            Task.Factory.StartNew(() =>
            {
                progressViewModel.Message = $"{Strings.Exporting} {Strings.SelectedContent}";

                // With more than one data line selected only the selection is exported; otherwise
                // the whole grid.
                if (gridView.SelectedItems.Count > 1 && gridView.SelectedItems.OfType<SccmDataWrapper>().Any())
                    OnGridSelectionChanged(gridView);
                else
                    gridView.ExportToExcelML(identifier, false, true);
            }, cancellationTokenSource.Token, TaskCreationOptions.None,TaskScheduler.FromCurrentSynchronizationContext()).ContinueWith(t =>
            {
                // Cleared so Stop does nothing once the export has ended.
                m_stopActionDelegate = null;
                progressDialog.Close();
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // at this point the dialog is closed.
            progressDialog.ShowDialog();
        }
        /// <summary>
        /// Exports only the selected lines: ExportToExcelML writes only filtered lines, so the grid
        /// is filtered to the selection's IDs, exported, then set back. GridSelectionChangedCommand
        /// runs this too.
        /// </summary>
        private void OnGridSelectionChanged(object obj)
        {
            // The parameter must be a RadGridView; anything else throws an InvalidCastException.
            var gridView = (RadGridView)obj;
            var gridViewRestoreHidden = new List<Telerik.Windows.Controls.GridViewColumn>();
            var gridViewRestoreBindings = new Dictionary<GridViewDataColumn, Binding>();

            // 1. unhide all hidden columns temporarily
            foreach (var column in gridView.Columns.Where(x => x.IsVisible == false))
            {
                // Hidden columns are shown so they are in the export; they are hidden again after
                // it.
                column.IsVisible = true;
                gridViewRestoreHidden.Add(column);
            }

            // 2. seek CollectionId and filter it to the selected Ones. ( gridView.ExportToExcelML() will export only filtered lines.
            var collectionColumn = gridView.Columns.OfType<GridViewDataColumn>().FirstOrDefault(x => x.Header.ToString().Equals("CollectionID"));
            // Found by exact header text; the binding is pointed at the SCCM object's ID so the
            // values added to the filter are that ID.
            if (collectionColumn != null)
            {
                // The old binding is kept to be put back after the export.
                gridViewRestoreBindings.Add(collectionColumn, collectionColumn.DataMemberBinding);
                collectionColumn.DataMemberBinding = new Binding("SCCMObject.CollectionID");
                
                foreach (var selectedItem in gridView.SelectedItems)
                    collectionColumn.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(collectionColumn.GetValueForItem(selectedItem));
            }

            // 2.1 seek PackageId and/or PackageID and filter it to the selected Ones. ( gridView.ExportToExcelML() will export only filtered lines.
            var packageColumn = gridView.Columns.OfType<GridViewDataColumn>().FirstOrDefault(x => x.Header.ToString().Equals("PackageID") || x.Header.ToString().Equals("PackageId"));
            // Both spellings of the package ID header are matched.
            if (packageColumn != null)
            {
                gridViewRestoreBindings.Add(packageColumn, packageColumn.DataMemberBinding);
                packageColumn.DataMemberBinding = new Binding("SCCMObject.PackageID");

                foreach (var selectedItem in gridView.SelectedItems)
                    packageColumn.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(packageColumn.GetValueForItem(selectedItem));
            }

            // 2.2 seek for ModelName and filter it to the selected Ones. ( gridView.ExportToExcelML() will export only filtered lines.
            var modelColumn = gridView.Columns.OfType<GridViewDataColumn>().FirstOrDefault(x => x.Header.ToString().Equals("ModelName"));
            if (modelColumn != null)
            {
                gridViewRestoreBindings.Add(modelColumn, modelColumn.DataMemberBinding);
                modelColumn.DataMemberBinding = new Binding("SCCMObject.ModelName");

                foreach (var selectedItem in gridView.SelectedItems)
                    modelColumn.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(modelColumn.GetValueForItem(selectedItem));
            }

            // 3. seek ContentId and filter it to the selected Ones. ( gridView.ExportToExcelML() will export only filtered lines.
            var contentColumn = gridView.Columns.FirstOrDefault(x => x.Header.ToString().Equals("ContentID"));
            // The ContentID column keeps its own binding; its values are filtered as shown.
            if (contentColumn != null)
            {
                foreach (var selectedItem in gridView.SelectedItems)
                    contentColumn.ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(contentColumn.GetValueForItem(selectedItem));
            }

            // 4. export the filtered items. This way Only the Items selected in the GridView will be exported and extracted!
            gridView.ExportToExcelML("Exporting Selection", false, true);

            // 5. unhide all hidden columns that were hidden before we started.
            foreach (var column in gridViewRestoreHidden)
                column.IsVisible = false;

            // 6. remove the filters of the selection and restore the bindings changed above, so the grid shows all lines again.
            foreach (var column in new Telerik.Windows.Controls.GridViewColumn[] { collectionColumn, packageColumn, modelColumn, contentColumn }.Where(x => x != null))
                foreach (var selectedItem in gridView.SelectedItems)
                    column.ColumnFilterDescriptor.DistinctFilter.RemoveDistinctValue(column.GetValueForItem(selectedItem));
            // Bindings are put back only after the filter values are removed, so GetValueForItem
            // read the same property when removing as when adding.
            foreach (var binding in gridViewRestoreBindings)
                binding.Key.DataMemberBinding = binding.Value;
        }
        


        /// <summary>
        /// Writes a .sf filter file from the marked lines of the export dialog, opening it if none
        /// is open; without selected content the file gets an empty list.
        /// </summary>
        private void OnCreateNameFilter()
        {
            var filterList = new List<Filter>();

            if (ExportContentDialog.HasSelectedContent)
            {
                // Create Filter
                foreach (var SccmWrapperItem in CollectionViewUtilities.GetMarkedContent(ExportContentDialog.ExportDataPackageContent.CollectionViewSource.View.SourceCollection as ContentItem, null))
                {
                    // the kind of content of the line
                    var contentControl = new UserInterfaceItems.ContentControlView(ContentItem.GetContentItemType(new[] { SccmWrapperItem }));

                    // Lines without a display name, ignored on import or not marked for export get
                    // no filter.
                    if (string.IsNullOrEmpty(SccmWrapperItem.DisplayName))
                        continue;

                    if (SccmWrapperItem.ImportState == ImportState.Ignore)
                        continue;

                    if (SccmWrapperItem.ExportState == ExportState.NotMarked)
                        continue;

                    var filter = new Filter();

                    // If any property of the line holds "=", each property becomes a filter joined
                    // by And: "Name = App1" and "Version = 2" give Name App1 and Version 2. Max
                    // throws on a line without properties.
                    if (SccmWrapperItem.ContentProperty.Max(
                            c => c.ContentName.Split('=').Length - 1) > 0)
                    {
                        var line = 0;

                        foreach (var contentProperty in SccmWrapperItem.ContentProperty)
                        {
                            filter = new Filter();
                            // The counter restarts for each line, so the first filter of every
                            // line has no connector.
                            filter.Connector = line == 0 ? Connector.None : Connector.And;
                            // a property without "=" is the name
                            filter.PropertyName = contentProperty.ContentName.IndexOf('=') < 0 ? $"{Strings.Name}" :
                                contentProperty.ContentName
                                    .Substring(0, contentProperty.ContentName.IndexOf('=')).Trim();
                            // The value is the trimmed text after the first "="; without "="
                            // IndexOf gives -1, so the whole text is taken.
                            filter.TestValue =
                                contentProperty.ContentName
                                    .Substring(contentProperty.ContentName.IndexOf('=') + 1).Trim();
                            filter.FilterText = string.Empty;

                            filterList.Add(filter);

                            line++;
                        }
                    }
                    else
                    {
                        #region filter Type
                        // Otherwise one filter on the first property: Name for applications,
                        // deployments, packages, collections and task sequences, DisplayName for
                        // the four kinds listed next; any other kind is left to the model.
                        if (contentControl
                                .IsApplicationVisible ||
                            contentControl
                                .IsDeploymentVisible ||
                            contentControl
                                .IsPackageVisible)
                        {
                            filter.Connector = Connector.None;
                            filter.PropertyName = $"{Strings.Name}";
                            filter.TestValue = SccmWrapperItem.ContentProperty.First().ContentName;
                            filter.FilterText = string.Empty;

                            filterList.Add(filter);
                        }
                        else if (contentControl
                            .IsDisplayGroupVisible ||
                                 contentControl
                                     .IsEnvironmentVisible ||
                                 contentControl
                                     .IsPrinterVisible ||
                                 contentControl
                                     .IsSecurityVisible)
                        {
                            filter.Connector = Connector.None;
                            filter.PropertyName = $"{Strings.DisplayName}";
                            filter.TestValue = SccmWrapperItem.ContentProperty.First().ContentName;
                            filter.FilterText = string.Empty;

                            filterList.Add(filter);

                        }
                        else if (contentControl
                            .IsCollectionVisible ||
                                 contentControl
                                     .IsTaskSequenceVisible)
                        {
                            filter.Connector = Connector.None;
                            filter.PropertyName = $"{Strings.Name}";
                            filter.TestValue = SccmWrapperItem.ContentProperty.First().ContentName;
                            filter.FilterText = string.Empty;

                            filterList.Add(filter);
                        }
                        else
                        {
                            filterList.AddRange(m_sccmModel.CreateNameFilter(new[] { SccmWrapperItem }));
                        }
                        #endregion
                    }
                }
            }

            var sd = new SaveFileDialog
            {
                FileName = "my-filter",
                Filter = @"SCCMTeleporter filter files (*.sf)|*.sf",
                FilterIndex = 1,
                RestoreDirectory = true
            };

            // At this point Windows is in charge and our app will pause.
            if (sd.ShowDialog() != true)
                return;

            // Written also when the list is empty.
            App.Serializer.SaveFilter(filterList, sd.FileName);
        }

        private void OnStopActionCommand()
        {
            m_stopActionDelegate?.Invoke();
        }

        #endregion
        #region private methods

        private void ShowConnectDialog()
        {
            // No dialog when already connected; callers read IsConnected afterwards to learn
            // whether a connection exists.
            if (m_sccmModel.IsConnected)
                return;

            // display the connect dialog (it connects the model and updates this pane before it closes).
            var connectDialog = new ConnectToSccmDialog { ViewModel = { SccmModel = m_sccmModel, ContentControlViewModel = this } };

            connectDialog.ShowDialog();
        }

        /// <summary>
        /// Shows the load dialog over the pane's model; returns its view model with the loaded content, null if canceled.
        /// </summary>
        private LoadFromSccmDialogViewModel LoadContentFromSccm()
        {
            var loadFromSccmDialogViewModel = new LoadFromSccmDialogViewModel { ContentControlViewModel = this, SccmModel = m_sccmModel };
            // Kept in a field so the Closed handler can reach the dialog.
            m_loadFromSccmDialog = new LoadFromSccmDialog { DataContext = loadFromSccmDialogViewModel, Owner = Application.Current?.MainWindow };

            // the view model closes the dialog when the content is loaded
            loadFromSccmDialogViewModel.Closed += (sender, e) => m_loadFromSccmDialog.DialogResult = true;

            return m_loadFromSccmDialog.ShowDialog() == true ? loadFromSccmDialogViewModel : null;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Shows the connection state of the model after the connect dialog connected it.
        /// </summary>
        public void UpdateSccmModel(SccmModel sccmModel)
        {
            // Only this pane's own model updates it; another pane's model is ignored.
            if (sccmModel == m_sccmModel)
                FirePropertyChangedAndDoOtherStuffForSccmConnectionRelated();
        }

        public void CancelAction(CancellationTokenSource tokenSource)
        {
            // callback if the user selects to terminate the timeout.
            if (tokenSource.IsCancellationRequested == false)
                tokenSource.Cancel();
        }

        /// <summary>
        /// Runs a long action of the pane's model (load, export, import) under the progress dialog: the pane's Stop and the dialog's Cancel ask the
        /// model to stop (it checks before each object), the model's progress messages show in the dialog while the dispatcher does its work.
        /// </summary>
        public void RunStoppableAction(string title, string message, Action action)
        {
            var cancellationTokenSource = new CancellationTokenSource();
            // The same delegate serves the pane's Stop command and the dialog's Cancel.
            var progressViewModel = new ProgressViewModel(title, message, m_stopActionDelegate = delegate { CancelAction(cancellationTokenSource); });
            var progressDialog = new ProgressDialog(progressViewModel);
            m_sccmModel.StopToken = cancellationTokenSource.Token;
            // The action runs on the UI thread, so DoEvents is needed for the dialog to show each
            // message.
            m_sccmModel.Progress = m => { progressViewModel.Message = m; DispatcherHelper.DoEvents(); };

            // Queued on the UI thread until the modal dialog below runs its loop; the task gets no
            // token, so a stop never skips the action and the model checks StopToken itself.
            var task = Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());
            task.ContinueWith(t =>
            {
                // Reset so later model calls are neither stopped by this token nor report into a
                // closed dialog.
                m_stopActionDelegate = null;
                m_sccmModel.StopToken = CancellationToken.None;
                m_sccmModel.Progress = null;
                progressDialog.Close();
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // at this point the action has ended and the dialog is closed.
            progressDialog.ShowDialog();
            // The action's first exception is rethrown to the caller after the dialog has closed,
            // with this line's stack trace.
            if (task.IsFaulted)
                throw task.Exception.InnerException;
        }
        #endregion
        /// <summary>
        /// Called after a connect or disconnect: raises every property that reads the connection,
        /// then clears the manager's check area and disposes an open export dialog's content.
        /// </summary>
        public void FirePropertyChangedAndDoOtherStuffForSccmConnectionRelated()
        {
            FirePropertyChanged(nameof(SiteCode));
            FirePropertyChanged(nameof(SiteServerInfoVisibility));
            FirePropertyChanged(nameof(SiteVersion));
            FirePropertyChanged(nameof(SiteServer));
            FirePropertyChanged(nameof(SiteServerConnectedUser));
            FirePropertyChanged(nameof(IsCloseTabEnabled));
            FirePropertyChanged(nameof(ConnectedButtonImage));
            FirePropertyChanged(nameof(ConnectedButtonTooltip));
            FirePropertyChanged(nameof(ConnectedStringFontWeight));
            FirePropertyChanged(nameof(ConnectedString));

            SccmModel.SccmManager.CleanUpCheckArea();
            m_exportContentDialog?.ExportDataPackageContent?.Dispose();
        }
    }
}
