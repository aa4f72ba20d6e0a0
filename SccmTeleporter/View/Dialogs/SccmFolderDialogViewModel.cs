/*
 * Backs a folder picker for one object type. RefreshCommand asks the model's worker for the root
 * folders of SccmType and fills SubFolders on every level. The view's tree selection sets
 * SelectedSccmFolder, and OkCommand copies that choice into AppliedSccmFolder before raising
 * Closed. SccmModel and SccmType must be set before a refresh, and SccmFolderList stays null until
 * the first refresh runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using SCCM.Automation;
using SCCM.Automation.Filter;
using weldeDor.sccmTeleporter.Control.Command;
using weldeDor.sccmTeleporter.Log;
using weldeDor.sccmTeleporter.Model;

using Telerik.Windows.Controls.GridView;

using System.ComponentModel.Design;



namespace weldeDor.sccmTeleporter.View.Dialogs
{
	public class SccmFolderDialogViewModel : BasicViewModel
	{
		#region Members

		//---- Internal
		List<SccmFolder> m_sccmFolderList;

		/// <summary>
		/// Chooses the root id and container type that the folder queries use.
		/// </summary>
		SCCMObjectContainerTypes m_sccmType;

		/// <summary>
		/// SelectedSccmFolder follows the tree selection, while AppliedSccmFolder is the confirmed
		/// choice and is set only by OnOk.
		/// </summary>
		SccmFolder m_selectedSccmFolder;
		SccmFolder m_appliedSccmFolder;

		SccmModel m_sccmModel;

		#endregion



		#region Properties

		public List<SccmFolder> SccmFolderList
		{
			get
			{
				return this.m_sccmFolderList;
			}

			set
			{
				this.m_sccmFolderList = value;
				this.OnPropertyChanged(m => m.SccmFolderList);
			}
		}

		public SccmFolder SelectedSccmFolder
		{
			get
			{
				return this.m_selectedSccmFolder;
			}

			set
			{
				this.m_selectedSccmFolder = value;

				this.OnPropertyChanged(m => m.SelectedSccmFolder);
			}
		}

		public SccmFolder AppliedSccmFolder
		{
			get
			{
				return this.m_appliedSccmFolder;
			}

			set
			{
				this.m_appliedSccmFolder = value;

				this.OnPropertyChanged(m => m.AppliedSccmFolder);
			}
		}

		public SccmModel SccmModel
		{
			get
			{
				return this.m_sccmModel;
			}

			set
			{
				this.m_sccmModel = value;

				this.OnPropertyChanged(m => m.SccmModel);
			}
		}

		public SCCMObjectContainerTypes SccmType
		{
			get
			{
				return this.m_sccmType;
			}

			set
			{
				this.m_sccmType = value;

				this.OnPropertyChanged(m => m.SccmType);
			}
		}

		///<summary>Specifies the command, that is invoked to proceed</summary>
		public ICommand OkCommand
		{
			get;
			set;
		}

		///<summary>Specifies the command, that is invoked to refresh</summary>
		public ICommand RefreshCommand
		{
			get;
			set;
		}

		/// <summary>
		/// Event if dialog closes
		/// </summary>
		public event EventHandler Closed;

		#endregion



		public SccmFolderDialogViewModel()
		{
			//---- Commands
			this.OkCommand = new DelegateCommand(o => this.OnOk());
			this.RefreshCommand = new DelegateCommand(o => this.OnRefresh());
		}

		/// <summary>
		/// Method for command execution
		/// </summary>
		private void OnOk()
		{
			// A null selection is copied too, so Ok with nothing picked leaves AppliedSccmFolder
			// null.
			this.AppliedSccmFolder = this.SelectedSccmFolder;
			this.Close();
		}

		/// <summary>
		/// Method for command execution
		/// </summary>
		private void OnRefresh()
		{
			// The handler is disposed when loading ends, also when the worker throws; the
			// exception is not caught here.
			using (new CursorHandler())
			{
				// Assigning the new list raises the change notification, so the whole tree is
				// rebuilt from freshly loaded roots.
				this.SccmFolderList = this.GetSccmFolderListFromSccm();
			}
		}

		/// <summary>
		/// Closes the dialog with given result
		/// </summary>
		protected void Close()
		{
			//---- Invoke com.Closed Event
			this.Closed?.Invoke(this, new EventArgs());
		}




        //---- HELPER

        private List<SccmFolder> GetSccmFolderListFromSccm()
        {
            List<SccmFolder> ret_sccmFolderList = new List<SccmFolder>();

            // Each test checks different types, so at most one branch runs; any type not tested
            // here returns the empty list and no folders are loaded.
            if (this.m_sccmType == SCCMObjectContainerTypes.Application)
            {
                ret_sccmFolderList = this.m_sccmModel.SccmWorker.GetChildFolders(CASYS.PARAM_ROOTID, SCCMObjectContainerTypes.Application);
            }

            if (this.m_sccmType == SCCMObjectContainerTypes.Package)
            {
                ret_sccmFolderList = this.m_sccmModel.SccmWorker.GetChildFolders(CASYS.PARAM_ROOTID, SCCMObjectContainerTypes.Package);
            }

            if (this.m_sccmType == SCCMObjectContainerTypes.CollectionDevice)
            {
                // Collections start from their own root ids, one for device and one for user
                // collections, instead of the general root id.
                ret_sccmFolderList = this.m_sccmModel.SccmWorker.GetChildFolders(AdminService.SMS_ROOT_COLLECTION_ID, SCCMObjectContainerTypes.CollectionDevice);
            }

            if (this.m_sccmType == SCCMObjectContainerTypes.CollectionUser)
            {
                ret_sccmFolderList = this.m_sccmModel.SccmWorker.GetChildFolders(AdminService.SMS_ROOT_USER_COLLECTION_ID, SCCMObjectContainerTypes.CollectionUser);
            }

            if (this.m_sccmType == SCCMObjectContainerTypes.TaskSequence)
            {
                ret_sccmFolderList = this.m_sccmModel.SccmWorker.GetChildFolders(CASYS.PARAM_ROOTID, SCCMObjectContainerTypes.TaskSequence);
            }

            // Status queries are listed from the QueryInventory root folders.
            if (this.m_sccmType == SCCMObjectContainerTypes.QueryInventory || this.m_sccmType == SCCMObjectContainerTypes.QueryStatus)
            {
                ret_sccmFolderList = this.m_sccmModel.SccmWorker.GetChildFolders(CASYS.PARAM_ROOTID, SCCMObjectContainerTypes.QueryInventory);
            }

            if (this.m_sccmType == SCCMObjectContainerTypes.Script)
            {
                ret_sccmFolderList = this.m_sccmModel.SccmWorker.GetChildFolders(CASYS.PARAM_ROOTID, SCCMObjectContainerTypes.Script);
            }

            // These three types pass the dialog's own type through unchanged.
            if (this.m_sccmType == SCCMObjectContainerTypes.Driver || this.m_sccmType == SCCMObjectContainerTypes.DriverPackage || this.m_sccmType == SCCMObjectContainerTypes.OSImage)
            {
                ret_sccmFolderList = this.m_sccmModel.SccmWorker.GetChildFolders(CASYS.PARAM_ROOTID, this.m_sccmType);
            }

            // Every root is expanded recursively, with one worker call per folder on every level.
            ret_sccmFolderList.ForEach(this.AddSubFolders);
            return ret_sccmFolderList;
        }

        /// <summary>
        /// the folders below the folder (all levels), for the tree of the dialog
        /// </summary>
        private void AddSubFolders(SccmFolder sccmFolder)
        {
            // Works depth first: the children are appended to SubFolders, then each child is
            // expanded the same way, and a folder with no children ends the recursion. Child
            // queries use the dialog's SccmType as given.
            sccmFolder.SubFolders.AddRange(this.m_sccmModel.SccmWorker.GetChildFolders(sccmFolder.ContainerNodeID, this.m_sccmType));
            sccmFolder.SubFolders.ForEach(this.AddSubFolders);
        }
	}
}
