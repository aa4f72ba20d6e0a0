using System;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows.Input;
using SCCM.Automation;
using SCCM.Automation.ConfigurationManagerConnector;
using SCCM.Automation.Logging;
using SCCM.Automation.UserSettings;
using SCCMTeleporter.Properties;
using weldeDor.sccmTeleporter.Controls;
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
        private readonly ObservableCollection<LogMessage> logList = new ObservableCollection<LogMessage>();
        private ICommand setThemeCommand;
        private ICommand setLanguageCommand;
        private ICommand showAboutDialogCommand;
        private ICommand showHelpCommand;
        private ICommand showOptionsDialogCommand;
        private ICommand showLicenseDialogCommand;
        private ICommand clearLogCommand;
        private ICommand previewClosedCommand;
        private ICommand initializedCommand;

        public String ApplicationName { get { return weldeDor.sccmTeleporter.Helper.ApplicationInfo.ProductName; } }

        public ContentControlMode LeftSideControlMode
        {
            get { return default(ContentControlMode); }
        }

        public ContentControlMode RightSideControlMode
        {
            get { return default(ContentControlMode); }
        }

        public ObservableCollection<LogMessage> LogList
        {
            get { return null; }
        }

        public ObservableCollection<LogMessage> LogListSelectedItems
        {
            get { return null; }
        }

        public string InformationCount { get { return null; } }

        public string WarningCount { get { return null; } }

        public string ErrorCount { get { return null; } }

        public ICommand SetThemeCommand
        {
            get { return null; }
            private set { }
        }

        public ICommand SetLanguageCommand
        {
            get { return null; }
            private set { }
        }

        public ICommand ShowAboutDialogCommand
        {
            get { return null; }
            private set { }
        }

        public ICommand ShowHelpCommand
        {
            get { return null; }
            private set { }
        }

        public ICommand ShowOptionsDialogCommand
        {
            get { return null; }
            private set { }
        }

        public ICommand ShowLicenseDialogCommand
        {
            get { return null; }
            private set { }
        }

        public ICommand ClearLogCommand
        {
            get { return null; }
            private set { }
        }

        public ICommand PreviewClosedCommand
        {
            get { return null; }
            private set { }
        }

        public ICommand InitializedCommand
        {
            get { return null; }
            private set { }
        }

        public System.Collections.ObjectModel.ObservableCollection<weldeDor.sccmTeleporter.Model.Translation.Language> LanguageList
        {
            get
            {
                return null;                
            }
        }

        public ViewModel()
        {
        }

        private void InitContent(ViewData viewData, ContentControlViewModel viewModel)
        {
        }

        public void OnLoaded()
        {
        }

        void OnPreviewClosed(object o)
        {
        }

        public void DoAnimation(bool enabled)
        {
        }

        void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
        }

        void OnSetTheme(object o)
        {
        }

        void OnSetLanguage(object o)
        {

        }

        void OnShowAboutDialog()
        {

        }

        void OnShowHelp()
        {

        }

        void OnShowOptionsDialog()
        {

        }

        void OnShowLicenseDialog()
        {

        }

        void OnClearLog()
        {

        }
    }
}
