/*
 * Wraps an SccmFolder, passed to the base constructor, as a tree node for the collection dialog.
 * It adds an observable list of the folder's collections and bindable IsLoaded, IsExpanded and
 * IsBusy flags. CollectionDialogViewModel.LoadFolder fills Collections and sets IsLoaded once the
 * folder's whole subtree is done. Each flag setter raises PropertyChanged only when the value
 * actually changes.
 */
using SCCM.Automation.Filter;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using weldeDor.sccmTeleporter.Model;
using SCCM.Automation.Enum;
using SCCM.Automation;
using SccmCollection = weldeDor.sccmTeleporter.Model.SccmCollection;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
    /// <summary>
    /// Enables grouping of collections by folder
    /// </summary>
    public class SccmCollectionFolder : SccmFolder, INotifyPropertyChanged
    {
        #region Member data

        /// <summary>
        /// Readonly and created in the constructor, so bindings to Collections keep one list
        /// instance for the object's whole life. Added and removed items reach the view through
        /// ObservableCollection's change events.
        /// </summary>
        private readonly ObservableCollection<SccmCollection> m_collections;
        private bool m_isExpanded;
        private bool m_isBusy;
        private bool m_isLoaded;

        #endregion

        #region Public Interface

        public ObservableCollection<SccmCollection> Collections => m_collections;

        public bool IsLoaded
        {
            get => m_isLoaded;
            set
            {
                if (!Equals(m_isLoaded, value))
                {
                    m_isLoaded = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsExpanded
        {
            get => m_isExpanded;
            set
            {
                if (!Equals(m_isExpanded, value))
                {
                    m_isExpanded = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsBusy
        {
            get => m_isBusy;
            set
            {
                if (!Equals(m_isBusy, value))
                {
                    m_isBusy = value;
                    OnPropertyChanged();
                }
            }
        }

        #endregion

        #region Contruction

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public SccmCollectionFolder(SccmFolder folder) : base(folder)
        {
            m_collections = new ObservableCollection<SccmCollection>();
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName fills propertyName with the name of the calling setter. The
            // null-conditional call makes raising the event harmless when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
