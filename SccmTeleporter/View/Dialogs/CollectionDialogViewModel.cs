/*
 * Backs a dialog for choosing an SCCM collection from a folder tree. LoadFolders builds one root
 * folder for the current container type, and LoadFolder walks the tree depth-first, filling each
 * folder's collections and subfolders through SccmModel, so SccmModel and SccmObjectContainerType
 * must be set before it runs. The view binds SelectedFolder and SelectedCollection. OkCommand
 * copies the selection into AppliedCollection and then raises Closed, so the owner can read the
 * result in its handler.
 */
using weldeDor.sccmTeleporter.Model;
using SCCM.Automation;
using SccmCollection = weldeDor.sccmTeleporter.Model.SccmCollection;
using SCCM.Automation.Filter;
using Microsoft.ConfigurationManagement.ManagementProvider;
using System;
using System.Collections.ObjectModel;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
    public partial class CollectionDialogViewModel : BasicViewModel
    {
        #region Member data

        private SccmCollection m_selectedCollection;
        private SccmCollectionFolder m_selectedFolder;
        private SccmModel m_sccmModel;

        private StopActionDelegate m_stopActionDelegate;

        #endregion

        #region Public Interface

        #region Properties

        /// <summary>
        /// Setters in this class compare the old and new values first, so assigning the same object
        /// again raises no change notification.
        /// </summary>
        public SccmCollection SelectedCollection
        {
            get => m_selectedCollection;
            set
            {
                if (!Equals(m_selectedCollection, value))
                {
                    m_selectedCollection = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Receives a value only when OK is pressed, so SelectedCollection can change freely while
        /// the dialog is open without affecting the result.
        /// </summary>
        public SccmCollection AppliedCollection
        {
            get => _appliedCollection;
            set
            {
                if (!Equals(_appliedCollection, value))
                {
                    _appliedCollection = value;
                    OnPropertyChanged();
                }
            }
        }

        public SccmCollectionFolder SelectedFolder
        {
            get => m_selectedFolder;
            set
            {
                if (!Equals(m_selectedFolder, value))
                {
                    m_selectedFolder = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// OK is enabled as soon as a folder is selected, whether or not a collection is selected.
        /// RelayCommand reads this through its can-execute predicate.
        /// </summary>
        public bool CanOk => !(SelectedFolder is null);

        #endregion

        #endregion

        #region Commands

        #region OkCommand

        private System.Windows.Input.ICommand m_okCommand;
        private SccmCollection _appliedCollection;

        #endregion

        #region SccmObjecContainerType

        private SCCMObjectContainerTypes m_sccmObjectContainerType;

        #endregion

        #endregion Commands

        #region Commands

        #region OkCommand

        private void OnOk()
        {
            // Assigned before Close so that Closed handlers already see the chosen collection.
            AppliedCollection = SelectedCollection;
            Close();
        }

        public System.Windows.Input.ICommand OkCommand
        {
            get => m_okCommand;
            set
            {
                if (!Equals(m_okCommand, value))
                {
                    m_okCommand = value;
                    OnPropertyChanged();
                }
            }
        }

        #endregion

        #region SccmObjecContainerType

        public SCCMObjectContainerTypes SccmObjectContainerType
        {
            get => m_sccmObjectContainerType;
            set
            {
                if (m_sccmObjectContainerType != value)
                {
                    m_sccmObjectContainerType = value;
                    OnPropertyChanged();
                }
            }
        }

        #endregion

        #endregion Commands

        private readonly ObservableCollection<SccmCollectionFolder> m_folders;
        public ObservableCollection<SccmCollectionFolder> Folders => m_folders;

        public SccmModel SccmModel
        {
            get => m_sccmModel;
            set
            {
                if (!Equals(m_sccmModel, value))
                {
                    m_sccmModel = value;
                    OnPropertyChanged();
                }
            }
        }

        public CollectionDialogViewModel()
        {
            m_folders = new ObservableCollection<SccmCollectionFolder>();
            // The command runs OnOk when invoked and uses CanOk for its enabled state. The command
            // parameter is ignored in both.
            OkCommand = new RelayCommand(o => OnOk(), o => CanOk);
        }

        /// <summary>
        /// lists the folders of the collection type of the connected site (below the root) with their collections
        /// </summary>
        public void LoadFolders()
        {
            // Clearing first means repeated calls replace the tree instead of adding a second
            // root.
            m_folders.Clear();
            var root = new SccmCollectionFolder(new SccmFolder { ContainerNodeID = CASYS.PARAM_ROOTID, Name = "Root", ObjectType = SccmObjectTypes.Normalize(SccmObjectContainerType), Path = string.Empty });
            // A normalized type of UserCollection selects user collections, and every other
            // container type selects device collections.
            LoadFolder(root, SccmObjectTypes.Normalize(SccmObjectContainerType) == SCCMObjectContainerTypes.UserCollection ? CollectionType.User : CollectionType.Device);
            // The root is added only after its whole subtree has loaded, so Folders holds exactly
            // one entry and the view receives it complete.
            m_folders.Add(root);
        }

        private void LoadFolder(SccmCollectionFolder folder, CollectionType collectionType)
        {
            // Collections that sit directly in this folder are added before any subfolder is
            // visited. If m_sccmModel is unset, this throws NullReferenceException.
            m_sccmModel.GetCollections(collectionType, folder.ContainerNodeID).ForEach(folder.Collections.Add);
            foreach (var childFolder in m_sccmModel.SccmWorker.GetChildFolders(folder.ContainerNodeID, SccmObjectContainerType))
            {
                var subFolder = new SccmCollectionFolder(childFolder);
                // Each child is fully loaded before it is attached to its parent, and the
                // recursion goes as deep as the folders are nested.
                LoadFolder(subFolder, collectionType);
                folder.SubFolders.Add(subFolder);
            }
            // Set last, after every descendant has finished loading.
            folder.IsLoaded = true;
        }

        public event EventHandler Closed;

        public void Close()
        {
            // With no subscribers the event is not raised, so Close then does nothing.
            if (Closed != null)
            {
                Closed(this, new EventArgs());
            }
        }
    }
}
