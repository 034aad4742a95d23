/*
 * Static extension lists that other code checks file names against. They cover the extensions
 * linked to the application, those that can be unpacked, those that get a password check, and
 * those counted as image, video, Word or PowerPoint files. Each entry is lower case with a leading
 * dot. List.Contains compares case-sensitively, so an extension from Path.GetExtension must be
 * lowered first: "A.ZIP" yields ".ZIP", which no list contains.
 */
using System.Collections.Generic;

namespace WellaRex.Utils
{
    /// <summary>
    /// The lists are public, static and mutable, so an Add or Remove made anywhere is seen by every
    /// caller for the rest of the process. SupportUnzipFormat repeats AssociationFormat entry for
    /// entry and then adds ".exe", so editing one list does not update the other.
    /// </summary>
    public class FileFomatHelper
    {
        /// <summary>
        /// Every member is static; an instance holds no state of its own.
        /// </summary>
        public FileFomatHelper()
        {

        }

        //这部分后缀文件将被应用程序关联
        public static List<string> AssociationFormat = new List<string>()
        {
            ".zip",
            ".rar",
            ".7z",
            ".tar",
            ".wim",
            ".bz2",
            ".gz",
            ".xz",
            ".apfs",
            ".ar",
            ".arj",
            ".cab",
            ".cpio",
            ".cramfs",
            ".dmg",
            ".ext",
            ".fat",
            ".gpt",
            ".hfs",
            ".ihex",
            ".iso",
            ".lzh",
            ".lzma",
            ".mbr",
            ".nsis",
            ".ntfs",
            ".qcow2",
            ".rpm",
            ".squashfs",
            ".udf",
            ".uefi",
            ".vdi",
            ".vhd",
            ".vhdx",
            ".vmdk",
            ".xar",
            ".z",
            ".jar",
            ".001",
            ".z01",
            ".crx",
        };
        //所有支持解压的文件格式
        public static List<string> SupportUnzipFormat = new List<string>()
        {
            ".zip",
            ".rar",
            ".7z",
            ".tar",
            ".wim",
            ".bz2",
            ".gz",
            ".xz",
            ".apfs",
            ".ar",
            ".arj",
            ".cab",
            ".cpio",
            ".cramfs",
            ".dmg",
            ".ext",
            ".fat",
            ".gpt",
            ".hfs",
            ".ihex",
            ".iso",
            ".lzh",
            ".lzma",
            ".mbr",
            ".nsis",
            ".ntfs",
            ".qcow2",
            ".rpm",
            ".squashfs",
            ".udf",
            ".uefi",
            ".vdi",
            ".vhd",
            ".vhdx",
            ".vmdk",
            ".xar",
            ".z",
            ".jar",
            ".001",
            ".z01",
            ".crx",
            ".exe"
        };

        //检查密码的文件格式
        public static List<string> PasswordCheckFormat = new List<string>()
        {
            ".7z",
            ".zip",
            ".gzip",
            ".bzip2",
            ".tar",
        };


        //支持的图片格式
        public static List<string> SupportImageFormat = new List<string>()
        {
            ".jpeg",
            ".png",
            ".jpg",
            ".bmp"
        };
        //支持的视频格式
        public static List<string> SupportVideoFormat = new List<string>()
        {
            ".mp4",
            ".wmv",
            ".avi",
            ".flv",
            ".mkv",
            ".mov",
            ".mpg",
            ".mpeg",
            ".3gp",
            ".vob",
        };
        //支持的文档
        public static List<string> SupportDocFormat = new List<string>()
        {
            ".doc",
            ".docx",
        };
        //支持ppt
        public static List<string> SupportPptFormat = new List<string>()
        {
            ".ppt",
            ".pptx",
        };
         
    }
}
