/*
 * The Microsoft Store build may not take over an extension's default app, so it only adds itself
 * to the extension's recommended apps (the "Open with" list): the ProgID (prefix followed by the
 * extension) is registered under HKEY_CURRENT_USER\Software\Classes with this program's open
 * command and icon, and listed under the extension's OpenWithProgids. The extension's own default
 * is left as it is. Resetting removes the listing and the ProgID unless the extension still
 * points at it.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using WellaRex.Common;
using WellaRex.Utils;

namespace WellaRex.FileAssociation.Microsoft.RegHelper
{
    public static class RecommendAppManager
    {
        private const string ClassesPath = "Software\\Classes\\";

        private static string ProgId(string extension) => AppInfo.Current.ProgIdPrefix + extension;

        /// <summary>
        /// 是否为该扩展名的推荐应用
        /// </summary>
        public static bool IsRecommendAppForExt(string extension)
        {
            using (RegistryKey progKey = Registry.CurrentUser.OpenSubKey(ClassesPath + ProgId(extension)))
            using (RegistryKey openWith = Registry.CurrentUser.OpenSubKey(ClassesPath + extension + "\\OpenWithProgids"))
            {
                return progKey != null && openWith != null && Array.IndexOf(openWith.GetValueNames(), ProgId(extension)) >= 0;
            }
        }

        /// <summary>
        /// 设为推荐应用
        /// </summary>
        public static void SetRecommendAppForExts(IEnumerable<string> extensions)
        {
            string command = FileAssociationHelpr.OpenCommand(Environment.ProcessPath);
            string iconFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons");
            foreach (string extension in extensions)
            {
                FileAssociationHelpr.WriteProgId(ProgId(extension), null, command, FileExtensionsHelper.GetIconPath(iconFolder, extension));
                FileAssociationHelpr.AddOpenWith(ClassesPath + extension, ProgId(extension));
            }
            FileAssociationHelpr.FlushIcons();
        }

        /// <summary>
        /// 取消推荐应用
        /// </summary>
        public static void ResetRecommendAppForExts(IEnumerable<string> extensions)
        {
            foreach (string extension in extensions)
            {
                using (RegistryKey extKey = Registry.CurrentUser.OpenSubKey(ClassesPath + extension, true))
                {
                    if (extKey == null)
                    {
                        continue;
                    }
                    using (RegistryKey openWith = extKey.OpenSubKey("OpenWithProgids", true))
                    {
                        openWith?.DeleteValue(ProgId(extension), false);
                    }
                    if (!string.Equals(extKey.GetValue(null) as string, ProgId(extension), StringComparison.OrdinalIgnoreCase))
                    {
                        Registry.CurrentUser.DeleteSubKeyTree(ClassesPath + ProgId(extension), false);
                    }
                }
            }
            FileAssociationHelpr.FlushIcons();
        }
    }
}
