using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace weldeDor.sccmTeleporter.Model
{
    /// <summary>
    /// State message of an import or export of a <see cref="ContentItem"/>: pending or failed.
    /// </summary>
    public class ContentMessage : INotifyPropertyChanged
    {
        private string m_pendingMessage;
        private string m_errorMessage;
        private bool m_isPendingOrError;

        /// <summary>
        /// Message of a pending (or just finished) action; clears the error.
        /// </summary>
        public string PendingMessage
        {
            get => m_pendingMessage;
            set
            {
                // Setting a pending message clears any error and turns IsPendingOrError on.
                // ErrorMessage is announced too, because it changed to null.
                m_pendingMessage = value;
                m_errorMessage = null;
                IsPendingOrError = true;
                OnPropertyChanged();
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        /// <summary>
        /// Message of a failed action.
        /// </summary>
        public string ErrorMessage
        {
            get => m_errorMessage;
            set
            {
                // Setting an error leaves PendingMessage as it is. Neither setter turns
                // IsPendingOrError off; only its own setter does.
                m_errorMessage = value;
                IsPendingOrError = true;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True while a message is to be shown.
        /// </summary>
        public bool IsPendingOrError
        {
            get => m_isPendingOrError;
            set
            {
                // Notifies even when the value is unchanged.
                m_isPendingOrError = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
