/*
 * Per-user file associations under HKEY_CURRENT_USER\Software\Classes. SetAssociation writes the
 * ProgID (description, icon and open command), points the extension at it and lists it under
 * OpenWithProgids and Explorer's FileExts key. CancelAssociation undoes that for one ProgID and
 * leaves other programs' entries alone. IsAssociated needs the extension key, the ProgID key and
 * the FileExts key, with the extension's default value equal to the ProgID. FlushIcons tells the
 * shell that associations changed so icons are redrawn.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace WellaRex.Utils
{
    /// <summary>
    /// 文件关联
    /// </summary>
    public static class FileAssociationHelpr
    {
        private const string ClassesPath = "Software\\Classes\\";
        private const string FileExtsPath = "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\";

        private const int SHCNE_ASSOCCHANGED = 0x08000000;
        private const int SHCNF_IDLIST = 0x0000;

        [DllImport("shell32.dll")]
        private static extern void SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

        /// <summary>
        /// 设置文件关联
        /// </summary>
        /// <param name="extension">扩展名，带点，如 ".zip"</param>
        /// <param name="progId">ProgID</param>
        /// <param name="description">类型说明，null 时不写</param>
        /// <param name="openWithCommand">打开命令，null 时为本程序加 "%1"</param>
        /// <param name="iconPath">图标路径，null 时不写</param>
        public static void SetAssociation(string extension, string progId, string description, string openWithCommand, string iconPath)
        {
            WriteProgId(progId, description, openWithCommand ?? OpenCommand(Environment.ProcessPath), iconPath);
            using (RegistryKey extKey = Registry.CurrentUser.CreateSubKey(ClassesPath + extension))
            {
                extKey.SetValue(null, progId);
            }
            AddOpenWith(ClassesPath + extension, progId);
            AddOpenWith(FileExtsPath + extension, progId);
            // A choice the user made in Explorer overrides the Classes entry; dropping it lets the
            // association above take effect. Windows may refuse, and then the user's choice stays.
            try
            {
                Registry.CurrentUser.DeleteSubKey(FileExtsPath + extension + "\\UserChoice", false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The open command that starts exePath with the file as its argument.
        /// </summary>
        internal static string OpenCommand(string exePath) => string.Format("\"{0}\" \"%1\"", exePath);

        /// <summary>
        /// Writes the ProgID key: its description and icon when given, and its open command.
        /// </summary>
        internal static void WriteProgId(string progId, string description, string openWithCommand, string iconPath)
        {
            using (RegistryKey progKey = Registry.CurrentUser.CreateSubKey(ClassesPath + progId))
            {
                if (description != null)
                {
                    progKey.SetValue(null, description);
                }
                if (iconPath != null)
                {
                    using (RegistryKey iconKey = progKey.CreateSubKey("DefaultIcon"))
                    {
                        iconKey.SetValue(null, iconPath);
                    }
                }
                using (RegistryKey commandKey = progKey.CreateSubKey("shell\\open\\command"))
                {
                    commandKey.SetValue(null, openWithCommand);
                }
            }
        }

        /// <summary>
        /// Lists the ProgID under the OpenWithProgids sub key of keyPath.
        /// </summary>
        internal static void AddOpenWith(string keyPath, string progId)
        {
            using (RegistryKey openWith = Registry.CurrentUser.CreateSubKey(keyPath + "\\OpenWithProgids"))
            {
                openWith.SetValue(progId, new byte[0], RegistryValueKind.None);
            }
        }

        /// <summary>
        /// 取消文件关联
        /// </summary>
        public static void CancelAssociation(string extension, string progId)
        {
            using (RegistryKey extKey = Registry.CurrentUser.OpenSubKey(ClassesPath + extension, true))
            {
                if (extKey != null)
                {
                    if (string.Equals(extKey.GetValue(null) as string, progId, StringComparison.OrdinalIgnoreCase))
                    {
                        extKey.DeleteValue("", false);
                    }
                    using (RegistryKey openWith = extKey.OpenSubKey("OpenWithProgids", true))
                    {
                        openWith?.DeleteValue(progId, false);
                    }
                }
            }
            using (RegistryKey openWith = Registry.CurrentUser.OpenSubKey(FileExtsPath + extension + "\\OpenWithProgids", true))
            {
                openWith?.DeleteValue(progId, false);
            }
            Registry.CurrentUser.DeleteSubKeyTree(ClassesPath + progId, false);
        }

        /// <summary>
        /// 是否已关联
        /// </summary>
        public static bool IsAssociated(string extension, string progId)
        {
            try
            {
                using (RegistryKey extKey = Registry.CurrentUser.OpenSubKey(ClassesPath + extension))
                using (RegistryKey progKey = Registry.CurrentUser.OpenSubKey(ClassesPath + progId))
                using (RegistryKey fileExtsKey = Registry.CurrentUser.OpenSubKey(FileExtsPath + extension))
                {
                    return extKey != null && progKey != null && fileExtsKey != null
                        && string.Equals(extKey.GetValue(null) as string, progId, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 刷新图标
        /// </summary>
        public static void FlushIcons()
        {
            SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
