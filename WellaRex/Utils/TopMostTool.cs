/*
 * Brings a window to the front from any thread. It moves onto the WPF dispatcher, then calls the
 * user32 functions ShowWindowAsync and SetForegroundWindow on the window's native handle.
 */
using WellaRex.View;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace WellaRex.Utils
{
    public class TopMostTool
    {
        [DllImport("User32.dll", EntryPoint = "ShowWindowAsync")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern int SetForegroundWindow(IntPtr hWnd);


        //置顶主窗体
        public static void TopMostWindows()
        {
            // Dispatcher.Invoke runs the block synchronously on the UI thread, so the caller waits
            // until the window has been raised; with no current Application nothing happens.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                if (Application.Current?.MainWindow != null)
                {
                    if (!Application.Current.MainWindow.IsVisible)
                    {
                        // Showing a hidden main window first gives it a native handle, which
                        // WindowInteropHelper needs; a window that was never shown has none.
                        Application.Current.MainWindow.Show();
                    }
                    var hwnd = new WindowInteropHelper(Application.Current.MainWindow).Handle;
                    ShowWindowAsync(hwnd, 1);
                    SetForegroundWindow(hwnd);
                }
            });
        }

        public static void TopMostWindows(Window window)
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                if (window != null)
                {
                    var hwnd = new WindowInteropHelper(window).Handle;
                    ShowWindowAsync(hwnd, 1);
                    SetForegroundWindow(hwnd);
                }
            });
        }

    }
}
