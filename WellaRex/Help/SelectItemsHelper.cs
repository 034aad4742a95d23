/*
 * Opens Explorer on the folders that hold the given files or folders and selects them there, as
 * done after compression or extraction when "open folder" is on. Paths are grouped by their
 * parent folder and each group is shown with one SHOpenFolderAndSelectItems call; paths that no
 * longer exist are left out.
 */
namespace WellaRex.Help
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;

    public static class SelectItemsHelper
    {
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr ILCreateFromPath(string pszPath);

        [DllImport("shell32.dll")]
        private static extern void ILFree(IntPtr pidl);

        [DllImport("shell32.dll")]
        private static extern int SHOpenFolderAndSelectItems(IntPtr pidlFolder, uint cidl, IntPtr[] apidl, uint dwFlags);

        public static void SelectFileObjects(string[] paths)
        {
            if (paths == null)
            {
                return;
            }
            // A folder path may end with a separator ("D:\out\a\"); it is trimmed so its parent is
            // the folder that contains it.
            var groups = paths.Where(p => !string.IsNullOrEmpty(p))
                .Select(p => p.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))
                .Where(p => File.Exists(p) || Directory.Exists(p))
                .GroupBy(p => Path.GetDirectoryName(p), StringComparer.OrdinalIgnoreCase)
                .Where(g => !string.IsNullOrEmpty(g.Key));
            foreach (var group in groups)
            {
                IntPtr folder = ILCreateFromPath(group.Key);
                if (folder == IntPtr.Zero)
                {
                    continue;
                }
                var items = group.Distinct(StringComparer.OrdinalIgnoreCase).Select(ILCreateFromPath).Where(pidl => pidl != IntPtr.Zero).ToArray();
                try
                {
                    SHOpenFolderAndSelectItems(folder, (uint)items.Length, items, 0);
                }
                finally
                {
                    foreach (var item in items)
                    {
                        ILFree(item);
                    }
                    ILFree(folder);
                }
            }
        }
    }
}
