/*
 * Shell icons as WPF images. GetIcon asks the shell for the icon of a file, or only of its
 * extension when useFileAttributes is set (the file need not exist). GetDefaultIcon gives the
 * shell's plain folder or file icon. The native icon handle is copied into a frozen BitmapSource
 * and then destroyed; null comes back when the shell has no icon.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace WellaRex.Help
{
    /// <summary>
    /// 系统图标
    /// </summary>
    public static class IconHelper
    {
        public enum IconSize
        {
            Large,
            Small
        }

        private const uint SHGFI_ICON = 0x000000100;
        private const uint SHGFI_LARGEICON = 0x000000000;
        private const uint SHGFI_SMALLICON = 0x000000001;
        private const uint SHGFI_OPENICON = 0x000000002;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;
        private const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// 获取文件或扩展名的图标
        /// </summary>
        public static BitmapSource GetIcon(string path, IconSize size, bool useFileAttributes)
        {
            uint flags = useFileAttributes ? SHGFI_USEFILEATTRIBUTES : 0;
            return GetShellIcon(path, FILE_ATTRIBUTE_NORMAL, flags, size);
        }

        /// <summary>
        /// 获取默认的文件夹或文件图标
        /// </summary>
        public static BitmapSource GetDefaultIcon(IconSize size, bool isOpen, bool isFolder)
        {
            uint flags = SHGFI_USEFILEATTRIBUTES | (isOpen ? SHGFI_OPENICON : 0);
            return isFolder
                ? GetShellIcon("folder", FILE_ATTRIBUTE_DIRECTORY, flags, size)
                : GetShellIcon("file", FILE_ATTRIBUTE_NORMAL, flags, size);
        }

        private static BitmapSource GetShellIcon(string path, uint attributes, uint flags, IconSize size)
        {
            var info = new SHFILEINFO();
            flags |= SHGFI_ICON | (size == IconSize.Small ? SHGFI_SMALLICON : SHGFI_LARGEICON);
            SHGetFileInfo(path, attributes, ref info, (uint)Marshal.SizeOf(info), flags);
            if (info.hIcon == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                BitmapSource image = Imaging.CreateBitmapSourceFromHIcon(info.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                image.Freeze();
                return image;
            }
            finally
            {
                DestroyIcon(info.hIcon);
            }
        }
    }
}
