using System;
using System.Windows.Input;
using Microsoft.Win32;
using weldeDor.sccmTeleporerr.DataContainer;
using weldeDor.sccmTeleporter.Model;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
    public class ExportContentDialogViewModel : BasicContentDialogViewModel
    {
        // Class to expose ExportContentData as a ViewModel

        // Attributes
        private ExportContentData m_exportContentData;
        private bool m_showFileSelection;

        // Properties
        public string File
        {
            get => m_exportContentData.File;
            set => m_exportContentData.File = value;
        }

        public bool ShowFileSelection
        {
            get => m_showFileSelection;
            set
            {
                m_showFileSelection = value;
                NotifyPropertyChanged();
            }
        }

        public override SccmModel SccmModel
        {
            get => m_exportContentData.SccmModel;
            set => m_exportContentData.SccmModel = value;
        }

        public ICommand StartExportCommand { get; set; }

        public ExportContentDialogViewModel()
        {
            StartExportCommand = new RelayCommand(a => OnOk());
            OkCommand = new RelayCommand(a => OnOpenFileDialog());
            ActionCommand = new RelayCommand(a => OnLoadSettings())
            {
                Visibility = System.Windows.Visibility.Visible,
                Text = "Load Settings"
            };
            CancelCommand = new RelayCommand(a => OnSaveSettings())
            {
                Visibility = System.Windows.Visibility.Visible,
                Text = "Save Settings"
            };
        }

        /// <summary>
        /// Open a file browse dialog and set the selected file path
        /// </summary>
        private void OnOpenFileDialog()
        {
            var dialog = new OpenFileDialog
            {
                Title = "Select project folder and filename of the export",
                CheckPathExists = true,
                DefaultExt = ".ini",
                Filter = ".ini (Configuration files)|*.ini|.oed (Obsolete Export Data)|*.oed",
                FilterIndex = 1
            };
            if (dialog.ShowDialog() == true)
                File = dialog.FileName;
        }

        /// <summary>
        /// Load export data settings from ini file
        /// Open a file open dialog to get the file information
        /// </summary>
        private void OnLoadSettings()
        {
            var fd = new OpenFileDialog();
            fd.DefaultExt = ".ini";
            fd.Filter = "Project File (*.ini)|*.ini|All File (*.*)|*.*";
            fd.CheckFileExists = true;
            fd.CheckPathExists = true;
            fd.InitialDirectory = SccmModel.WorkingDirectory;
            if (fd.ShowDialog() == true)
                if (!SccmModel.LoadSettings(fd.FileName, LoadSettingsMode.ExportContent))
                    throw new Exception(SccmModel.LastError.Message);
        }

        /// <summary>
        /// Save the current export data settings to a ini file
        /// Open a file save dialog to get the file information
        /// </summary>
        private void OnSaveSettings()
        {
            var sd = new SaveFileDialog();
            sd.DefaultExt = ".ini";
            sd.Filter = "Project File (*.ini)|*.ini|All File (*.*)|*.*";
            sd.OverwritePrompt = true;
            var ph = "";
            if (sd.ShowDialog() == true)
            {
                ph = sd.FileName;
                if (!SccmModel.SaveSettings(ph, WriteSettingsMode.Project))
                    throw new Exception(SccmModel.LastError.Message);
            }
        }

        private void OnOk()
        {
            MessageStatus = "Start exporting content...";
            TeleporterModel.ExportContent(m_exportContentData);
            MessageStatus = SccmModel.LastError.Message;
        }
    }
}
