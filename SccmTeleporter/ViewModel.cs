/*
 * Main-window view model: it owns the export (left) and import (right) pane view models, the log
 * list with its per-level counts, and the commands bound to the menu and window events. When the
 * window is initialized it restores theme, language, tabs and window layout from the user
 * settings, then on the dispatcher's idle auto-connects the panes and fades the splash screen out
 * with a timer. Log messages from the SCCM library and FuncLib arrive through events, possibly
 * from other threads, and are marshalled to the UI thread. When the window is closing it writes
 * tabs, connections and layout back to the settings and saves them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using FuncLib;
using SCCM.Automation;
using SCCM.Automation.ConfigurationManagerConnector;
using SCCM.Automation.Logging;
using SCCM.Automation.UserSettings;
using SCCMTeleporter.Properties;
using weldeDor.sccmTeleporter.Common;
using weldeDor.sccmTeleporter.Log;
using weldeDor.sccmTeleporter.Model.Translation;
using weldeDor.sccmTeleporter.View.Controls;
using weldeDor.sccmTeleporter.View.Dialogs;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter.Model;

namespace weldeDor.sccmTeleporter
{
    public class ViewModel : BasicViewModel
    {
        private bool m_isCloseCanceled;
        /// <summary>
        /// Bound to the log view; it may only be changed on the UI thread, which AddLogMessage
        /// ensures.
        /// </summary>
        private readonly ObservableCollection<LogMessage> logList = new ObservableCollection<LogMessage>();
        private readonly ObservableCollection<LogMessage> m_logListSelectedItems = new ObservableCollection<LogMessage>();
        /// <summary>
        /// A copy of the available languages.
        /// </summary>
        private readonly ObservableCollection<Language> m_languageList = new ObservableCollection<Language>(Language.Languages);
        private readonly ContentControlViewModel m_leftContentControlViewModel;
        private readonly ContentControlViewModel m_rightContentControlViewModel;
        private readonly SplashScreenViewModel m_splashScreenViewModel = new SplashScreenViewModel();
        /// <summary>
        /// 40 ms ticks; each lowers the splash opacity by 0.05, so a fade from 1 takes about 20
        /// ticks, under a second.
        /// </summary>
        private readonly System.Timers.Timer m_splashTimer = new System.Timers.Timer(40);
        private Visibility m_splashScreenVisibility = Visibility.Visible;
        private ICommand setThemeCommand;
        private ICommand setLanguageCommand;
        private ICommand showAboutDialogCommand;
        private ICommand showHelpCommand;
        private ICommand showOptionsDialogCommand;
        private ICommand showLicenseDialogCommand;
        private ICommand clearLogCommand;
        private ICommand previewClosedCommand;
        private ICommand initializedCommand;

        /// <summary>
        /// Page of the program's help (the product's site).
        /// </summary>
        public const string HelpUri = "https://www.product.example";

        public String ApplicationName { get { return weldeDor.sccmTeleporter.Helper.ApplicationInfo.ProductName; } }

        /// <summary>
        /// The pane of the source site (export).
        /// </summary>
        public ContentControlViewModel LeftContentControlViewModel
        {
            get { return this.m_leftContentControlViewModel; }
        }

        /// <summary>
        /// The pane of the target site (import).
        /// </summary>
        public ContentControlViewModel RightContentControlViewModel
        {
            get { return this.m_rightContentControlViewModel; }
        }

        public ContentControlMode LeftSideControlMode
        {
            get { return this.m_leftContentControlViewModel.ControlMode; }
        }

        public ContentControlMode RightSideControlMode
        {
            get { return this.m_rightContentControlViewModel.ControlMode; }
        }

        /// <summary>
        /// The content selected in the source pane.
        /// </summary>
        public ContentItem SelectedContentItem
        {
            get { return this.m_leftContentControlViewModel.SelectedContentItem; }
        }

        public ObservableCollection<LogMessage> LogList
        {
            get { return this.logList; }
        }

        public ObservableCollection<LogMessage> LogListSelectedItems
        {
            get { return this.m_logListSelectedItems; }
        }

        /// <summary>
        /// Each count is recomputed over the whole log on every read and formatted in the current
        /// culture.
        /// </summary>
        public string InformationCount { get { return this.CountOf(FLibErrorLevels.Information); } }

        public string WarningCount { get { return this.CountOf(FLibErrorLevels.Warning); } }

        public string ErrorCount { get { return this.CountOf(FLibErrorLevels.Error); } }

        public ICommand SetThemeCommand
        {
            get { return this.setThemeCommand; }
            private set { this.setThemeCommand = value; }
        }

        public ICommand SetLanguageCommand
        {
            get { return this.setLanguageCommand; }
            private set { this.setLanguageCommand = value; }
        }

        public ICommand ShowAboutDialogCommand
        {
            get { return this.showAboutDialogCommand; }
            private set { this.showAboutDialogCommand = value; }
        }

        public ICommand ShowHelpCommand
        {
            get { return this.showHelpCommand; }
            private set { this.showHelpCommand = value; }
        }

        public ICommand ShowOptionsDialogCommand
        {
            get { return this.showOptionsDialogCommand; }
            private set { this.showOptionsDialogCommand = value; }
        }

        public ICommand ShowLicenseDialogCommand
        {
            get { return this.showLicenseDialogCommand; }
            private set { this.showLicenseDialogCommand = value; }
        }

        public ICommand ClearLogCommand
        {
            get { return this.clearLogCommand; }
            private set { this.clearLogCommand = value; }
        }

        public ICommand PreviewClosedCommand
        {
            get { return this.previewClosedCommand; }
            private set { this.previewClosedCommand = value; }
        }

        public ICommand InitializedCommand
        {
            get { return this.initializedCommand; }
            private set { this.initializedCommand = value; }
        }

        public System.Collections.ObjectModel.ObservableCollection<weldeDor.sccmTeleporter.Model.Translation.Language> LanguageList
        {
            get
            {
                return this.m_languageList;
            }
        }

        public ObservableCollection<Theme> ThemesList
        {
            get { return ThemeManager.Instance.ThemesList; }
        }

        /// <summary>
        /// The splash screen shown over the window while the program starts.
        /// </summary>
        public SplashScreenViewModel SplashScreenViewModel
        {
            get { return this.m_splashScreenViewModel; }
        }

        public Visibility SplashScreenVisibility
        {
            get { return this.m_splashScreenVisibility; }
            private set
            {
                this.m_splashScreenVisibility = value;
                this.OnPropertyChanged();
            }
        }

        public ViewModel()
        {
            this.m_leftContentControlViewModel = new ContentControlViewModel { ControlMode = ContentControlMode.Export };
            this.m_rightContentControlViewModel = new ContentControlViewModel { ControlMode = ContentControlMode.Import };

            // The theme and language commands take the chosen item as their parameter; the others
            // ignore it.
            this.SetThemeCommand = new RelayCommand(this.OnSetTheme);
            this.SetLanguageCommand = new RelayCommand(this.OnSetLanguage);
            this.ShowAboutDialogCommand = new RelayCommand(o => this.OnShowAboutDialog());
            this.ShowHelpCommand = new RelayCommand(o => this.OnShowHelp());
            this.ShowOptionsDialogCommand = new RelayCommand(o => this.OnShowOptionsDialog());
            this.ShowLicenseDialogCommand = new RelayCommand(o => this.OnShowLicenseDialog());
            this.ClearLogCommand = new RelayCommand(o => this.OnClearLog());
            this.PreviewClosedCommand = new RelayCommand(this.OnPreviewClosed);
            this.InitializedCommand = new RelayCommand(o => this.OnLoaded());
            // The timer is hooked up here but only started by DoAnimation(true).
            this.m_splashTimer.Elapsed += this.TimerOnElapsed;

            //---- Log: counts follow the list; messages of the SCCM library and of FuncLib go to it
            this.logList.CollectionChanged += (s, e) =>
            {
                // Any change to the log, including Clear, refreshes all three counts.
                this.OnPropertyChanged(nameof(this.InformationCount));
                this.OnPropertyChanged(nameof(this.WarningCount));
                this.OnPropertyChanged(nameof(this.ErrorCount));
            };
            // Every SCCM library message is logged at the Information level. Both events are
            // static, so they keep this view model referenced.
            SccmLog.MessageWritten += message => this.AddLogMessage(message, FLibErrorLevels.Information);
            Helper.FLibProvider.Logging.Logged += (message, stacktrace, level) => this.AddLogMessage(message, level);
        }

        /// <summary>
        /// Adds a message to the log list (from any thread).
        /// </summary>
        public void AddLogMessage(string message, FLibErrorLevels level)
        {
            // Without an application (no dispatcher) or on the UI thread the message is added at
            // once; from other threads BeginInvoke queues it without waiting, so it shows up a
            // little later.
            Dispatcher dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                this.logList.Add(new LogMessage(message, level));
            else
                dispatcher.BeginInvoke(new Action(() => this.logList.Add(new LogMessage(message, level))));
        }

        /// <summary>
        /// Counts the messages of one level and returns the count as text for binding.
        /// </summary>
        private string CountOf(FLibErrorLevels level)
        {
            return this.logList.Count(l => l.Level == level).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Opens the saved tabs in the pane (one empty tab if none is saved).
        /// </summary>
        private void InitContent(ViewData viewData, ContentControlViewModel viewModel)
        {
            // Only each tab's name is restored; every tab starts as Unknown content.
            foreach (ViewTabData tabData in viewData.TabDataList)
                viewModel.ContentList.Add(new ContentItem(tabData.TabName, ContentItemType.Unknown));
            if (viewModel.ContentList.Count == 0)
                viewModel.ContentList.Add(new ContentItem($"{Strings.Content} 1", ContentItemType.Unknown));

            // The saved index is clamped to the list, e.g. 5 with two tabs gives 1 and -1 gives 0.
            viewModel.SelectedContentItem = viewModel.ContentList[Math.Max(0, Math.Min(viewData.SelectedTabIndex, viewModel.ContentList.Count - 1))];
            viewModel.UsedSccmConnectionData = viewData.SccmConnectionData;
        }

        /// <summary>
        /// Connects the pane to the site it was connected to when the program closed, if the user chose so in the
        /// options (a failure, e.g. without a licence, goes to the log).
        /// </summary>
        private static void AutoConnect(ViewData viewData, ContentControlViewModel viewModel)
        {
            SccmConnectionData connectionData = viewData.SccmConnectionData;
            // Nothing happens unless auto-loading was chosen and a connection was saved.
            if (!viewData.AutoLoadContent || connectionData == null)
                return;

            SccmModel sccmModel = viewModel.SccmModel;
            try
            {
                // The saved password is stored encrypted and is decrypted only for the connect
                // call.
                string password = SccmConnection.DecryptPassword(connectionData.SccmPassword);
                sccmModel.UncShare = connectionData.UncShare;
                // A failed connect throws into the catch below, so the pane simply stays
                // disconnected.
                sccmModel.Connect(connectionData.SccmServer, connectionData.SccmUser, password, viewModel.ControlMode);
                viewModel.UpdateSccmModel(sccmModel);
            }
            catch (Exception e)
            {
                FileLogger.Instance.WriteException($"Connecting to {connectionData.SccmServer} failed: {e.Message}", (int)FLibErrorLevels.Error);
            }
        }

        /// <summary>
        /// The tabs of the pane to save (none if the user chose not to save them), its connection (password encrypted)
        /// and the auto-connect choice of the saved view data.
        /// </summary>
        private static ViewData GetViewData(ContentControlViewModel viewModel, ViewData savedViewData)
        {
            SccmModel sccmModel = viewModel.SccmModel;
            // The add-new-tab placeholder is not saved.
            List<ContentItem> tabs = viewModel.ContentList.Where(c => !c.IsAddNewTab).ToList();
            return new ViewData
            {
                TabDataList = Settings.Default.SaveTabs ? tabs.Select(c => new ViewTabData { TabName = c.Name }).ToList() : new List<ViewTabData>(),
                SelectedTabIndex = Settings.Default.SaveTabs ? tabs.IndexOf(viewModel.SelectedContentItem) : 0,
                AutoLoadContent = savedViewData?.AutoLoadContent == true,
                SccmConnectionData = !sccmModel.IsConnected ? viewModel.UsedSccmConnectionData : new SccmConnectionData
                {
                    Name = sccmModel.SiteName,
                    SccmServer = sccmModel.SiteServer,
                    SccmUser = sccmModel.SccmUser,
                    SccmPassword = SccmConnection.EncryptPassword(sccmModel.SccmPassword),
                    SelectedContextType = sccmModel.CredentialType,
                    UncShare = sccmModel.UncShare,
                    SiteCode = sccmModel.SiteCode
                }
            };
        }

        /// <summary>
        /// Restores the theme, the language, the tabs of both panes and the layout of the main window; once the window
        /// shows (with the splash screen over it) connects the panes if the user chose so, then fades the splash screen out.
        /// </summary>
        public void OnLoaded()
        {
            // An unknown or missing name yields null, which SetTheme ignores, so the first theme
            // stays selected.
            ThemeManager.Instance.SetTheme(ThemeManager.Instance.ThemesList.FirstOrDefault(t => t.Name == Settings.Default.ThemeName));
            // A null language fails the type test in OnSetLanguage and leaves the culture
            // unchanged.
            this.OnSetLanguage(this.m_languageList.FirstOrDefault(l => l.Culture.Name == Settings.Default.LanguageName));

            // Missing saved view data is replaced by empty view data.
            ViewData exportViewData = Settings.Default.ExportViewData ?? new ViewData();
            ViewData importViewData = Settings.Default.ImportViewData ?? new ViewData();
            this.InitContent(exportViewData, this.m_leftContentControlViewModel);
            this.InitContent(importViewData, this.m_rightContentControlViewModel);

            LayoutData layoutData = Settings.Default.LayoutData;
            Window window = Application.Current?.MainWindow;
            if (layoutData != null && window != null)
            {
                window.Top = layoutData.Top;
                window.Left = layoutData.Left;
                window.Width = layoutData.Width;
                window.Height = layoutData.Height;
                window.WindowState = layoutData.State;
            }

            Dispatcher dispatcher = Application.Current?.Dispatcher;
            // ContextIdle runs after rendering and input, so the window and splash screen are
            // shown before the connects, which run on the UI thread and may take time; without a
            // dispatcher the splash screen stays.
            dispatcher?.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                AutoConnect(exportViewData, this.m_leftContentControlViewModel);
                AutoConnect(importViewData, this.m_rightContentControlViewModel);
                this.DoAnimation(true);
            }));
        }

        /// <summary>
        /// Saves the tabs of both panes and the layout of the main window (given, or the application's).
        /// </summary>
        void OnPreviewClosed(object o)
        {
            // The previously saved view data is passed in so the auto-connect choice survives.
            Settings.Default.ExportViewData = GetViewData(this.m_leftContentControlViewModel, Settings.Default.ExportViewData);
            Settings.Default.ImportViewData = GetViewData(this.m_rightContentControlViewModel, Settings.Default.ImportViewData);

            Window window = o as Window ?? Application.Current?.MainWindow;
            if (window != null)
            {
                // RestoreBounds holds the normal-state position and size, so a maximized window
                // comes back with its earlier size; the values are truncated to whole pixels.
                Rect bounds = window.RestoreBounds;
                Settings.Default.LayoutData = new LayoutData { Top = (int)bounds.Top, Left = (int)bounds.Left, Width = (int)bounds.Width, Height = (int)bounds.Height, State = window.WindowState };
            }
            // Writes the settings, including the theme and language names set earlier in memory.
            Settings.Default.Save();
        }

        /// <summary>
        /// Fades the splash screen out (enabled) or hides it at once.
        /// </summary>
        public void DoAnimation(bool enabled)
        {
            if (enabled)
            {
                this.m_splashTimer.Start();
                return;
            }
            this.m_splashTimer.Stop();
            this.m_splashScreenViewModel.Opacity = 0;
            this.SplashScreenVisibility = Visibility.Collapsed;
        }

        void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread when no
            // SynchronizingObject is set, so this runs off the UI thread.
            this.m_splashScreenViewModel.Opacity -= 0.05;
            // At or below zero the timer stops and the splash screen collapses.
            if (this.m_splashScreenViewModel.Opacity <= 0)
                this.DoAnimation(false);
        }

        void OnSetTheme(object o)
        {
            // A parameter that is not a Theme is ignored.
            if (o is Theme theme)
            {
                ThemeManager.Instance.SetTheme(theme);
                Settings.Default.ThemeName = theme.Name;
            }
        }

        /// <summary>
        /// Switches the culture of the program (the dates and numbers it shows from now on, e.g. the log's times).
        /// </summary>
        void OnSetLanguage(object o)
        {
            if (o is Language language)
            {
                CultureInfo.DefaultThreadCurrentCulture = language.Culture;
                CultureInfo.DefaultThreadCurrentUICulture = language.Culture;
                // The DefaultThread settings only reach threads started later, so the current (UI)
                // thread is switched as well.
                Thread.CurrentThread.CurrentCulture = language.Culture;
                Thread.CurrentThread.CurrentUICulture = language.Culture;
                Settings.Default.LanguageName = language.Culture.Name;
            }
        }

        void OnShowAboutDialog()
        {
            // Modal; the owner is null when no application is running.
            new AboutDialog { Owner = Application.Current?.MainWindow }.ShowDialog();
        }

        void OnShowHelp()
        {
            Process.Start(new ProcessStartInfo(HelpUri));
        }

        void OnShowOptionsDialog()
        {
            new OptionsDialog { Owner = Application.Current?.MainWindow }.ShowDialog();
        }

        void OnShowLicenseDialog()
        {
            new LicenseInformationDialog { Owner = Application.Current?.MainWindow }.ShowDialog();
        }

        void OnClearLog()
        {
            // Clearing raises a Reset change, which also refreshes the counts.
            this.logList.Clear();
        }
    }
}
