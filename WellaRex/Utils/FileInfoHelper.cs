/*
 * Turns byte counts into text with a unit, totals a folder tree's size, makes file or folder
 * paths unique by adding a number in parentheses, and checks that a folder can be written.
 */
using System;
using System.IO;

namespace WellaRex.Utils
{
    public class FileInfoHelper
    {
        private static readonly string[] suffixes = { " B", " KB", " MB", " GB", " TB", " PB" };

        /// <summary>
        /// Each pass checks whether the value is below the next power of 1024 and, if so, divides
        /// by the previous power. For 1536, 1536/1024 is not below 1, so divisor becomes 1024;
        /// 1536/1048576 is below 1, giving "1.50 KB". "n2" uses the current culture's separators,
        /// and from 1024^6 bytes up the plain number is returned.
        /// </summary>
        public static string BytesToReadableValue(long number)
        {
            double divisor = 1;
            for (int i = 0; i < suffixes.Length; i++)
            {
                double currentLevel = Math.Pow(1024, i + 1);
                if ((number / currentLevel) < 1)
                {
                    return (number / divisor).ToString("n2") + suffixes[i];
                }
                divisor = currentLevel;
            }
            return number.ToString();
        }




        /// <summary>
        /// 获取文件夹大小（总大小）
        /// </summary>
        public static long GetDirectoryLength(string dirPath)
        {
            long length = 0;

            // A path that is not an existing folder is treated as a file, so a missing path throws
            // FileNotFoundException when Length is read.
            if (!Directory.Exists(dirPath))
            {
                FileInfo fileInfo = new FileInfo(dirPath);
                return fileInfo.Length;
            }

            DirectoryInfo di = new DirectoryInfo(dirPath);
            foreach (FileInfo fileInfo in di.GetFiles())//计算文件大小   
            {
                length += fileInfo.Length;
            }

            DirectoryInfo[] dis = di.GetDirectories();
            if (dis.Length > 0)
            {
                for (int i = 0; i < dis.Length; i++)
                {
                    length += GetDirectoryLength(dis[i].FullName);//计算子文件夹大小   
                }
            }
            return length;
        }

        /// <summary>
        /// Tries name+suffix, then name(1)+suffix, name(2)+suffix and so on, recursing until no
        /// file exists. For "a" and ".txt", with a.txt and a(1).txt present, the result is
        /// a(2).txt.
        /// </summary>
        public static string DuplicateNameVerify(string fileName, string sufix, int? duplicationCount = null)
        {
            string newFilePath;
            if (duplicationCount == null)
            {
                newFilePath = fileName + sufix;
            }
            else
            {
                newFilePath = fileName + $"({duplicationCount})" + sufix;
            }
            if (File.Exists(newFilePath))
            {
                var count = duplicationCount ?? 0;
                count++;
                return DuplicateNameVerify(fileName, sufix, count);
            }
            return newFilePath;
        }

        /// <summary>
        /// True when a file can be created in the folder; the probe file is deleted on close.
        /// </summary>
        public static bool IsDirectoryWritable(string directory)
        {
            try
            {
                using (File.Create(Path.Combine(directory, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// The same numbering for folders: "D:\x\b" becomes "D:\x\b(1)" when taken. Only folders
        /// are checked.
        /// </summary>
        public static string GetNewFolderFullPath(string path)
        {
            string dir = path;
            int i = 0;
            while (Directory.Exists(dir))
            {
                i++;
                dir = string.Format("{0}({1})", path, i);
            }
            return dir;
        }
    }
}
