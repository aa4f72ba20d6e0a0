using System.Collections.Generic;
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
	public partial class ImportContentDialog : RadWindow
	{
		private List<CompletionItem> m_nameReplaceValueList = null;
		private List<CompletionItem> m_nameReplaceVariableList = null;

		public ImportContentDialog()
		{
			
		}

		private void NamingSyntaxEditor_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
		{
			
		}

		private void SccmFolderPaternSyntaxEditor_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
		{
			
		}

		private void SccmApplicationSourceSyntaxEditor_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
		{
			
		}

		private void SccmPackageSourceSyntaxEditor_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
		{
			
		}

		private void SccmDriverSourceSyntaxEditor_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
		{
			
		}

		private void SccmOsImageSourceSyntaxEditor_DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
		{
			
		}

		private void ShowNamingCompletionList(SyntaxEditor editor,
												string typed)
		{
			
		}

		private void ShowSourceCompletionList(SyntaxEditor editor,
												EditorSnapshotChangedEventArgs e,
												SCCMObjectContainerTypes type)
		{
			
		}
		
		private void ShowSccmFolderPaternCompletionList(SyntaxEditor editor)
		{
			
		}

		private void RadGridView_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			
		}

		private void GridViewDataControl_OnRowValidating(object sender, GridViewRowValidatingEventArgs e)
		{
			
		}
	}
}
