// Stand-in for HandyControl.Controls.MessageBox (outside code, not served here): hands on to
// System.Windows.MessageBox.
using System.Windows;

namespace HandyControl.Controls
{
    public sealed class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption = null,
            MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None,
            MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            return System.Windows.MessageBox.Show(messageBoxText, caption ?? string.Empty, button, icon, defaultResult);
        }
    }
}
