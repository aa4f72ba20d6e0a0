/*
 * Binds the export settings of an SccmModel to the export dialog and runs the export. Properties
 * read and write straight through to an ExportContentData object, which the SccmModel setter swaps
 * for the model's own instance and also hands to the base class as m_contentData. The constructor
 * wires the dialog buttons to picking the target file, loading and saving .ini settings, and
 * starting the export. Saving and exporting call UpdateContentSettings first, then use the model's
 * LastError to report the outcome.
 */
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
        private ExportContentData m_exportContentData = new ExportContentData();
        private bool m_showFileSelection;

        // Properties
        public string File
        {
            get => m_exportContentData.File;
            set
            {
                m_exportContentData.File = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Number of additional directory levels for drivers
        /// </summary>
        public int AdditionalDriverDirDepth
        {
            get => m_exportContentData.AdditionalDriverDirDepth;
            set
            {
                m_exportContentData.AdditionalDriverDirDepth = value;
                NotifyPropertyChanged();
            }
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
            set
            {
                // the dialog shows and changes the export settings of the model (loaded from and saved to .ini files)
                m_exportContentData = value.ExportContentData;
                // Back-links the settings to the model so the getter above returns that model.
                m_exportContentData.SccmModel = value;
                // Points the base class at the same object, so base-class logic and these
                // properties share one settings instance.
                m_contentData = m_exportContentData;
                InitMandatorySettingsPropeties(m_exportContentData);
                // File and AdditionalDriverDirDepth now read from the replaced object, so bindings
                // must be told to re-read them.
                NotifyPropertyChanged(nameof(File));
                NotifyPropertyChanged(nameof(AdditionalDriverDirDepth));
            }
        }

        public ICommand StartExportCommand { get; set; }

        public ExportContentDialogViewModel()
        {
            // Shares the initial settings object with the base class until a model is assigned.
            m_contentData = m_exportContentData;
            StartExportCommand = new RelayCommand(a => OnOk());
            // The base OK button opens the target file picker here, while StartExportCommand runs
            // the export itself.
            OkCommand = new RelayCommand(a => OnOpenFileDialog());
            // The base Action and Cancel buttons are made visible and relabelled to load and save
            // .ini settings.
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
            var dialog = new SaveFileDialog
            {
                Title = "Select project folder and filename of the export",
                CheckPathExists = true,
                DefaultExt = ".smc",
                Filter = "SCCMTeleporter files (*.smc)|*.smc",
                FilterIndex = 1
            };
            // Only an accepted dialog changes File; DefaultExt appends .smc when the user types a
            // name without an extension.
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
            // On failure the model's last error message is shown. On success, assigning the model
            // to itself reruns the setter, which picks up the model's ExportContentData and
            // refreshes the bound File and depth values.
            if (fd.ShowDialog() == true)
                if (!SccmModel.LoadSettings(fd.FileName, LoadSettingsMode.ExportContent))
                    MessageStatus = SccmModel.LastError.Message;
                else
                    SccmModel = SccmModel;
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
            var fileName = "";
            if (sd.ShowDialog() == true)
            {
                fileName = sd.FileName;
                // Runs before SaveSettings so its changes to the content data are part of what
                // gets written.
                UpdateContentSettings();
                if (!SccmModel.SaveSettings(fileName, WriteSettingsMode.Project))
                    MessageStatus = SccmModel.LastError.Message;
            }
        }

        private void OnOk()
        {
            MessageStatus = "Start exporting content...";
            UpdateContentSettings();
            // The export runs through the content control's stoppable action and receives the same
            // settings object the properties edit.
            ContentControlViewModel.RunStoppableAction(Strings.Export, $"{Strings.Exporting} {Strings.SelectedContent}...", () => TeleporterModel.ExportContent(m_exportContentData));
            // A null LastError after the run is reported as success with the target file path;
            // otherwise the error message is shown.
            MessageStatus = SccmModel.LastError?.Message ?? $"{Strings.Export} {Strings.CompletedSuccessful}: {File}";
        }
    }
}
