/*
 * Builds a browsable folder tree from the 7z archiver's detailed listing text, and parses its
 * progress lines. ArchiveFile.LoadItems walks the listing's per-item blocks, creates any missing
 * folder nodes along each path, rolls sizes and latest times up into every ancestor folder, and
 * also collects files in a flat list. ArchiveItem serves as both tree node and file record. Each
 * created folder gets a back entry at index 0 whose ParentDirItem is that folder, so a view can
 * step upward. ProgressInfo turns one output line into either a percentage or a text message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace WellaRex.SevenZipWarpper
{
    public class ArchiveFile
    {
        public string FilePath { get; set; }
        public string Password { get; set; }
        public bool Encrypted { get; set; }
        public string CodePage { get; set; }
        public bool EncryptedName { get; set; }
        public bool ItemsLoaded { get; set; }
        /// <summary>
        /// Set only within this assembly, once a working password is known or none is needed.
        /// </summary>
        public bool PasswordLoaded { get; internal set; }
        /// <summary>
        /// Holds the top-level entries of the tree. LoadItems replaces it with a new collection at
        /// the end, so anything still holding the old instance does not see the result.
        /// </summary>
        public ObservableCollection<ArchiveItem> ArchiveItems { get; set; }
        /// <summary>
        /// Every file entry in listing order, without folders or back entries. The password step
        /// picks its test file from this list.
        /// </summary>
        public List<ArchiveItem> AllFileItems { get; }

        public ArchiveFile()
        {
            ArchiveItems = new ObservableCollection<ArchiveItem>();
            AllFileItems = new List<ArchiveItem>();
        }

        public void LoadItems(List<string> lines)
        {
            if (lines?.Count > 0)
            {
                //跳过前面几行，从----------之后开始读
                int start = lines.IndexOf("----------") + 1;
                // Each item block starts at a Path line and runs to the next Path line or to the
                // end. For example, Path lines at 5, 12 and 20 give the blocks 5 to 11, 12 to 19,
                // and 20 to the last line.
                List<int> pathLineIndexes = new List<int>();
                for (int i = start; i < lines.Count; i++)
                {
                    if (lines[i].StartsWith("Path = "))
                        pathLineIndexes.Add(i);
                }

                // A synthetic root with an empty Path and no back entry, so the top-level list has
                // no back entry either.
                var rootItem = new ArchiveItem { IsFolder = true, Path = string.Empty, SubArchiveItems = new ObservableCollection<ArchiveItem>() };
                for (int i = 0; i < pathLineIndexes.Count; i++)
                {
                    string path = null;
                    bool isFolder = false;
                    long size = 0;
                    long packSize = 0;
                    bool encrypted = false;

                    // dt is reused by all three time fields. Each field is formatted as yyyy-MM-dd
                    // HH:mm:ss only when parsing succeeds, and otherwise stays null.
                    DateTime dt = DateTime.Now;
                    string modifiedTime = null;
                    string createTime = null;
                    string accessTime = null;

                    int end;
                    if (i < pathLineIndexes.Count - 1)
                        end = pathLineIndexes[i + 1];
                    else
                        end = lines.Count;
                    for (int j = pathLineIndexes[i]; j < end; j++)
                    {
                        string line = lines[j];

                        if (line.StartsWith("Path = "))
                            path = line.Substring("Path = ".Length).TrimStart('\\');
                        else if (line == "Folder = +")
                            isFolder = true;
                        else if (line.StartsWith("Size = "))
                            long.TryParse(line.Substring("Size = ".Length), out size);
                        else if (line.StartsWith("Packed Size = "))
                            long.TryParse(line.Substring("Packed Size = ".Length), out packSize);
                        else if (line == "Attributes = D")
                            isFolder = true;
                        else if (line == "Encrypted = +")
                            encrypted = true;
                        else if (line.StartsWith("Modified = "))
                        {
                            if (DateTime.TryParse(line.Substring("Modified = ".Length), out dt))
                                modifiedTime = dt.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else if (line.StartsWith("Created = "))
                        {
                            if (DateTime.TryParse(line.Substring("Created = ".Length), out dt))
                                createTime = dt.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else if (line.StartsWith("Accessed = "))
                        {
                            if (DateTime.TryParse(line.Substring("Accessed = ".Length), out dt))
                                accessTime = dt.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                    }

                    var parentItem = rootItem;
                    var subPaths = path.Split('\\');
                    // A file path walks every segment except the last, while a folder entry walks
                    // all of them so that its own node is found or created. For example, a\b\c.txt
                    // visits a and a\b and then adds c.txt under a\b. A folder entry a\b visits a
                    // and a\b and adds nothing more.
                    int index = subPaths.Length;
                    if (!isFolder)
                        index -= 1;
                    for (int pindex = 0; pindex < index; pindex++)
                    {
                        // Folder names match case-insensitively, so A and a share one node.
                        var archiveItem = parentItem.SubArchiveItems.FirstOrDefault(item => item.IsFolder && string.Equals(item.Name, subPaths[pindex], System.StringComparison.OrdinalIgnoreCase));
                        if (archiveItem == null)
                        {
                            archiveItem = new ArchiveItem
                            {
                                IsFolder = true,
                                Path = Path.Combine(parentItem.Path, subPaths[pindex]),
                                SubArchiveItems = new ObservableCollection<ArchiveItem>(),
                                IsRootDirectory = parentItem == rootItem,
                                ParentDirItem = parentItem
                            };
                            // A new folder goes after the last folder or back entry and before any
                            // files. In [back, x, f.txt] the last folder index is 1, so the new
                            // folder goes in at 2. An empty list gives -1 + 1 = 0.
                            var insertIndex = parentItem.SubArchiveItems.ToList().FindLastIndex(item => item.IsFolder || item.IsBackItem) + 1;//插入位置
                            parentItem.SubArchiveItems.Insert(insertIndex, archiveItem);//显式文件之前
                            var backItem = new ArchiveItem
                            {
                                Path = WellaRex.Common.Helper.LanguageHelper.GetValue("ParentDirectory"),
                                IsBackItem = true,
                                IsFolder = true,
                                ParentDirItem = archiveItem
                            };
                            archiveItem.SubArchiveItems.Insert(0, backItem);
                        }
                        // Every folder on the path accumulates the entry's sizes, so a folder ends
                        // up with the sum of everything below it. A folder entry adds its own
                        // reported size as well.
                        archiveItem.Size += size;
                        archiveItem.PackedSize += packSize;
                        // The fixed yyyy-MM-dd HH:mm:ss format makes string order match time
                        // order, and Max over strings skips nulls. Each folder therefore keeps the
                        // latest time seen below it.
                        archiveItem.ModifiedTime = new string[] { archiveItem.ModifiedTime, modifiedTime }.Max();
                        archiveItem.CreatedTime = new string[] { archiveItem.CreatedTime, createTime }.Max();
                        archiveItem.AccessedTime = new string[] { archiveItem.AccessedTime, accessTime }.Max();
                        parentItem = archiveItem;
                    }
                    if (!isFolder)
                    {
                        var fileItem = new ArchiveItem
                        {
                            Path = path,
                            IsFolder = false,
                            Size = size,
                            PackedSize = packSize,
                            Encrypted = encrypted,
                            ModifiedTime = modifiedTime,
                            CreatedTime = createTime,
                            AccessedTime = accessTime,
                            ParentDirItem = parentItem
                        };
                        parentItem.SubArchiveItems.Add(fileItem);
                        AllFileItems.Add(fileItem);
                    }
                }
                ArchiveItems = new ObservableCollection<ArchiveItem>(rootItem.SubArchiveItems);
            }
        }
    }

    public class ArchiveItem
    {
        public string Path { get; set; }
        public string Name => System.IO.Path.GetFileName(Path);
        public bool IsFolder { get; set; }
        public bool Encrypted { get; set; }
        public string Password { get; set; }
        public long Size { get; set; }
        public long PackedSize { get; set; }
        public string ModifiedTime { get; set; }
        public string CreatedTime { get; set; }
        public string AccessedTime { get; set; }

        public ObservableCollection<ArchiveItem> SubArchiveItems { get; set; }
        public ArchiveItem ParentDirItem { get; set; }

        public bool IsBackItem { get; set; }
        public bool IsRootDirectory { get; set; }
    }

    public class ProgressInfo
    {
        public int? Percent { get; }
        public string Info { get; }

        public ProgressInfo(string line)
        {
            // The first run of digits followed by % becomes Percent, e.g. " 45% 3 - a.txt" gives
            // 45. Any other line is kept whole in Info, and Percent stays null.
            Match m = Regex.Match(line, @"(?<p>[0-9]+)%");
            if (m.Success)
                Percent = int.Parse(m.Groups["p"].Value);
            else
                Info = line;
        }
    }
}
