// Stand-in for HandyControl.Controls.Growl (outside code, not served here): the notice is shown
// with System.Windows.MessageBox on the UI thread.
using System.Windows;
using HandyControl.Data;

namespace HandyControl.Controls
{
    public class Growl
    {
        public static void Warning(GrowlInfo growlInfo)
        {
            if (growlInfo == null) return;
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Invoke(() => Warning(growlInfo));
                return;
            }
            System.Windows.MessageBox.Show(growlInfo.Message ?? string.Empty, string.Empty, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
