// Stand-in for Telerik UI for WPF: RadWindow as a plain WPF Window (Header is its title). Alert and Confirm show a
// WPF MessageBox; the answer is reported through DialogParameters.Closed.
using System;
using System.Windows;

namespace Telerik.Windows.Controls
{
	/// <summary>Window whose Header is shown as its title.</summary>
	public class RadWindow : Window
	{
		public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(RadWindow),
			new PropertyMetadata(null, (d, e) => ((Window)d).Title = e.NewValue?.ToString()));

		public object Header
		{
			get { return GetValue(HeaderProperty); }
			set { SetValue(HeaderProperty, value); }
		}

		/// <summary>Raised after the window closed, with its DialogResult.</summary>
		public new event EventHandler<WindowClosedEventArgs> Closed;

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			Closed?.Invoke(this, new WindowClosedEventArgs { DialogResult = DialogResult });
		}

		public static void Alert(object content)
		{
			Alert(new DialogParameters { Content = content });
		}

		/// <summary>Shows the content with an OK button (the button keeps MessageBox's own caption).</summary>
		public static void Alert(DialogParameters parameters)
		{
			MessageBox.Show(parameters.Content?.ToString() ?? "", parameters.Header?.ToString() ?? "", MessageBoxButton.OK);
			parameters.Closed?.Invoke(null, new WindowClosedEventArgs { DialogResult = true });
		}

		public static void Confirm(object content, EventHandler<WindowClosedEventArgs> closed)
		{
			Confirm(new DialogParameters { Content = content, Closed = closed });
		}

		/// <summary>Asks OK/Cancel; DialogResult is true for OK.</summary>
		public static void Confirm(DialogParameters parameters)
		{
			MessageBoxResult result = MessageBox.Show(parameters.Content?.ToString() ?? "", parameters.Header?.ToString() ?? "",
				MessageBoxButton.OKCancel, MessageBoxImage.Question);
			parameters.Closed?.Invoke(null, new WindowClosedEventArgs { DialogResult = result == MessageBoxResult.OK });
		}
	}

	/// <summary>What Alert and Confirm show, and whom they tell the answer.</summary>
	public class DialogParameters
	{
		public object Content { get; set; }
		public object Header { get; set; }
		public object OkButtonContent { get; set; }
		public EventHandler<WindowClosedEventArgs> Closed { get; set; }
	}

	public class WindowClosedEventArgs : EventArgs
	{
		public bool? DialogResult { get; set; }
	}

	public enum MessageBoxButtons { OK, OKCancel, YesNo, YesNoCancel }

	public enum MessageBoxShowResult { None, OK, Cancel, Yes, No }
}
