// Stand-in for SevenZipSharp's SevenZip namespace (outside library, not served here): enums and
// event arguments the callers use. The work is handed on to SharpCompress and the 7-Zip program.
using System;

namespace SevenZip
{
    public enum OutArchiveFormat { SevenZip, Zip, GZip, BZip2, Tar, XZ }

    public enum InArchiveFormat { Unknown, SevenZip, Zip, Rar, GZip, BZip2, Tar, XZ, Lzma }

    /// <summary>Callers cast their 0..4 preset straight to this enum, Fast being 0.</summary>
    public enum CompressionLevel { Fast, Low, Normal, High, Ultra }

    public enum CompressionMethod { Default, Deflate }

    public enum CompressionMode { Create }

    public class PercentDoneEventArgs : EventArgs
    {
        public PercentDoneEventArgs(byte percentDone)
        {
            PercentDone = percentDone;
        }

        public byte PercentDone { get; }
    }

    public class ProgressEventArgs : PercentDoneEventArgs
    {
        public ProgressEventArgs(byte percentDone) : base(percentDone)
        {
        }
    }

    public class SevenZipArchiveException : Exception
    {
        public SevenZipArchiveException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    public class ArchiveFileInfo
    {
        public string FileName { get; set; }
        public bool IsDirectory { get; set; }
        public bool Encrypted { get; set; }
        public ulong Size { get; set; }
    }
}
