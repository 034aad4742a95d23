/*
 * Raises windows, checks whether a WPF window is shown modally, and creates windows that cascade
 * from existing ones of the same type.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

namespace WellaRex.UpgradeVersion.Utils
{
    public static class WindowHelper
    {
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int Width, int Height, int flags);

        /// <summary>
        /// Staying topmost for 100 ms pulls the window above others, after which it returns to
        /// normal stacking; a null window is ignored. Because this is async void, callers continue
        /// before Topmost is reset.
        /// </summary>
        public static async void ActiveWindow(Window window)
        {
            if (window != null)
            {
                window.Topmost = true;
                await Task.Delay(100);
                window.Topmost = false;
            }
        }

        /// <summary>
        /// Reads WPF's private _showingAsDialog field by reflection. WindowViewModelBase needs this
        /// because DialogResult may be set only on a window shown with ShowDialog.
        /// </summary>
        public static bool IsDialog(Window window)
        {
            return (bool)typeof(Window)
                .GetField("_showingAsDialog", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(window);
        }

        /// <summary>
        /// Always returns a new window that has not been shown. When more than one T is listed, the
        /// new window is placed 20 units right of and below the largest Left and Top among them.
        /// </summary>
        public static T GetWindow<T>() where T : Window, new()
        {
            var tempWindow = new T();
            var count = Application.Current.Windows.OfType<T>().Count();
            if (count > 1)
            {
                tempWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                tempWindow.Left = Application.Current.Windows.OfType<T>().Max(x => x.Left) + 20;
                tempWindow.Top = Application.Current.Windows.OfType<T>().Max(x => x.Top) + 20;
            }
            else
            {
                tempWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            return tempWindow;
        }
    }
}
