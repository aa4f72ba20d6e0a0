using System.Windows.Threading;

namespace weldeDor.sccmTeleporter
{
    /// <summary>
    /// Lets the dispatcher of the UI thread do its pending work (as DoEvents does in Windows Forms).
    /// </summary>
    public static class DispatcherHelper
    {
        public static void DoEvents()
        {
            var frame = new DispatcherFrame();
            // Background priority ranks below input and rendering, so all such queued work runs
            // before this callback ends the frame and PushFrame returns.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(f => ((DispatcherFrame)f).Continue = false), frame);
            Dispatcher.PushFrame(frame);
        }
    }
}
