using System.Windows;
using System.Windows.Controls;
using weldeDor.sccmTeleporter.Model;

namespace weldeDor.sccmTeleporter.View.Main
{
    /// <summary>
    /// Main window: the source and the target pane and the log, over the main <see cref="sccmTeleporter.ViewModel"/>.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            //---- restore the tabs and the layout once the window is there, save them when it closes
            Loaded += (s, e) => ViewModel?.InitializedCommand.Execute(this);
            // With no ViewModel as DataContext, neither restore nor save happens. The window is
            // passed so its own bounds are saved.
            Closing += (s, e) => ViewModel?.PreviewClosedCommand.Execute(this);
        }

        private sccmTeleporter.ViewModel ViewModel => DataContext as sccmTeleporter.ViewModel;

        /// <summary>
        /// Mirrors the list's selection into the view model: removed items first, then added ones,
        /// so an item in both ends up selected.
        /// </summary>
        private void LogListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel == null)
                return;
            foreach (LogMessage message in e.RemovedItems)
                ViewModel.LogListSelectedItems.Remove(message);
            foreach (LogMessage message in e.AddedItems)
                ViewModel.LogListSelectedItems.Add(message);
        }
    }
}
