// Stand-in for SevenZipSharp's FileChecker (outside library, not served here): tells the archive
// format from the file's leading signature bytes.
using System;
using System.IO;
using System.Linq;

namespace SevenZip
{
    public static class FileChecker
    {
        static readonly (byte[] Sig, int Offset, InArchiveFormat Format)[] signatures =
        {
            (new byte[] { 0x37, 0x7A, 0xBC, 0xAF, 0x27, 0x1C }, 0, InArchiveFormat.SevenZip),
            (new byte[] { 0x52, 0x61, 0x72, 0x21, 0x1A, 0x07 }, 0, InArchiveFormat.Rar),
            (new byte[] { 0x50, 0x4B, 0x03, 0x04 }, 0, InArchiveFormat.Zip),
            (new byte[] { 0x50, 0x4B, 0x05, 0x06 }, 0, InArchiveFormat.Zip),
            (new byte[] { 0x50, 0x4B, 0x07, 0x08 }, 0, InArchiveFormat.Zip),
            (new byte[] { 0x1F, 0x8B }, 0, InArchiveFormat.GZip),
            (new byte[] { 0x42, 0x5A, 0x68 }, 0, InArchiveFormat.BZip2),
            (new byte[] { 0xFD, 0x37, 0x7A, 0x58, 0x5A, 0x00 }, 0, InArchiveFormat.XZ),
            (new byte[] { 0x75, 0x73, 0x74, 0x61, 0x72 }, 257, InArchiveFormat.Tar),
        };

        /// <summary>
        /// offset is where the signature was found; isExecutable tells a file starting with "MZ"
        /// (a self-extractor), which is then searched for an archive signature further in.
        /// A file with no known signature gives Unknown.
        /// </summary>
        public static InArchiveFormat CheckSignature(string fileName, out int offset, out bool isExecutable)
        {
            offset = 0;
            isExecutable = false;
            byte[] head;
            using (var fs = File.OpenRead(fileName))
            {
                head = new byte[(int)Math.Min(fs.Length, 1024 * 1024)];
                int read = 0;
                while (read < head.Length)
                {
                    int n = fs.Read(head, read, head.Length - read);
                    if (n <= 0) break;
                    read += n;
                }
            }

            foreach (var s in signatures)
            {
                if (Matches(head, s.Sig, s.Offset))
                {
                    return s.Format;
                }
            }

            if (head.Length > 1 && head[0] == 0x4D && head[1] == 0x5A)
            {
                isExecutable = true;
                foreach (var s in signatures.Where(s => s.Offset == 0 && s.Sig.Length >= 4))
                {
                    for (int i = 2; i + s.Sig.Length <= head.Length; i++)
                    {
                        if (Matches(head, s.Sig, i))
                        {
                            offset = i;
                            return s.Format;
                        }
                    }
                }
            }

            // No known signature: callers then try the general extractor, which reports the error.
            return InArchiveFormat.Unknown;
        }

        static bool Matches(byte[] data, byte[] sig, int at)
        {
            if (at + sig.Length > data.Length) return false;
            for (int i = 0; i < sig.Length; i++)
            {
                if (data[at + i] != sig[i]) return false;
            }
            return true;
        }
    }
}
