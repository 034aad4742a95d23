/*
 * Creates one store context for the whole process and binds it to a desktop window handle through
 * the COM window-initialization interface. Store dialogs opened from it then have an owner window.
 * Later calls return the cached context, whatever window they pass.
 */
using Windows.Services.Store;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Torlavex.AppBase
{
    public static class MicrosoftStoreHelper
    {
        /// <summary>
        /// Shared by every caller; it is set once and never reset, so the first caller's window
        /// stays the owner.
        /// </summary>
        private static StoreContext _storeContext;

        public static StoreContext GetDefaultStoreContext(Window parentWindow = null)
        {
            if (_storeContext == null)
            {
                // 获取主窗口句柄
                IntPtr parentWindowHandle = IntPtr.Zero;
                if (parentWindow == null)
                {
                    Process currentProcess = Process.GetCurrentProcess();
                    // With no window given, the process's main window handle is used; it is zero
                    // when the process has no main window.
                    parentWindowHandle = currentProcess.MainWindowHandle;
                }
                else
                {
                    WindowInteropHelper helper = new WindowInteropHelper(parentWindow);
                    parentWindowHandle = helper.Handle;
                }
                _storeContext = StoreContext.GetDefault();
                // Casting through object makes the cast a COM interface query instead of a
                // compile-time conversion.
                IInitializeWithWindow initWindow = (IInitializeWithWindow)(object)_storeContext;
                initWindow.Initialize(parentWindowHandle);
            }
            return _storeContext;
        }

    }

    [ComImport]
    [Guid("3E68D4BD-7135-4D10-8018-9FB6D9F33FA1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IInitializeWithWindow
    {
        void Initialize(IntPtr hwnd);
    }

}
