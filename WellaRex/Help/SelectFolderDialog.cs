/*
 * Shows the Windows folder picker through the COM file-dialog interfaces in NativeMethods and
 * keeps the chosen path. A caller sets InitialFolder or DefaultFolder, calls a ShowDialog
 * overload, and reads Folder only when it returns true. RunDialog adds picker flags to the
 * dialog's current options and turns each path into a shell item. It then shows the dialog modally
 * over the owner handle and copies and frees the native display-name string. Dispose does nothing.
 */
namespace WellaRex.Help
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using WellaRex.Common;

    /// <summary>
    /// 弹出文件路径选择框
    /// </summary>
    public class SelectFolderDialog
    {
        /// <summary>
        /// 初始路径
        /// </summary>
        public string InitialFolder { get; set; }

        /// <summary>
        /// 默认路径
        /// </summary>
        public string DefaultFolder { get; set; }

        /// <summary>
        /// 文件路径切片
        /// </summary>
        public string Folder { get; set; }

        protected bool RunDialog(IntPtr hwndOwner)
        {
            var dialog = (NativeMethods.IFileDialog)new NativeMethods.FileOpenDialogRCW();

            // Options are read first and then OR-ed, so the dialog's existing flags are kept
            // rather than replaced.
            dialog.GetOptions(out uint options);

            // PICKFOLDERS | FORCEFILESYSTEM | NOVALIDATE | NOTESTFILECREATE | DONTADDTORECENT
            options |= 0x02010160u;
            dialog.SetOptions(options);

            // 设置初始路径
            if (InitialFolder != null)
            {
                Guid guid = new Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE");

                // A path the shell cannot parse, such as one that does not exist, gives a non-zero
                // HRESULT and is skipped, so the dialog opens at a folder of its own choosing.
                if (NativeMethods.SHCreateItemFromParsingName(InitialFolder, IntPtr.Zero, ref guid, out NativeMethods.IShellItem directoryShellItem) == 0)
                {
                    dialog.SetFolder(directoryShellItem);
                }
            }

            // 设置默认路径
            if (DefaultFolder != null)
            {
                Guid guid = new Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE");

                if (NativeMethods.SHCreateItemFromParsingName(DefaultFolder, IntPtr.Zero, ref guid, out NativeMethods.IShellItem directoryShellItem) == 0)
                {
                    dialog.SetDefaultFolder(directoryShellItem);
                }
            }

            // 展示路径选择对话框
            if (dialog.Show(hwndOwner) == 0
                && dialog.GetResult(out NativeMethods.IShellItem resultShellItem) == 0
                && resultShellItem.GetDisplayName(0x80058000u, out IntPtr pszString) == 0)
            {
                if (pszString != IntPtr.Zero)
                {
                    try
                    {
                        Folder = Marshal.PtrToStringAuto(pszString);
                        return true;
                    }
                    finally
                    {
                        // The shell allocates this string with the COM task allocator, so it is
                        // freed here; the finally block runs even after the return above.
                        Marshal.FreeCoTaskMem(pszString);
                    }
                }
            }

            // Reached when the user cancels, since Show then returns a non-zero HRESULT, or when
            // no name came back; Folder keeps its earlier value.
            return false;
        }

        /// <summary>
        /// 展示文件路径选择对话框
        /// </summary>
        /// <param name="owner">文件路径选择对话框</param>
        /// <returns>文件路径选择对话框结果</returns>
        public bool ShowDialog(IWin32Window owner)
        {
            // A null owner passes a zero handle, which leaves the dialog without an owner window.
            IntPtr handle = owner != null ? owner.Handle : IntPtr.Zero;
            return RunDialog(handle);
        }

        /// <summary>
        /// 展示文件路径选择对话框
        /// </summary>
        /// <returns>文件路径选择对话框结果</returns>
        public bool ShowDialog()
        {
            // Uses the application's main window as owner; before that window has a native handle,
            // this handle is zero.
            IntPtr handle = new WindowInteropHelper(Application.Current.MainWindow).Handle;
            return RunDialog(handle);
        }

        /// <summary>
        /// 销毁文件路径选择对话框
        /// </summary>
        public void Dispose()
        {
        }
    }
}
