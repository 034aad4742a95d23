// Part of the stand-in for Aspose.Words / Aspose.Slides (licence-bound outside libraries, not
// served here): holds an Office file's bytes, lists the pictures of an OOXML package and writes the
// package again, pictures replaced, with the strongest zip compression.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Aspose
{
    internal class OfficePackage
    {
        public byte[] Bytes { get; }
        public Dictionary<string, byte[]> Replaced { get; } = new Dictionary<string, byte[]>();

        public OfficePackage(string fileName)
        {
            Bytes = File.ReadAllBytes(fileName);
        }

        public bool IsZip => Bytes.Length > 3 && Bytes[0] == 0x50 && Bytes[1] == 0x4B;

        /// <summary>
        /// A password-protected OOXML file is an OLE compound file holding an "EncryptionInfo"
        /// stream; this stand-in can't decrypt it.
        /// </summary>
        public bool IsEncrypted
        {
            get
            {
                bool ole = Bytes.Length > 8 && Bytes[0] == 0xD0 && Bytes[1] == 0xCF && Bytes[2] == 0x11 && Bytes[3] == 0xE0;
                if (!ole) return false;
                var name = Encoding.Unicode.GetBytes("EncryptionInfo");
                return Bytes.AsSpan().IndexOf(name) >= 0;
            }
        }

        /// <summary>The pictures stored under prefix (such as ppt/media/) in a format System.Drawing reads.</summary>
        public List<string> ImageEntries(string prefix)
        {
            if (!IsZip) return new List<string>();
            string[] kinds = { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff" };
            using (var zip = new ZipArchive(new MemoryStream(Bytes), ZipArchiveMode.Read))
            {
                return zip.Entries.Where(e => e.FullName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && e.Length > 0
                    && kinds.Contains(Path.GetExtension(e.FullName).ToLowerInvariant()))
                    .Select(e => e.FullName).ToList();
            }
        }

        public byte[] Read(string entryName)
        {
            if (Replaced.TryGetValue(entryName, out var data)) return data;
            using (var zip = new ZipArchive(new MemoryStream(Bytes), ZipArchiveMode.Read))
            using (var s = zip.GetEntry(entryName).Open())
            {
                var ms = new MemoryStream();
                s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>A non-zip file (old binary formats) is written back unchanged.</summary>
        public void Save(string fileName)
        {
            if (!IsZip)
            {
                File.WriteAllBytes(fileName, Bytes);
                return;
            }
            using (var src = new ZipArchive(new MemoryStream(Bytes), ZipArchiveMode.Read))
            using (var dst = new ZipArchive(File.Create(fileName), ZipArchiveMode.Create))
            {
                foreach (var e in src.Entries)
                {
                    var n = dst.CreateEntry(e.FullName, CompressionLevel.SmallestSize);
                    n.LastWriteTime = e.LastWriteTime;
                    using (var o = n.Open())
                    {
                        if (Replaced.TryGetValue(e.FullName, out var data))
                        {
                            o.Write(data, 0, data.Length);
                        }
                        else
                        {
                            using (var i = e.Open()) i.CopyTo(o);
                        }
                    }
                }
            }
        }
    }
}
