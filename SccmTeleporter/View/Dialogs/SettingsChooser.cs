using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Win32;
using weldeDor.sccmTeleporerr.DataContainer;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
    /// <summary>
    /// Chooses the settings file (.sccmcs) of a content dialog and loads or saves the dialog's content settings with it (XML).
    /// </summary>
    public class SettingsChooser
    {
        private readonly Func<IContentData> m_getSettings;
        private readonly Action<IContentData> m_setSettings;
        private readonly Func<string> m_fileFilter;

        /// <param name="getSettings">returns the dialog's settings (as they are shown)</param>
        /// <param name="setSettings">shows the loaded settings</param>
        /// <param name="fileFilter">returns the filter of the file dialogs</param>
        public SettingsChooser(Func<IContentData> getSettings, Action<IContentData> setSettings, Func<string> fileFilter)
        {
            m_getSettings = getSettings;
            m_setSettings = setSettings;
            m_fileFilter = fileFilter;
        }

        /// <summary>
        /// Gets or sets whether the settings are mandatory (fixed by the administrator): then no file is loaded over them.
        /// </summary>
        public bool IsFileMandatory { get; set; }

        /// <summary>
        /// Gets or sets the settings file chosen.
        /// </summary>
        public string File { get; set; }

        public void OnOpenFileDialog(object o)
        {
            var fd = new OpenFileDialog { Filter = m_fileFilter(), CheckFileExists = true };
            if (fd.ShowDialog() == true)
                File = fd.FileName;
        }

        /// <summary>
        /// Mandatory settings are never replaced from a file. Without an existing file the open
        /// dialog is shown first; if it is cancelled, File stays missing and nothing loads.
        /// </summary>
        public void OnLoadSettings(object o)
        {
            if (IsFileMandatory)
                return;
            if (!System.IO.File.Exists(File))
                OnOpenFileDialog(o);
            if (!System.IO.File.Exists(File))
                return;
            using (var stream = System.IO.File.OpenRead(File))
                m_setSettings((IContentData)new XmlSerializer(m_getSettings().GetType()).Deserialize(stream));
        }

        public void OnSaveSettings(object o)
        {
            // With no file chosen yet, the dialog opens with an empty name.
            var sd = new SaveFileDialog { Filter = m_fileFilter(), FileName = File ?? string.Empty, OverwritePrompt = true };
            if (sd.ShowDialog() != true)
                return;
            // File changes before writing, so it keeps the new name even if Create or Serialize
            // throws. Create overwrites an existing file.
            File = sd.FileName;
            var settings = m_getSettings();
            using (var stream = System.IO.File.Create(File))
                new XmlSerializer(settings.GetType()).Serialize(stream, settings);
        }
    }
}
