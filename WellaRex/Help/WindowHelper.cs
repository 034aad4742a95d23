/*
 * Extension helpers for WPF windows. ActiveWindow lifts a window above the others by turning
 * Topmost on for 100 ms and then off again. IsDialog reads a non-public flag of Window by
 * reflection. GetWindow<T> creates a new window of type T and either centres it or cascades it
 * from the windows of that type that are already open.
 */
namespace WellaRex.Help
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using System.Windows;

    /// <summary>
    /// 窗口Helper
    /// </summary>
    public static class WindowHelper
    {
        [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "IsIconic")]
        private static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "SetWindowPos", CharSet = CharSet.Auto)]
        private static extern int SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int Width, int Height, int flags);

        /// <summary>
        /// Because this is async void, the caller gets control back at the await, before Topmost is
        /// cleared, and nothing can observe when it finishes; a null window is ignored.
        /// </summary>
        public static async void ActiveWindow(this Window window)
        {
            if (window != null)
            {
                window.Topmost = true;
                await Task.Delay(100);
                window.Topmost = false;
            }
        }

        /// <summary>
        /// 窗口是否为对话框
        /// </summary>
        /// <param name="window">窗口</param>
        /// <returns>窗口是否为对话框</returns>
        public static bool IsDialog(this Window window)
        {
            // Reads the private instance field _showingAsDialog declared on Window through
            // reflection and unboxes it to bool.
            return (bool)typeof(Window).GetField("_showingAsDialog", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
        }

        /// <summary>
        /// 获取窗口
        /// 非第一个窗口有偏移
        /// </summary>
        /// <typeparam name="T">窗口类型</typeparam>
        /// <returns>窗口</returns>
        public static T GetWindow<T>()
            where T : Window, new()
        {
            T window = new T();
            // Example: with windows of type T open at Left 100/Top 80 and at Left 300/Top 50, the
            // new one goes to Left 320, Top 100, because each axis takes its own maximum plus 20.
            if (Application.Current.Windows.OfType<T>().Count() > 1)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = Application.Current.Windows.OfType<T>().Max(x => x.Left) + 20;
                window.Top = Application.Current.Windows.OfType<T>().Max(x => x.Top) + 20;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            return window;
        }
    }
}
