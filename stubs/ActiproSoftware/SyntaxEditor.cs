// Stand-in for Actipro SyntaxEditor for WPF: SyntaxEditor as a WPF TextBox (Text, Document.Text, DocumentTextChanged)
// and an IntelliPrompt completion list shown in a popup under the caret.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using ActiproSoftware.Text;
using ActiproSoftware.Windows.Controls.SyntaxEditor;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/syntaxeditor", "ActiproSoftware.Windows.Controls.SyntaxEditor")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/syntaxeditor", "ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation")]

namespace ActiproSoftware.Text
{
	/// <summary>The text an editor holds.</summary>
	public interface ITextDocument
	{
		string Text { get; set; }
	}
}

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
	public class EditorSnapshotChangedEventArgs : EventArgs
	{
		public EditorSnapshotChangedEventArgs(string typedText)
		{
			TypedText = typedText;
		}

		/// <summary>The text the change inserted by typing (empty when text was only removed; null when Text was set, not typed).</summary>
		public string TypedText { get; }
	}

	/// <summary>Plain text editor in a fixed-width font.</summary>
	public class SyntaxEditor : TextBox
	{
		public SyntaxEditor()
		{
			FontFamily = new FontFamily("Consolas, Courier New");
			Document = new EditorDocument(this);
		}

		public ITextDocument Document { get; }

		public event EventHandler<EditorSnapshotChangedEventArgs> DocumentTextChanged;

		private bool m_isTextSet;

		/// <summary>Notes while Text is set (by a binding or code): that change is not typed.</summary>
		protected override void OnPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e)
		{
			bool isTextSet = m_isTextSet;
			m_isTextSet |= e.Property == TextProperty;
			try { base.OnPropertyChanged(e); }
			finally { m_isTextSet = isTextSet; }
		}

		protected override void OnTextChanged(TextChangedEventArgs e)
		{
			base.OnTextChanged(e);
			string typed = m_isTextSet ? null : string.Concat(e.Changes.Where(c => c.AddedLength > 0).Select(c => Text.Substring(c.Offset, c.AddedLength)));
			DocumentTextChanged?.Invoke(this, new EditorSnapshotChangedEventArgs(typed));
		}

		private class EditorDocument : ITextDocument
		{
			private readonly TextBox m_editor;

			public EditorDocument(TextBox editor)
			{
				m_editor = editor;
			}

			public string Text
			{
				get { return m_editor.Text; }
				set { m_editor.Text = value; }
			}
		}
	}
}

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
	public class CompletionItem
	{
		public CompletionItem(string text, string description = null)
		{
			Text = text;
			Description = description;
		}

		public string Text { get; set; }
		public string Description { get; set; }

		public override string ToString() => Text;
	}

	/// <summary>List of completion items; the picked one (Enter or double-click) is inserted at the editor's caret.</summary>
	public class CompletionSession
	{
		public List<CompletionItem> Items { get; } = new List<CompletionItem>();

		public void Open(SyntaxEditor editor)
		{
			var list = new ListBox { ItemsSource = Items, MaxHeight = 200, SelectedIndex = 0 };
			var popup = new Popup
			{
				Child = list, PlacementTarget = editor, Placement = PlacementMode.Bottom, StaysOpen = false,
				PlacementRectangle = editor.GetRectFromCharacterIndex(editor.CaretIndex)
			};
			Action commit = () =>
			{
				if (list.SelectedItem is CompletionItem item)
				{
					int caret = editor.CaretIndex;
					editor.Text = editor.Text.Insert(caret, item.Text);
					editor.CaretIndex = caret + item.Text.Length;
				}
				popup.IsOpen = false;
				editor.Focus();
			};
			list.MouseDoubleClick += (s, e) => commit();
			list.KeyDown += (s, e) =>
			{
				if (e.Key == Key.Enter)
					commit();
				else if (e.Key == Key.Escape)
					popup.IsOpen = false;
			};
			list.Loaded += (s, e) => list.Focus();
			popup.IsOpen = true;
		}
	}
}
