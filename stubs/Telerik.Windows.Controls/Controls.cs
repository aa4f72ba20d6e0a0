// Stand-in for Telerik UI for WPF: DelegateCommand and the tab, button, combo box and navigation controls as thin
// subclasses of the standard WPF controls.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
	/// <summary>ICommand over an action and an optional predicate.</summary>
	public class DelegateCommand : ICommand
	{
		private readonly Action<object> m_execute;
		private readonly Predicate<object> m_canExecute;

		public DelegateCommand(Action<object> execute) : this(execute, null) { }

		public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
		{
			m_execute = execute;
			m_canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public bool CanExecute(object parameter) => m_canExecute == null || m_canExecute(parameter);

		public void Execute(object parameter) => m_execute(parameter);
	}

	public delegate void RadSelectionChangedEventHandler(object sender, RadSelectionChangedEventArgs e);

	public class RadSelectionChangedEventArgs : SelectionChangedEventArgs
	{
		public RadSelectionChangedEventArgs(RoutedEvent routedEvent, IList removedItems, IList addedItems)
			: base(routedEvent, removedItems, addedItems)
		{
			OriginalRemovedItems = removedItems;
		}

		public IList OriginalRemovedItems { get; }
	}

	public class RadTabControl : TabControl
	{
		private bool m_isReverting;

		/// <summary>Raised when another tab is picked; setting Handled puts the previous tab back.</summary>
		public event RadSelectionChangedEventHandler PreviewSelectionChanged;

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			if (!m_isReverting && PreviewSelectionChanged != null)
			{
				var args = new RadSelectionChangedEventArgs(SelectionChangedEvent, e.RemovedItems, e.AddedItems);
				PreviewSelectionChanged(this, args);
				if (args.Handled && e.RemovedItems.Count > 0)
				{
					m_isReverting = true;
					SelectedItem = e.RemovedItems[0];
					m_isReverting = false;
					return;
				}
			}
			base.OnSelectionChanged(e);
		}
	}

	public class RadTabItem : TabItem { }

	public class RadButton : Button { }

	public class RadComboBox : ComboBox { }

	/// <summary>Navigation pane on the left (a TabControl); each RadNavigationViewItem's Header is its entry, its Content the page.</summary>
	public class RadNavigationView : TabControl
	{
		public RadNavigationView()
		{
			TabStripPlacement = Dock.Left;
		}
	}

	public class RadNavigationViewItem : TabItem { }
}

namespace Telerik.Windows.Controls.RibbonView
{
	/// <summary>No ribbon is used; this only keeps the namespace that ContentItem.cs imports.</summary>
	internal static class NamespaceHolder { }
}
