/*
 * Converts byte counts into 1024-based text for reports, and inspects the disk to sum sizes
 * beneath a folder or to find a file or folder name not yet taken by appending a counter in
 * parentheses. Nothing is cached: each call reads the file system at that moment, so a name found
 * free can be taken by something else before the caller uses it.
 */
using System;
using System.IO;

namespace EventBuiredReport.Help
{
    public class FileInfoHelper
    {
        private static readonly string[] suffixes =
        { " B", " KB", " MB", " GB", " TB", " PB" };
        /// <summary>
        /// Finds the first power of 1024 that exceeds number and divides by the previous power. For
        /// example, 5,000,000 becomes 5,000,000 / 1024² = "4.77 MB", and 1023 becomes "1,023.00 B"
        /// under a culture that uses comma grouping, since "n2" follows the current culture.
        /// Negative input stops at the first step with a " B" suffix, and values of 1024⁶ or more
        /// fall through to the plain integer text.
        /// </summary>
        public static string BytesToReadableValue(long number)
        {
            var divisor = 1.0;
            for (var i = 0; i < suffixes.Length; i++)
            {
                var next_divisor = Math.Pow(1024, i + 1);
                var div = number / next_divisor;
                if (div < 1)
                {
                    return (number / divisor).ToString("n2") + suffixes[i];
                }
                divisor = next_divisor;
            }
            return number.ToString();
        }

        /// <summary>
        /// Any path that is not an existing directory is treated as a file, so a missing path
        /// throws from FileInfo.Length instead of returning 0.
        /// </summary>
        public static long GetDirectoryLength(string dirPath)
        {
            //如果给定的路径不是文件夹,则返回文件大小
            long len = 0;
            if (!Directory.Exists(dirPath))
            {
                len = new FileInfo(dirPath).Length;
                return len;
            }
            else
            {
                //定义一个DirectoryInfo对象
                DirectoryInfo di = new DirectoryInfo(dirPath);

                //通过GetFiles方法,获取di目录中的所有文件的大小
                foreach (System.IO.FileInfo fi in di.GetFiles())
                {
                    len += fi.Length;
                }
                //获取di中所有的文件夹,并存到一个新的对象数组中,以进行递归
                DirectoryInfo[] dis = di.GetDirectories();
                if (dis.Length > 0)
                {
                    for (int i = 0; i < dis.Length; i++)
                    {
                        // The method recurses once per subfolder, so call depth follows folder
                        // nesting, and a subfolder that cannot be listed throws out of the whole
                        // sum.
                        len += GetDirectoryLength(dis[i].FullName);
                    }
                }
            }
            return len;
        }

        /// <summary>
        /// 名称重名验证
        /// 是否重名，如果重名返回1(2)这样子的
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="sufix"></param>
        /// <param name="duplicationCount"></param>
        /// <returns></returns>
        public static string DuplicateNameVerify(string fileName, string sufix, int? duplicationCount = null)
        {
            //文档存放地址以及文档名称正确拼接
            string fileSrc;
            // A null count tries the bare name first; retries then count up from 1, so report.txt,
            // report(1).txt and report(2).txt are tried in order.
            if (duplicationCount == null)
            {
                fileSrc = fileName + sufix;
            }
            else
            {
                fileSrc = fileName + $"({duplicationCount})" + sufix;
            }

            //如果存在重名，递归验证
            if (File.Exists(fileSrc))
            {
                // GetValueOrDefault turns the first null into 0, so the first retry uses (1); each
                // name already taken adds one level of recursion.
                duplicationCount = duplicationCount.GetValueOrDefault() + 1;
                return DuplicateNameVerify(fileName, sufix, duplicationCount);
            }

            return fileSrc;
        }

        /// <summary>
        /// 获取空闲文件夹名称
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetNewFolderFullPath(string path)
        {
            string filename = path;
            int i = 0;
            // Only Directory.Exists is checked, so an existing file with the same name does not
            // cause a skip. For example, with C:\out and C:\out(1) present, the method returns
            // C:\out(2).
            while (Directory.Exists(filename))
            {
                i++;
                filename = string.Format("{0}({1})", path, i);
            }
            return filename;
        }
    }
}
