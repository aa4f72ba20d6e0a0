// Stand-in for Telerik UI for WPF: DelegateCommand and the tab, button, combo box, navigation and busy-indicator
// controls as thin subclasses of the standard WPF controls.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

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
			OriginalAddedItems = addedItems;
		}

		public IList OriginalRemovedItems { get; }
		public IList OriginalAddedItems { get; }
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

	/// <summary>Panel whose children are covered by a progress overlay showing BusyContent while IsBusy is true.</summary>
	public class RadBusyIndicator : Grid
	{
		public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool), typeof(RadBusyIndicator),
			new PropertyMetadata(false, (d, e) => ((RadBusyIndicator)d).m_overlay.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

		public static readonly DependencyProperty BusyContentProperty = DependencyProperty.Register("BusyContent", typeof(object), typeof(RadBusyIndicator),
			new PropertyMetadata("Loading..."));

		private readonly Border m_overlay;

		public RadBusyIndicator()
		{
			var busyContent = new ContentPresenter { Margin = new Thickness(4) };
			busyContent.SetBinding(ContentPresenter.ContentProperty, new Binding("BusyContent") { Source = this });
			m_overlay = new Border
			{
				Background = new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF)), Visibility = Visibility.Collapsed,
				Child = new StackPanel
				{
					HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center,
					Children = { busyContent, new ProgressBar { IsIndeterminate = true, Width = 150, Height = 12 } }
				}
			};
			SetZIndex(m_overlay, int.MaxValue);
			SetRowSpan(m_overlay, 100);
			SetColumnSpan(m_overlay, 100);
			Children.Add(m_overlay);
		}

		public bool IsBusy
		{
			get { return (bool)GetValue(IsBusyProperty); }
			set { SetValue(IsBusyProperty, value); }
		}

		public object BusyContent
		{
			get { return GetValue(BusyContentProperty); }
			set { SetValue(BusyContentProperty, value); }
		}
	}
}

namespace Telerik.Windows.Controls.RibbonView
{
	/// <summary>No ribbon is used; this only keeps the namespace that content.cs imports.</summary>
	internal static class NamespaceHolder { }
}
