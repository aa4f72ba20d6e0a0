using System.Windows;
using Telerik.Windows.Controls;

namespace weldeDor.sccmTeleporter.Logic.Manager
{
  /// <summary>
  /// Shows messages to the user and returns the answer.
  /// </summary>
  public static class InformationBubbleManager
  {
    /// <summary>
    /// Shows an error message with the given buttons; returns the button pressed.
    /// </summary>
    public static MessageBoxShowResult ShowError(string message, string caption, MessageBoxButtons buttons)
    {
      // Any button set other than YesNo, YesNoCancel or OKCancel falls back to a single OK button.
      MessageBoxButton button = buttons == MessageBoxButtons.YesNo ? MessageBoxButton.YesNo
        : buttons == MessageBoxButtons.YesNoCancel ? MessageBoxButton.YesNoCancel
        : buttons == MessageBoxButtons.OKCancel ? MessageBoxButton.OKCancel : MessageBoxButton.OK;

      switch (MessageBox.Show(message, caption, button, MessageBoxImage.Error))
      {
        case MessageBoxResult.OK: return MessageBoxShowResult.OK;
        case MessageBoxResult.Cancel: return MessageBoxShowResult.Cancel;
        case MessageBoxResult.Yes: return MessageBoxShowResult.Yes;
        case MessageBoxResult.No: return MessageBoxShowResult.No;
        // Any result other than the four mapped ones comes back as None.
        default: return MessageBoxShowResult.None;
      }
    }
  }
}
