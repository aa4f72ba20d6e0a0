using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using SCCM.Automation;
using Telerik.Windows.Controls;
using weldeDor.sccmTeleporter.Common;
using weldeDor.sccmTeleporter.Model;
using weldeDor.sccmTeleporter.WindowManager;



namespace weldeDor.sccmTeleporter.View.Dialogs
{
	/// <summary>
	/// Interaktionslogik für ExportContentDialog.xaml
	/// </summary>
	public partial class ExportContentDialog : RadWindow, IContentDialog
	{
		private readonly ExportDataPackageContent m_exportDataPackageContent = new ExportDataPackageContent();

		public ExportContentDialog()
		{
			this.InitializeComponent();
			// Bound to the view source object itself, so a later change of its Source refills the
			// grid.
			this.ExportGridView.SetBinding(RadGridView.ItemsSourceProperty, new Binding { Source = this.m_exportDataPackageContent.CollectionViewSource });
		}

		/// <summary>
		/// The content shown for export.
		/// </summary>
		public ExportDataPackageContent ExportDataPackageContent => this.m_exportDataPackageContent;

		/// <summary>
		/// True if the content shown holds applications.
		/// </summary>
		public bool IsContentApplicationSelected => this.m_exportDataPackageContent.ContentItem?.Any(c => c.ObjectType == SCCMObjectContainerTypes.Application) == true;

		/// <summary>
		/// True if lines are selected in the grid.
		/// </summary>
		public bool HasSelectedContent => this.ExportGridView.SelectedItems.Count > 0;

		/// <summary>
		/// Shows the given content for export (its lines marked for export) and hands it to the dialog's view model.
		/// </summary>
		public void LoadContentWrapperDataAsync(List<SccmDataWrapper> contentList)
		{
			var contentItem = new ContentItem(Strings.Export);
			// Changes the caller's items: every line is marked for export before it is shown.
			contentList.ForEach(c => c.ExportState = ExportState.Marked);
			contentItem.ReplaceImportContent(contentList, null, ContentItem.GetContentItemType(contentList));
			// Source and view model are set later on the dispatcher thread. Until then ContentItem
			// still returns the previous content.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				this.m_exportDataPackageContent.CollectionViewSource.Source = contentItem;
				(this.DataContext as BasicContentDialogViewModel)?.SetContent(contentItem);
			}));
		}

		/// <summary>
		/// The dialog is not modal (its IsCancel button closes dialogs only): the button closes it.
		/// </summary>
		private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			this.Close();
		}
	}

	/// <summary>
	/// The content an export shows: a view over a <see cref="ContentItem"/>; disposing it drops the content.
	/// </summary>
	public class ExportDataPackageContent : IDisposable
	{
		public CollectionViewSource CollectionViewSource { get; } = new CollectionViewSource();

		/// <summary>
		/// Null while no content is set or after Dispose.
		/// </summary>
		public ContentItem ContentItem => this.CollectionViewSource.Source as ContentItem;

		public void Dispose()
		{
			this.CollectionViewSource.Source = null;
		}
	}
}
