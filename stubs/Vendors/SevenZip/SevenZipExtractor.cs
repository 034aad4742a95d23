// Stand-in for SevenZipSharp's SevenZipExtractor (outside library, not served here). Reading and
// extracting are handed on to SharpCompress; a lone .bz2/.xz stream is unpacked with its streams.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using SharpCompress.Archives;
using SharpCompress.Common;
using SharpCompress.Compressors.BZip2;
using SharpCompress.Compressors.Xz;
using SharpCompress.Readers;

namespace SevenZip
{
    public class SevenZipExtractor : IDisposable
    {
        readonly string archiveFileName;
        readonly string password;
        readonly InArchiveFormat format;
        IArchive archive;

        public event EventHandler<ProgressEventArgs> Extracting;
        public event EventHandler<EventArgs> ExtractionFinished;

        public SevenZipExtractor(string archiveFullName) : this(archiveFullName, null)
        {
        }

        public SevenZipExtractor(string archiveFullName, string password)
        {
            if (!File.Exists(archiveFullName))
            {
                throw new ArgumentException("The specified archive file does not exist.", nameof(archiveFullName));
            }
            archiveFileName = archiveFullName;
            this.password = password;
            format = FileChecker.CheckSignature(archiveFullName, out _, out _);
            if (!IsSingleStream)
            {
                try
                {
                    archive = ArchiveFactory.Open(archiveFullName, new ReaderOptions { Password = password });
                }
                catch (Exception e)
                {
                    throw new SevenZipArchiveException("Invalid archive: open/read error! Is it encrypted and a wrong password was provided?", e);
                }
            }
        }

        bool IsSingleStream => format == InArchiveFormat.BZip2 || format == InArchiveFormat.XZ;

        /// <summary>A lone compressed stream holds one entry named after the archive without its extension.</summary>
        string SingleStreamName => Path.GetFileNameWithoutExtension(archiveFileName);

        public ReadOnlyCollection<ArchiveFileInfo> ArchiveFileData
        {
            get
            {
                if (IsSingleStream)
                {
                    return new List<ArchiveFileInfo> { new ArchiveFileInfo { FileName = SingleStreamName } }.AsReadOnly();
                }
                try
                {
                    return archive.Entries.Select(e => new ArchiveFileInfo
                    {
                        FileName = (e.Key ?? string.Empty).Replace('/', '\\').TrimEnd('\\'),
                        IsDirectory = e.IsDirectory,
                        Encrypted = e.IsEncrypted,
                        Size = (ulong)Math.Max(0, e.Size)
                    }).ToList().AsReadOnly();
                }
                catch (Exception e)
                {
                    throw new SevenZipArchiveException("Invalid archive: open/read error! Is it encrypted and a wrong password was provided?", e);
                }
            }
        }

        /// <summary>Reads every entry through; false when any of them fails (bad data or password).</summary>
        public bool Check()
        {
            try
            {
                if (IsSingleStream)
                {
                    using (var s = OpenSingleStream())
                    {
                        s.CopyTo(Stream.Null);
                    }
                    return true;
                }
                foreach (var entry in archive.Entries.Where(e => !e.IsDirectory))
                {
                    using (var s = entry.OpenEntryStream())
                    {
                        s.CopyTo(Stream.Null);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void ExtractArchive(string directory)
        {
            Directory.CreateDirectory(directory);
            try
            {
                if (IsSingleStream)
                {
                    using (var s = OpenSingleStream())
                    using (var o = File.Create(Path.Combine(directory, SingleStreamName)))
                    {
                        s.CopyTo(o);
                    }
                    OnExtracting(100);
                }
                else
                {
                    var entries = archive.Entries.ToList();
                    long total = Math.Max(1, entries.Sum(e => Math.Max(0, e.Size)));
                    long done = 0;
                    foreach (var entry in entries)
                    {
                        if (entry.IsDirectory)
                        {
                            Directory.CreateDirectory(Path.Combine(directory, entry.Key));
                            continue;
                        }
                        entry.WriteToDirectory(directory, new ExtractionOptions { ExtractFullPath = true, Overwrite = true, PreserveFileTime = true });
                        done += Math.Max(0, entry.Size);
                        OnExtracting((byte)(done * 100 / total));
                    }
                }
            }
            catch (Exception e) when (!(e is SevenZipArchiveException))
            {
                throw new SevenZipArchiveException("Extraction failed: " + e.Message, e);
            }
            ExtractionFinished?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>fileName is the entry path as ArchiveFileData gives it.</summary>
        public void ExtractFile(string fileName, Stream stream)
        {
            if (IsSingleStream)
            {
                using (var s = OpenSingleStream())
                {
                    s.CopyTo(stream);
                }
                return;
            }
            string wanted = fileName.Replace('/', '\\').TrimEnd('\\');
            var entry = archive.Entries.FirstOrDefault(e => !e.IsDirectory && (e.Key ?? string.Empty).Replace('/', '\\').TrimEnd('\\') == wanted);
            if (entry == null)
            {
                throw new ArgumentOutOfRangeException(nameof(fileName), "The specified file name was not found in the archive file table.");
            }
            entry.WriteTo(stream);
        }

        Stream OpenSingleStream()
        {
            var file = File.OpenRead(archiveFileName);
            if (format == InArchiveFormat.BZip2)
            {
                return new BZip2Stream(file, SharpCompress.Compressors.CompressionMode.Decompress, true);
            }
            return new XZStream(file);
        }

        void OnExtracting(byte percent)
        {
            Extracting?.Invoke(this, new ProgressEventArgs(percent));
        }

        public void Dispose()
        {
            archive?.Dispose();
            archive = null;
        }
    }
}
