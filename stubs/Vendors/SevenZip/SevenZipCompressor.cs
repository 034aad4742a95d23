// Stand-in for SevenZipSharp's SevenZipCompressor (outside library, not served here). Zip (no
// password), Tar and GZip are written with SharpCompress; 7z, XZ, BZip2 and password-protected Zip,
// which SharpCompress can't write, are handed on to the 7-Zip program (7z.exe shipped beside the
// app under SevenZipWarpper\x64, else 7zz/7z/7za on the PATH).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SharpCompress.Common;
using SharpCompress.Writers;
using SharpCompress.Writers.GZip;
using SharpCompress.Writers.Zip;

namespace SevenZip
{
    public class SevenZipCompressor
    {
        public OutArchiveFormat ArchiveFormat { get; set; } = OutArchiveFormat.SevenZip;
        public CompressionMode CompressionMode { get; set; } = CompressionMode.Create;
        public CompressionMethod CompressionMethod { get; set; } = CompressionMethod.Default;
        public CompressionLevel CompressionLevel { get; set; } = CompressionLevel.Normal;

        public event EventHandler<ProgressEventArgs> Compressing;
        public event EventHandler<EventArgs> CompressionFinished;

        public void CompressDirectory(string directory, string archiveName, bool recursion)
        {
            CompressDirectory(directory, archiveName, recursion, null);
        }

        public void CompressDirectory(string directory, string archiveName, bool recursion, string password)
        {
            string root = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (!Directory.Exists(root))
            {
                throw new ArgumentException("Directory \"" + directory + "\" does not exist!");
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(archiveName));
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }

            bool toProgram = !string.IsNullOrEmpty(password) || ArchiveFormat == OutArchiveFormat.SevenZip
                || ArchiveFormat == OutArchiveFormat.XZ || ArchiveFormat == OutArchiveFormat.BZip2;
            if (toProgram)
            {
                CompressWithProgram(root, archiveName, recursion, password);
            }
            else
            {
                CompressWithSharpCompress(root, archiveName, recursion);
            }
            CompressionFinished?.Invoke(this, EventArgs.Empty);
        }

        void CompressWithSharpCompress(string root, string archiveName, bool recursion)
        {
            var files = Directory.GetFiles(root, "*", recursion ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            long total = Math.Max(1, files.Sum(f => new FileInfo(f).Length));
            long done = 0;

            WriterOptions options;
            ArchiveType type;
            switch (ArchiveFormat)
            {
                case OutArchiveFormat.Zip:
                    type = ArchiveType.Zip;
                    options = new ZipWriterOptions(CompressionType.Deflate) { CompressionLevel = DeflateLevel() };
                    break;
                case OutArchiveFormat.Tar:
                    type = ArchiveType.Tar;
                    options = new WriterOptions(CompressionType.None);
                    break;
                default:
                    // GZip holds a single stream, so only a folder with one file can be written.
                    if (files.Length != 1)
                    {
                        throw new SevenZipArchiveException("GZip can hold only one file.");
                    }
                    type = ArchiveType.GZip;
                    options = new GZipWriterOptions { CompressionLevel = DeflateLevel() };
                    break;
            }

            using (var output = File.Create(archiveName))
            using (var writer = WriterFactory.Open(output, type, options))
            {
                foreach (var file in files)
                {
                    string key = Path.GetRelativePath(root, file).Replace('\\', '/');
                    writer.Write(key, new FileInfo(file));
                    done += new FileInfo(file).Length;
                    Compressing?.Invoke(this, new ProgressEventArgs((byte)(done * 100 / total)));
                }
            }
        }

        int DeflateLevel()
        {
            switch (CompressionLevel)
            {
                case CompressionLevel.Fast: return 1;
                case CompressionLevel.Low: return 3;
                case CompressionLevel.High: return 8;
                case CompressionLevel.Ultra: return 9;
                default: return 6;
            }
        }

        void CompressWithProgram(string root, string archiveName, bool recursion, string password)
        {
            string type;
            switch (ArchiveFormat)
            {
                case OutArchiveFormat.Zip: type = "zip"; break;
                case OutArchiveFormat.Tar: type = "tar"; break;
                case OutArchiveFormat.GZip: type = "gzip"; break;
                case OutArchiveFormat.BZip2: type = "bzip2"; break;
                case OutArchiveFormat.XZ: type = "xz"; break;
                default: type = "7z"; break;
            }
            int level = new[] { 1, 3, 5, 7, 9 }[(int)CompressionLevel];

            var psi = new ProcessStartInfo(FindProgram())
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = root
            };
            foreach (var a in new[] { "a", "-t" + type, "-mx" + level, "-bsp1", "-y" })
            {
                psi.ArgumentList.Add(a);
            }
            if (ArchiveFormat == OutArchiveFormat.Zip && CompressionMethod == CompressionMethod.Deflate)
            {
                psi.ArgumentList.Add("-mm=Deflate");
            }
            if (!string.IsNullOrEmpty(password))
            {
                psi.ArgumentList.Add("-p" + password);
                if (ArchiveFormat == OutArchiveFormat.SevenZip)
                {
                    psi.ArgumentList.Add("-mhe=on");
                }
            }
            if (!recursion)
            {
                psi.ArgumentList.Add("-r-");
            }
            psi.ArgumentList.Add(Path.GetFullPath(archiveName));
            // Single-stream formats take the one file; the others take the folder's content.
            if (ArchiveFormat == OutArchiveFormat.GZip || ArchiveFormat == OutArchiveFormat.BZip2 || ArchiveFormat == OutArchiveFormat.XZ)
            {
                var files = Directory.GetFiles(root, "*", SearchOption.AllDirectories);
                if (files.Length != 1)
                {
                    throw new SevenZipArchiveException(type + " can hold only one file.");
                }
                psi.ArgumentList.Add(Path.GetFileName(files[0]));
            }
            else
            {
                psi.ArgumentList.Add("*");
            }

            var percent = new Regex("(?<p>[0-9]+)%");
            var errors = new List<string>();
            using (var p = new Process { StartInfo = psi })
            {
                p.OutputDataReceived += (s, e) =>
                {
                    var m = percent.Match(e.Data ?? string.Empty);
                    if (m.Success && byte.TryParse(m.Groups["p"].Value, out var value))
                    {
                        Compressing?.Invoke(this, new ProgressEventArgs(value));
                    }
                };
                p.ErrorDataReceived += (s, e) => { if (!string.IsNullOrWhiteSpace(e.Data)) errors.Add(e.Data); };
                p.Start();
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                p.WaitForExit();
                if (p.ExitCode != 0)
                {
                    throw new SevenZipArchiveException("7-Zip failed (" + p.ExitCode + "): " + string.Join(" ", errors));
                }
            }
            Compressing?.Invoke(this, new ProgressEventArgs(100));
        }

        static string FindProgram()
        {
            var shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SevenZipWarpper", "x64", "7z.exe");
            if (OperatingSystem.IsWindows() && File.Exists(shipped))
            {
                return shipped;
            }
            foreach (var name in new[] { "7zz", "7z", "7za" })
            {
                foreach (var dir in (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator))
                {
                    var candidate = Path.Combine(dir, OperatingSystem.IsWindows() ? name + ".exe" : name);
                    if (File.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }
            throw new SevenZipArchiveException("The 7-Zip program was not found.");
        }
    }
}
