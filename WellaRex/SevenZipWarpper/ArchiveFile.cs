/*
 * Turns an archive's text listing into a folder tree that can be browsed. LoadItems expects "Key =
 * value" lines and splits them into one record per "Path = " line. From each record it reads size,
 * packed size, folder, encryption and time fields. It then walks the path, creating the folders
 * along it, and adds the file under the last folder. Every file's sizes are added to each folder
 * above it. The top-level items replace ArchiveItems, and file items are also collected in
 * AllFileItems.
 */
using WellaRex.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace WellaRex.SevenZipWarpper
{
    /// <summary>
    /// Besides the tree, holds the archive's path, code page, password and state flags;
    /// PasswordLoaded can be set only from inside this assembly.
    /// </summary>
    public class ArchiveFile
    {
        public string FilePath { get; set; }
        public string Password { get; set; }
        public bool Encrypted { get; set; }

        public string CodePage { get; set; }

        public bool EncryptedName { get; set; }
        public bool ItemsLoaded { get; set; }

        /// <summary>
        /// 是否已经提交解压密码
        /// </summary>
        public bool PasswordLoaded { get; internal set; }
        public ObservableCollection<ArchiveItem> ArchiveItems { get; set; }

        /// <summary>
        /// 所有文件项的集合,units转换成Size之前的值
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
                var id = lines.IndexOf("----------") + 1;

                //先找到每个文件记录的开始行
                //匹配以Path = 开头的行
                List<int> filesIds = new List<int>();
                for (int i = id; i < lines.Count; i++)
                {
                    if (lines[i].StartsWith("Path = "))
                    {
                        filesIds.Add(i);
                    }
                }

                var parent = new ArchiveItem
                {
                    IsFolder = true,
                    Path = string.Empty,
                    SubArchiveItems = new ObservableCollection<ArchiveItem>()
                };
                for (int i = 0; i < filesIds.Count; i++)
                {
                    string path = null;
                    bool isDir = false;
                    long size = 0L;
                    long packedSize = 0L;
                    bool isEncript = false;
                    DateTime timeDataTmp = DateTime.Now;
                    string modified = null;
                    string create = null;
                    string access = null;
                    int fileIndex;
                    // A record runs from its Path line up to the next record's Path line, or to
                    // the end of the list for the last record.
                    if (i < filesIds.Count - 1)
                    {
                        fileIndex = filesIds[i + 1];
                    }
                    else
                    {
                        fileIndex = lines.Count;
                    }
                    for (int ft = filesIds[i]; ft < fileIndex; ft++)
                    {
                        if (lines[ft].StartsWith("Path = "))
                        {
                            // Leading backslashes are trimmed so "\a\b.txt" splits into "a" and
                            // "b.txt" rather than starting with an empty segment.
                            path = lines[ft].Substring(7).TrimStart('\\'); //带文件夹的路径
                            continue;
                        }

                        // Whole lines are compared, so only these exact texts mark a folder;
                        // either "Folder = +" or "Attributes = D" is enough.
                        if (lines[ft] == "Folder = +")
                        {
                            isDir = true;
                            continue;
                        }

                        if (lines[ft].StartsWith("Size = "))
                        {
                            // A value that fails to parse leaves 0, because TryParse sets its out
                            // argument to 0 on failure.
                            long.TryParse(lines[ft].Substring(7), out size);
                            continue;
                        }

                        if (lines[ft].StartsWith("Packed Size = "))
                        {
                            long.TryParse(lines[ft].Substring(14), out packedSize);
                            continue;
                        }

                        if (lines[ft] == "Attributes = D")
                        {
                            isDir = true;
                            continue;
                        }

                        if (lines[ft] == "Encrypted = +")
                        {
                            isEncript = true;
                            continue;
                        }

                        if (lines[ft].StartsWith("Modified = "))
                        {
                            // Times are kept as "yyyy-MM-dd HH:mm:ss" text. This fixed-width form
                            // sorts as text in time order, which the Max calls on folders depend
                            // on. Parsing uses the current culture, and a value that does not
                            // parse leaves the field null.
                            if (DateTime.TryParse(lines[ft].Substring(11), out timeDataTmp))
                            {
                                modified = timeDataTmp.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            continue;
                        }

                        if (lines[ft].StartsWith("Created = "))
                        {
                            if (DateTime.TryParse(lines[ft].Substring(10), out timeDataTmp))
                            {
                                create = timeDataTmp.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            continue;
                        }
                        if (lines[ft].StartsWith("Accessed = "))
                        {
                            if (DateTime.TryParse(lines[ft].Substring(11), out timeDataTmp))
                            {
                                access = timeDataTmp.ToString("yyyy-MM-dd HH:mm:ss");
                            }

                            continue;
                        }
                    }

                    #region 

                    ArchiveItem itemParent = parent;
                    //如果path中有文件夹则依次进行创建
                    var subPaths = path.Split('\\');
                    // For a file, the last segment is its own name, so only the segments before it
                    // become folders, while a folder record creates every segment. "a\b\c.txt"
                    // walks a and a\b, and folder "a\b" walks both as well.
                    int index = subPaths.Length;
                    if (!isDir)//文件名之前的子径都是文件夹，文件的话跳过最后一个
                    {
                        index--;
                    }
                    for (int si = 0; si < index; si++)
                    {
                        // Folder names match case-insensitively, so "Docs\x" and "docs\y" share
                        // one folder, whose name comes from the first path seen.
                        var currentItem = itemParent.SubArchiveItems.FirstOrDefault<ArchiveItem>
                                                     (item => item.IsFolder && string.Equals(item.Name,subPaths[si],StringComparison.OrdinalIgnoreCase));

                        if (currentItem == null)//不存在当前目录则创建
                        {
                            currentItem = new ArchiveItem()
                            {
                                IsFolder = true,
                                Path = Path.Combine(itemParent.Path, subPaths[si]),
                                SubArchiveItems = new ObservableCollection<ArchiveItem>(),
                                IsRootDirectory=(itemParent==parent),
                                ParentDirItem = itemParent
                            };
                            // A new folder goes just after the last folder or back item, which
                            // keeps folders ahead of files. In an empty list FindLastIndex gives
                            // -1, so the index is 0.
                            var insertIndex = itemParent.SubArchiveItems.ToList().FindLastIndex(item => item.IsFolder||item.IsBackItem) + 1;
                            itemParent.SubArchiveItems.Insert(insertIndex, currentItem);
                            
                            //添加返回上一级
                            var backItem = new ArchiveItem()
                            {
                                Path = LanguageHelper.GetValue("ParentDirectory"),
                                IsBackItem = true,
                                IsFolder = true,
                                ParentDirItem = currentItem
                            };

                            // Every new folder starts with a back item at index 0. Its Path is the
                            // localized label and its ParentDirItem is the folder that holds it;
                            // the placeholder root gets none.
                            currentItem.SubArchiveItems.Insert(0, backItem);


                        }

                        // Every folder on the path adds this record's sizes, so a folder's Size
                        // totals everything below it. A 10-byte "a\b\c.txt" adds 10 to both a and
                        // a\b.
                        currentItem.Size += size;
                        currentItem.PackedSize += packedSize;
                        // Max over strings skips nulls and returns null only when both are null,
                        // so a folder keeps the latest time among its entries.
                        currentItem.ModifiedTime = new[] { currentItem.ModifiedTime, modified }.Max();
                        currentItem.CreatedTime = new[] { currentItem.CreatedTime, create }.Max();
                        currentItem.AccessedTime = new[] { currentItem.AccessedTime, access }.Max();
                        //将当前添加的文件夹赋值给parent，作为下一步的父级目录继续进行创建

                        itemParent = currentItem;
                    }

                    if (!isDir) //如果是文件再添加文件,文件不会存在SubArchiveItems
                    {
                        
                        var fileItem = new ArchiveItem()
                        {
                            Path = path,
                            IsFolder = false,
                            Size = size,
                            PackedSize = packedSize,
                            Encrypted = isEncript,
                            ModifiedTime = modified,
                            CreatedTime = create,
                            AccessedTime = access,
                            ParentDirItem = itemParent
                        };
                        itemParent.SubArchiveItems.Add(fileItem);
                        // Only files go into this flat list, in listing order.
                        AllFileItems.Add(fileItem);
                    }

                    #endregion
                }
                // The root is a placeholder; its children become ArchiveItems, which is given a
                // new collection rather than filling the existing one.
                ArchiveItems = new ObservableCollection<ArchiveItem>(parent.SubArchiveItems);

             
            }
        }
    }
}
