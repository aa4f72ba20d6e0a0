using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using ActiproSoftware.Text;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using SCCM.Automation;
using weldeDor.sccmTeleporter;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace weldeDor.sccmTeleporter.View.Dialogs
{
	/// <summary>
	/// Interaction logic for ImportContentDialog.xaml
	/// </summary>
	public partial class ImportContentDialog : RadWindow, WindowManager.IContentDialog
	{
		private List<CompletionItem> m_nameReplaceValueList = null;
		private List<CompletionItem> m_nameReplaceVariableList = null;

		public ImportContentDialog()
		{
			InitializeComponent();
			m_nameReplaceVariableList = new List<CompletionItem>
			{
				new CompletionItem("$0", "the whole match"),
				new CompletionItem("$1", "group 1 of the search"),
				new CompletionItem("$2", "group 2 of the search"),
				new CompletionItem("$3", "group 3 of the search")
			};
		}

		private ImportContentDialogViewModel ViewModel => DataContext as ImportContentDialogViewModel;

		private void NamingSyntaxEditor_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
		{
			ShowNamingCompletionList((SyntaxEditor)sender, e.TypedText);
		}

		private void SccmFolderPaternSyntaxEditor_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
		{
			if (e.TypedText == "{")
				ShowSccmFolderPaternCompletionList((SyntaxEditor)sender);
		}

		private void SccmApplicationSourceSyntaxEditor_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
		{
			ShowSourceCompletionList((SyntaxEditor)sender, e, SCCMObjectContainerTypes.Application);
		}

		private void SccmPackageSourceSyntaxEditor_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
		{
			ShowSourceCompletionList((SyntaxEditor)sender, e, SCCMObjectContainerTypes.Package);
		}

		private void SccmDriverSourceSyntaxEditor_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
		{
			ShowSourceCompletionList((SyntaxEditor)sender, e, SCCMObjectContainerTypes.Driver);
		}

		private void SccmOsImageSourceSyntaxEditor_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
		{
			ShowSourceCompletionList((SyntaxEditor)sender, e, SCCMObjectContainerTypes.OSImage);
		}

		/// <summary>
		/// "$" typed with regular expressions on: the groups of the search; the first text typed into the editor: the names of the content beginning with it
		/// </summary>
		private void ShowNamingCompletionList(SyntaxEditor editor,
												string typed)
		{
			if (string.IsNullOrEmpty(typed) || ViewModel == null)
				return;
			var items = m_nameReplaceVariableList;
			if (typed != "$" || !ViewModel.IsSearchNameRegex)
			{
				if (editor.Text != typed)
					return;
				m_nameReplaceValueList = (ViewModel.ContentList ?? new List<SccmDataWrapper>()).Select(c => c.Name).Distinct().OrderBy(n => n).Select(n => new CompletionItem(n)).ToList();
				items = m_nameReplaceValueList.Where(i => i.Text.StartsWith(typed, StringComparison.OrdinalIgnoreCase)).ToList();
			}
			if (items.Count > 0)
				OpenCompletionList(editor, items);
		}

		/// <summary>
		/// the completion list of the source folder: the folders above the content of the type that begin with the editor's text
		/// (after a typed "\" or the first text typed); the pick completes the text
		/// </summary>
		private void ShowSourceCompletionList(SyntaxEditor editor,
												EditorSnapshotChangedEventArgs e,
												SCCMObjectContainerTypes type)
		{
			if (ViewModel?.ContentList == null || string.IsNullOrEmpty(e.TypedText) || !(e.TypedText == @"\" || e.TypedText == "/" || editor.Text == e.TypedText))
				return;
			var text = editor.Text;
			var items = ViewModel.ContentList.Where(c => SccmObjectTypes.IsOfType(c.ObjectType, type) || type == SCCMObjectContainerTypes.Driver && c.ObjectType == SCCMObjectContainerTypes.DriverPackage)
				.SelectMany(c => (c.SCCMObject as SCCM.Automation.ApplicationContainers.SccmApplication)?.DeploymentTypes.Select(t => t.ContentLocation) ?? new[] { c.SourcePath })
				.Where(p => !string.IsNullOrEmpty(p))
				.SelectMany(p => { var folders = new List<string>(); for (p = Path.GetDirectoryName(p); !string.IsNullOrEmpty(p); p = Path.GetDirectoryName(p)) folders.Add(p); return folders; })
				.Distinct(StringComparer.OrdinalIgnoreCase)
				.Where(p => p.Length > text.Length && p.StartsWith(text, StringComparison.OrdinalIgnoreCase))
				.OrderBy(p => p)
				.Select(p => new CompletionItem(p.Substring(text.Length), p)).ToList();
			if (items.Count > 0)
				OpenCompletionList(editor, items);
		}
		
		/// <summary>
		/// "{" typed: the variables of the folder pattern
		/// </summary>
		private void ShowSccmFolderPaternCompletionList(SyntaxEditor editor)
		{
			OpenCompletionList(editor, new List<CompletionItem> { new CompletionItem("{Source}", "the folder of the object in the source site") });
		}

		/// <summary>
		/// opens the list at the caret; the typed text stays unless an item is picked (it takes the place of the part of it typed)
		/// </summary>
		private static void OpenCompletionList(SyntaxEditor editor, List<CompletionItem> items)
		{
			var session = new CompletionSession();
			session.Items.AddRange(items);
			session.Open(editor);
		}

		/// <summary>
		/// a cell taking the focus does not scroll the grid sideways
		/// </summary>
		private void RadGridView_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// an edited summary line is valid if its content paths are not too long (260 characters and more)
		/// </summary>
		private void GridViewDataControl_OnRowValidating(object sender, GridViewRowValidatingEventArgs e)
		{
			if (e.Row.Item is ImportContentDialogViewModel.SummaryDetailsData summaryData)
			{
				summaryData.IsOldPathLongPath = summaryData.OldPath?.Length >= 260;
				summaryData.IsNewPathLongPath = summaryData.NewPath?.Length >= 260;
				e.IsValid = summaryData.IsValid;
			}
		}
	}
}
