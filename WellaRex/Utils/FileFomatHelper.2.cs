/*
 * Holds fixed lists of lowercase, dot-prefixed file extensions that names are checked against:
 * formats for association, for extraction and for password checks, plus image, video, Word and
 * PowerPoint types. The lists are public, static and mutable, so a change made through one caller
 * is seen by all others. List.Contains compares strings ordinally and with case, so an extension
 * must be lowercased before a lookup.
 */
using System.Collections.Generic;

namespace WellaRex.Utils
{
    public class FileFomatHelper
    {
        public FileFomatHelper()
        {
        }

        public static List<string> AssociationFormat = new List<string>() {
            ".zip",".rar",".7z",".tar",".wim",".bz2",".gz"
            ,".xz",".apfs",".ar",".arj",".cab",".cpio",".cramfs"
            ,".dmg",".ext",".fat",".gpt",".hfs",".ihex",".iso",".lzh",".lzma",".mbr",".nsis"
            ,".ntfs",".qcow2",".rpm",".squashfs",".udf",".uefi",".vdi",".vhd",".vhdx",".vmdk",".xar",
            ".z",".jar",".001",".z01",".crx"
        };

        /// <summary>
        /// Has the same entries as AssociationFormat, plus .exe, which is accepted for extraction
        /// but not listed for association.
        /// </summary>
        public static List<string> SupportUnzipFormat = new List<string>()
        {
            ".zip",".rar",".7z",".tar",".wim",".bz2",".gz"
            ,".xz",".apfs",".ar",".arj",".cab",".cpio",".cramfs"
            ,".dmg",".ext",".fat",".gpt",".hfs",".ihex",".iso",".lzh",".lzma",".mbr",".nsis"
            ,".ntfs",".qcow2",".rpm",".squashfs",".udf",".uefi",".vdi",".vhd",".vhdx",".vmdk",".xar",
            ".z",".jar",".001",".z01",".crx",".exe"
        };

        /// <summary>
        /// Uses the spellings .gzip and .bzip2 rather than the .gz and .bz2 found in the other
        /// lists, so a file ending in .gz does not match here.
        /// </summary>
        public static List<string> PasswordCheckFormat = new List<string>()
        {
            ".7z",".zip",".gzip",".bzip2", ".tar"
        };

        public static List<string> SupportImageFormat=new List<string>()
        {
            ".jpeg", ".png", ".jpg", ".bmp"
        };

        public static List<string> SupportVideoFormat= new List<string>()
        {
            ".mp4", ".wmv", ".avi", ".flv", ".mkv", ".mov", ".mpg", ".mpeg", ".3gp",".vob"
        };

        public static List<string> SupportDocFormat = new List<string>()
        {
            ".doc", ".docx"
        };

        public static List<string> SupportPptFormat = new List<string>()
        {
            ".ppt", ".pptx"
        };
    }
}
