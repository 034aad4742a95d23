/*
 * Size and naming helpers for paths on disk. One formats a byte count with a binary-unit suffix,
 * one sums the bytes under a file or folder by recursing through subfolders, and two find a file
 * or folder name that does not exist yet by adding (1), (2) and so on. Each method reads the file
 * system only at the moment it is called, so a name it returns can still be taken before the
 * caller uses it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace WellaRex.Utils
{
    /// <summary>
    /// 获取文件的大小
    /// </summary>
    public class FileInfoHelper
    {
        private static readonly string[] suffixes = new string[] { " B", " KB", " MB", " GB", " TB", " PB" };

        /// <summary>
        /// Get a human-readable binary (IEC) size (or bitrate or throughput).
        /// </summary>
        public static string BytesToReadableValue(long number)
        {
            // Each step compares against the next power of 1024 and divides by the previous one.
            // For 1536, the ratio at i=0 is 1.5, so the loop moves on; at i=1 it drops below 1 and
            // returns 1536/1024 = 1.50 KB. For 500, it returns 500.00 B. The n2 format uses the
            // current culture's separators.
            double divisor = 1;
            for (int i = 0; i < suffixes.Length; i++)
            {
                double factor = Math.Pow(1024, i + 1);
                double temp = number / factor;
                if (temp < 1)
                {
                    return (number / divisor).ToString("n2") + suffixes[i];
                }

                divisor = factor;
            }

            // Reached only at 1024^6 bytes or more, and then returns the plain number with no
            // suffix; a negative count returns at the first step with B.
            return number.ToString();
        }
        /// <summary>
        /// 获取文件/文件夹大小
        /// </summary>
        public static long GetDirectoryLength(string dirPath)
        {
            long len = 0;
            //判断该路径是否存在（是否为文件夹）
            if (!Directory.Exists(dirPath))
            {
                // Any path that is not an existing folder is read as a file, so a missing path
                // throws from FileInfo.Length rather than returning 0.
                len = new FileInfo(dirPath).Length;
            }
            else
            {
                //定义一个DirectoryInfo对象
                DirectoryInfo di = new DirectoryInfo(dirPath);

                //通过GetFiles方法，获取di目录中的所有文件的大小
                foreach (FileInfo fi in di.GetFiles())
                {
                    len += fi.Length;
                }

                //获取di中所有的文件夹，并存到一个新的对象数组中，以进行递归
                DirectoryInfo[] dis = di.GetDirectories();
                if (dis.Length > 0)
                {
                    for (int i = 0; i < dis.Length; i++)
                    {
                        // Adds each subfolder's total recursively, so files at every depth are
                        // counted once; an unreadable folder makes GetFiles or GetDirectories
                        // throw and aborts the whole sum.
                        len += GetDirectoryLength(dis[i].FullName);
                    }
                }
            }
            return len;
        }

        /// <summary>
        /// 检查文件名是否重复,循环直到名称不重复
        /// </summary>
        public static string DuplicateNameVerify(string fileName,string sufix,int? duplicationCount=default)
        {
            string newPath;
            // A null count means the first try, with no number; because the default of int? is
            // null, passing 0 explicitly yields (0).
            if(duplicationCount==default)
                newPath = fileName + sufix;
            else
                newPath = fileName + $"({duplicationCount})" + sufix;
            if (!File.Exists(newPath))
            {
                return newPath;
            }
            else
            {
                // Tries the next number by recursion, one call per name that is taken: if doc.zip
                // exists it tries doc(1).zip, then doc(2).zip. Only files are checked, so a folder
                // with the same name is not treated as taken.
                return DuplicateNameVerify(fileName, sufix, duplicationCount.GetValueOrDefault() + 1);
            }
        }

        /// <summary>
        /// 获取不重复的文件夹路径
        /// </summary>
        public static string GetNewFolderFullPath(string path)
        {
            string derictory = path;
            int number = 0;
            while (Directory.Exists(derictory))
            {
                ++number;
                // Appends the number directly to the path: if D:\out exists it tries D:\out(1),
                // then D:\out(2). A trailing separator in path would turn the number into a
                // subfolder name. Only folders are checked.
                derictory = string.Format("{0}({1})", path, number);
            }
            return derictory;
        }
    }
}
