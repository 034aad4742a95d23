/*
 * Static helpers that add up file and folder sizes, format byte counts in 1024-based units and
 * choose a path that is not yet on disk by appending a growing "(n)" counter. The read-only suffix
 * table is the only shared state, and each answer reflects the disk only at the moment of the
 * call.
 */
using System;
using System.IO;

namespace EventBuiredReport.Help
{
	public class FileInfoHelper
	{
		static readonly string[] suffixes =
				{ " B", " KB", " MB", " GB", " TB", " PB"};
		/// <summary>
		/// 将bytes字节转为PB、TB、GB、MB、KB显示
		/// </summary>
		/// <param name="number">bytes字节</param>
		/// <returns></returns>
		public static string BytesToReadableValue(long number)
		{
			double lastLimit = 1;
			for (int i = 0; i < suffixes.Length; i++)
			{
				// Compares against the next power of 1024 and divides by the previous one: 1536
				// gives 1.5 against 1024, then 0.0015 against 1048576, so the result is "1.50 KB";
				// values of 1024^6 or more return the raw number.
				double limit = Math.Pow(1024, i + 1);
				if ((number / limit) < 1)
				{
					return (number / lastLimit).ToString("n2") + suffixes[i];
				}
				lastLimit = limit;
			}
			return number.ToString();
		}

		/// <summary>
		/// 获取文件夹或文件大小
		/// </summary>
		/// <param name="dirPath">文件夹或文件地址</param>
		/// <returns></returns>
		public static long GetDirectoryLength(string dirPath)
		{
			long len = 0;
			if (!Directory.Exists(dirPath))
			{
				// Any path that is not a directory is read as a file, so a missing path throws
				// here.
				len = new FileInfo(dirPath).Length;
				return len;
			}
			DirectoryInfo di = new DirectoryInfo(dirPath);
			foreach (FileInfo fi in di.GetFiles())
			{
				len += fi.Length;
			}
			var dis = di.GetDirectories();
			if (dis.Length > 0)
			{
				for (int i = 0; i < dis.Length; i++)
				{
					len += GetDirectoryLength(dis[i].FullName);
				}
			}
			return len;
		}


		/// <summary>
		///  重命名规则如果重名就后面 加XXX(1) 
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="sufix"></param>
		/// <param name="duplicationCount"></param>
		/// <returns></returns>
		public static string DuplicateNameVerify(string fileName, string sufix, int? duplicationCount = null)
		{
			string tempFileName;
			if (duplicationCount == null)
			{
				tempFileName = fileName + sufix;
			}
			else
			{
				tempFileName = fileName + string.Format("({0})", duplicationCount) + sufix;
			}

			if (File.Exists(tempFileName))
			{
				// Counting starts at 1 on the first clash: "a" and ".txt" give a.txt, then
				// a(1).txt, then a(2).txt, with one recursive call per name already taken.
				int cout = duplicationCount ?? 0;
				cout++;
				return DuplicateNameVerify(fileName, sufix, cout);
			}
			else
			{
				return tempFileName;
			}
		}
		
		/// <summary>
		/// 获得一个不存在的文件夹名字
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static string GetNewFolderFullPath(string path)
		{
			string pathTemp = path;
			int num = 0;
			while (Directory.Exists(pathTemp))
			{
				num++;
				pathTemp = string.Format("{0}({1})", path, num);
			}
			return pathTemp;
		}
	}
}
