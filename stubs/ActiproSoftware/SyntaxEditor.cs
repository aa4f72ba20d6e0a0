// Stand-in for Actipro SyntaxEditor for WPF: SyntaxEditor as a WPF TextBox (Text, DocumentTextChanged)
// and an IntelliPrompt completion list shown in a popup under the caret; the keyboard stays in the editor.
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
	public class EditorSnapshotChangedEventArgs : EventArgs
	{
		public EditorSnapshotChangedEventArgs(string typedText)
		{
			TypedText = typedText;
		}

		/// <summary>The text the change inserted by typing (empty when text was only removed; null when Text was set, not typed).</summary>
		public string TypedText { get; }
	}
}

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
	/// <summary>Plain text editor in a fixed-width font.</summary>
	public class SyntaxEditor : TextBox
	{
		public SyntaxEditor()
		{
			FontFamily = new FontFamily("Consolas, Courier New");
		}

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

	/// <summary>
	/// List of completion items under the caret; the editor keeps the keyboard: Up/Down choose, Enter, Tab or a double-click picks,
	/// Escape or any other key closes the list (the key goes to the editor). The picked item takes the place of the part of it that
	/// stands before the caret (typed so far), else it is inserted there.
	/// </summary>
	public class CompletionSession
	{
		public List<CompletionItem> Items { get; } = new List<CompletionItem>();

		public void Open(SyntaxEditor editor)
		{
			var list = new ListBox { ItemsSource = Items, MaxHeight = 200, SelectedIndex = 0, Focusable = false };
			var popup = new Popup
			{
				Child = list, PlacementTarget = editor, Placement = PlacementMode.Bottom, StaysOpen = false,
				PlacementRectangle = editor.GetRectFromCharacterIndex(editor.CaretIndex)
			};
			Action commit = () =>
			{
				if (list.SelectedItem is CompletionItem item)
				{
					string before = editor.Text.Substring(0, editor.CaretIndex);
					int typed = Enumerable.Range(0, Math.Min(before.Length, item.Text.Length) + 1).Last(n => before.EndsWith(item.Text.Substring(0, n), StringComparison.OrdinalIgnoreCase));
					editor.Text = before.Substring(0, before.Length - typed) + item.Text + editor.Text.Substring(before.Length);
					editor.CaretIndex = before.Length - typed + item.Text.Length;
				}
				popup.IsOpen = false;
				editor.Focus();
			};
			KeyEventHandler keyDown = (s, e) =>
			{
				if (e.Key == Key.Down || e.Key == Key.Up)
					list.SelectedIndex = Math.Max(0, Math.Min(Items.Count - 1, list.SelectedIndex + (e.Key == Key.Down ? 1 : -1)));
				else if (e.Key == Key.Enter || e.Key == Key.Tab)
					commit();
				else
				{
					popup.IsOpen = false;
					editor.Focus();
					e.Handled = e.Key == Key.Escape;
					return;
				}
				list.ScrollIntoView(list.SelectedItem);
				e.Handled = true;
			};
			editor.PreviewKeyDown += keyDown;
			list.PreviewKeyDown += keyDown;
			popup.Closed += (s, e) => editor.PreviewKeyDown -= keyDown;
			list.MouseDoubleClick += (s, e) => commit();
			popup.IsOpen = true;
		}
	}
}
