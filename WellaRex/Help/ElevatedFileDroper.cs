/*
 * Takes files dropped from Explorer onto a window even when the program runs elevated, where
 * Windows blocks OLE drag and drop from the lower-integrity Explorer. AddHook lets WM_DROPFILES,
 * WM_COPYDATA and WM_COPYGLOBALDATA through the window's message filter, registers the window for
 * shell drops and hooks its message loop. Each WM_DROPFILES fills DropFilePaths and DropPoint (in
 * client device pixels) and raises DragDrop. RemoveHook undoes the hook and the drop registration.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace WellaRex.Help
{
    /// <summary>
    /// 管理员权限下的文件拖放
    /// </summary>
    public class ElevatedFileDroper
    {
        private const int WM_DROPFILES = 0x0233;
        private const int WM_COPYDATA = 0x004A;
        private const int WM_COPYGLOBALDATA = 0x0049;
        private const uint MSGFLT_ALLOW = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool ChangeWindowMessageFilterEx(IntPtr hWnd, int message, uint action, IntPtr pChangeFilterStruct);

        [DllImport("shell32.dll")]
        private static extern void DragAcceptFiles(IntPtr hWnd, bool fAccept);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern uint DragQueryFile(IntPtr hDrop, uint iFile, StringBuilder lpszFile, int cch);

        [DllImport("shell32.dll")]
        private static extern bool DragQueryPoint(IntPtr hDrop, out POINT lppt);

        [DllImport("shell32.dll")]
        private static extern void DragFinish(IntPtr hDrop);

        /// <summary>
        /// 接收拖放的窗口
        /// </summary>
        public HwndSource HwndSource { get; set; }

        /// <summary>
        /// 拖放的文件路径
        /// </summary>
        public string[] DropFilePaths { get; private set; } = new string[0];

        /// <summary>
        /// 放下位置（窗口客户区，设备像素）
        /// </summary>
        public Point DropPoint { get; private set; }

        /// <summary>
        /// 文件放下
        /// </summary>
        public event EventHandler DragDrop;

        public void AddHook()
        {
            IntPtr hwnd = HwndSource.Handle;
            ChangeWindowMessageFilterEx(hwnd, WM_DROPFILES, MSGFLT_ALLOW, IntPtr.Zero);
            ChangeWindowMessageFilterEx(hwnd, WM_COPYDATA, MSGFLT_ALLOW, IntPtr.Zero);
            ChangeWindowMessageFilterEx(hwnd, WM_COPYGLOBALDATA, MSGFLT_ALLOW, IntPtr.Zero);
            DragAcceptFiles(hwnd, true);
            HwndSource.AddHook(WndProc);
        }

        public void RemoveHook()
        {
            if (HwndSource == null)
            {
                return;
            }
            HwndSource.RemoveHook(WndProc);
            DragAcceptFiles(HwndSource.Handle, false);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_DROPFILES)
            {
                IntPtr hDrop = wParam;
                uint count = DragQueryFile(hDrop, 0xFFFFFFFF, null, 0);
                string[] paths = new string[count];
                for (uint i = 0; i < count; i++)
                {
                    var path = new StringBuilder((int)DragQueryFile(hDrop, i, null, 0) + 1);
                    DragQueryFile(hDrop, i, path, path.Capacity);
                    paths[i] = path.ToString();
                }
                DragQueryPoint(hDrop, out POINT point);
                DragFinish(hDrop);
                DropFilePaths = paths;
                DropPoint = new Point(point.X, point.Y);
                handled = true;
                DragDrop?.Invoke(this, EventArgs.Empty);
            }
            return IntPtr.Zero;
        }
    }
}
