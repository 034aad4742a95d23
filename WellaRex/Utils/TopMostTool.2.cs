/*
 * Brings a window to the front through user32 calls. FindWindow, SetWindowPos and ShowWindowAsync
 * are declared here, and both TopMostWindows overloads move onto the UI dispatcher, take the
 * window's native handle, show it and ask Windows to make it the foreground window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace WellaRex.Utils
{
    /// <summary>
    /// 窗体置顶
    /// </summary>
    public class TopMostTool
    {
        //常变量  
        const int HWND_TOPMOST = -1;
        const int HWND_NOTOPMOST = -2;
        const uint SWP_NOMOVE = 0X2;
        const uint SWP_NOSIZE = 1;

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("User32.dll")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        //将指定窗体激活，显示到最前方
        [DllImport("user32.dll")]
        public static extern int SetForegroundWindow(IntPtr hWnd);

        //设置指定的程序窗体置顶显示
        public static void TopMostWindows()
        {
            // Nothing runs when there is no Application; Invoke blocks the caller until the UI
            // thread has finished.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                if (Application.Current?.MainWindow == null)
                    return;

                // A hidden main window is shown first, because WindowInteropHelper.Handle is zero
                // until the window has a native handle, and showing the window creates one.
                if (!Application.Current.MainWindow.IsVisible)
                {
                    Application.Current.MainWindow.Show();
                }
                var windowHandle = new WindowInteropHelper(Application.Current.MainWindow).Handle;
                ShowWindowAsync(windowHandle, 1);
                // Windows can refuse a foreground request when the calling process is not allowed
                // to take the foreground.
                SetForegroundWindow(windowHandle);
            });
        }

        public static void TopMostWindows(Window window)
		{
            Application.Current?.Dispatcher.Invoke(() =>
            {
                // Unlike the main-window overload, this one does not show the window first, so a
                // window that was never shown has a zero handle.
                if (window == null)
                    return;
                var windowHandle = new WindowInteropHelper(window).Handle;
                ShowWindowAsync(windowHandle, 1);
                SetForegroundWindow(windowHandle);
            });
        }
    }
}
