/*
 * One node of an archive's folder tree: a file, a folder with children, or a back entry leading up
 * from a folder.
 */
using System.Collections.ObjectModel;
using System.IO;

namespace WellaRex.SevenZipWarpper
{
    public class ArchiveItem
    {
        public string Path { get; set; }

        /// <summary>
        /// Computed from Path on each read, so it always follows the current Path.
        /// </summary>
        public string Name { get { return System.IO.Path.GetFileName(this.Path); } }

        public bool IsFolder { get; set; }

        public bool Encrypted { get; set; }
        public string Password { get; set; }

        public long Size { get; set; }

        public long PackedSize { get; set; }

        public string ModifiedTime { get; set; }

        public string CreatedTime { get; set; }

        public string AccessedTime { get; set; }

        /// <summary>
        /// Filled for folders; LoadItems leaves it null on files.
        /// </summary>
        public ObservableCollection<ArchiveItem> SubArchiveItems { get; set; }

        public ArchiveItem ParentDirItem { get; set; }

        public bool IsBackItem { get; set; }

        public bool IsRootDirectory { get; set; }

    }
}
