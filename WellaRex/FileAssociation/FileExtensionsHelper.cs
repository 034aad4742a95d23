/*
 * The archive extensions the program offers to open, and setting or removing this program as
 * their default app. Each extension gets the ProgID prefix followed by the extension, an open
 * command for the given executable, and the icon named after the extension in the icon folder
 * (default.ico when there is none). The shell is told once per call so icons refresh together.
 */
using System.IO;
using System.Linq;
using WellaRex.Utils;

namespace WellaRex.FileAssociation
{
    public static class FileExtensionsHelper
    {
        /// <summary>
        /// 所有可设为默认应用的扩展名
        /// </summary>
        public static string[] ExtDefaultApp_All => FileFomatHelper.AssociationFormat.ToArray();

        /// <summary>
        /// 设置默认应用
        /// </summary>
        public static void SetDefaultApp(string progIdPrefix, string exePath, string iconFolder, string[] extensions)
        {
            string command = FileAssociationHelpr.OpenCommand(exePath);
            foreach (string extension in extensions)
            {
                FileAssociationHelpr.SetAssociation(extension, progIdPrefix + extension, null, command, GetIconPath(iconFolder, extension));
            }
            FileAssociationHelpr.FlushIcons();
        }

        /// <summary>
        /// 取消默认应用
        /// </summary>
        public static void CancelDefaultApp(string progIdPrefix, string[] extensions)
        {
            foreach (string extension in extensions)
            {
                FileAssociationHelpr.CancelAssociation(extension, progIdPrefix + extension);
            }
            FileAssociationHelpr.FlushIcons();
        }

        internal static string GetIconPath(string iconFolder, string extension)
        {
            string iconPath = Path.Combine(iconFolder, extension.TrimStart('.') + ".ico");
            return File.Exists(iconPath) ? iconPath : Path.Combine(iconFolder, "default.ico");
        }
    }
}
