/*
 * Holds the state of a compress dialog and turns it into one request for the compression helper.
 * Setting SourceName drives most of it: it picks which archive formats are offered, issues a new
 * request id, sends the selection report, and fills the output folder from the first source when
 * exporting to the original folder. The compress-type flags and the volume preset push values into
 * the selected format, level and unit. The start command then copies these into CompressParams
 * together with the password, delete and explorer options. The path helpers expand folders into
 * deduplicated file lists and find a common parent folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using HandyControl.Tools.Extension;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.ViewModels;
using GalaSoft.MvvmLight.Command;
using WellaRex.Common;
using WellaRex.Common.Helper;
using WellaRex.UpgradeVersion;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using WellaRex.Views;
using WellaRex.View.Setting;
using WellaRex.ViewModel.SettingView;
using Torlavex.Analysis;

namespace WellaRex.ViewModel
{
    /// <summary>
    /// Result and CloseAction, at the end of the class, make up HandyControl's
    /// IDialogResultable&lt;bool&gt;; CloseAction stays null until something outside sets it, so it
    /// is only invoked with ?. or passed on as is.
    /// </summary>
    public class CompressWindowViewModel : ViewModelBase, IDialogResultable<bool>
    {
        /// <summary>
        /// 输入值
        /// </summary>
        private string[] sourceName;
        /// <summary>
        /// 是否导出到原目录
        /// </summary>
        private bool exportOrginalPath = true;
        /// <summary>
        /// 是否导出到自定义目录
        /// </summary>
        private bool exportCustomPath = false;
        /// <summary>
        /// 是否在资源管理器中显示
        /// </summary>
        private bool showInExplorer = true;
        /// <summary>
        /// 当前处理的文件名
        /// </summary>
        private string currentSearchFile;
        /// <summary>
        /// 输出目录
        /// </summary>
        private string targetFolderName;
        /// <summary>
        /// 输出文件全路径名
        /// </summary>
        private string OutFileFullPath { get; set; }
        /// <summary>
        /// 是否更快压缩（压缩更快，但会导致文件体积变大）
        /// </summary>
        private bool fasterCompress = true;
        /// <summary>
        /// 是否常规压缩（压缩更慢，但会导致文件体积变小，占用CPU长时间处理）
        /// </summary>
        private bool ligherCompress = false;
        /// <summary>
        /// 是否自定义压缩
        /// </summary>
        private bool customCompress = false;
        /// <summary>
        /// 是否删除源文件
        /// </summary>
        private bool deleteSourceFile = false;
        /// <summary>
        /// 是否使用密码
        /// </summary>
        private bool usePassword = false;
        /// <summary>
        /// 密码
        /// </summary>
        private string password;

        /// <summary>
        /// 压缩选项，压缩度
        /// </summary>
        public List<CompressLevelModel> CompressLevels { get; set; } = new List<CompressLevelModel>()
        {
            new CompressLevelModel(){LevelDescribe=LanguageHelper.GetValue("Key22"),Level=1},
            new CompressLevelModel(){LevelDescribe=LanguageHelper.GetValue("Key24"),Level=5},
            new CompressLevelModel(){LevelDescribe=LanguageHelper.GetValue("Key26"),Level=9},
        };
        /// <summary>
        /// 预设分卷大小、自定义
        /// </summary>
        public List<VolumeSizeModel> VolumeSizes { get; set; } = new List<VolumeSizeModel>()
        {
             new VolumeSizeModel(){Unit="自定义",Size=""},
             new VolumeSizeModel(){Unit="KB",Size="512"} ,
            new VolumeSizeModel(){ Unit = "MB", Size = "1" },
            new VolumeSizeModel(){ Unit = "MB", Size = "2" },
            new VolumeSizeModel(){ Unit = "MB", Size = "25" },
            new VolumeSizeModel(){ Unit = "MB", Size = "100" },
            new VolumeSizeModel(){ Unit = "MB", Size = "700" },
            new VolumeSizeModel(){ Unit = "GB", Size = "4.38" },
            new VolumeSizeModel(){ Unit = "GB", Size = "7.96" },
        };
        /// <summary>
        /// 分卷压缩卷单位
        /// </summary>
        public List<VolumeUnitModel> VolumeUnits { get; set; } = new List<VolumeUnitModel>()
        {
              new VolumeUnitModel(){ VolumeUnitDescribe = "B", VolumeUnit="B" },
              new VolumeUnitModel(){ VolumeUnitDescribe = "KB", VolumeUnit="K" },
              new VolumeUnitModel(){ VolumeUnitDescribe = "MB", VolumeUnit="M" },
              new VolumeUnitModel(){ VolumeUnitDescribe = "GB", VolumeUnit="G" }
        };
        /// <summary>
        /// 压缩文件格式选项
        /// </summary>
        public   ObservableCollection<CompressFormatModel> compressFormatModels;
        private CompressFormatModel selectedCompressFormat;
        private CompressLevelModel selectedCompressLevel;
        private string selectVolumeSizeText;
        private VolumeSizeModel selectVolumeSize;
        private VolumeUnitModel selectVolumeUnit;
        private int progress;
        private bool isProgressBarVisible;
        private bool isEnabled = true;
        private int compressionLever;

        /// <summary>
        /// Evaluated on each read and never raised through PropertyChanged, so it shows
        /// AppInfo.Current.IsFirstVersion as it is when the getter runs.
        /// </summary>
        public bool IsShowVIPTrip => AppInfo.Current.IsFirstVersion;
        public CompressWindowViewModel()
        {
            // Index 1 of CompressLevels is the level-5 entry, the middle of the 1/5/9 choices and
            // the same level CompressTypeChanged picks for zip.
            SelectedCompressLevel = CompressLevels[1];
            // Index 0 is the preset with an empty Size, so the SelectVolumeSize setter leaves the
            // unit alone; that is why the MB unit, index 2, must be assigned after this line and
            // not before it.
            SelectVolumeSize = VolumeSizes[0];
            SelectVolumeUnit = VolumeUnits[2];
            // A standalone zip model, so a format is selected before SourceName fills
            // CompressFormatModels; it is not the same object as any item of that collection.
            SelectedCompressFormat = new CompressFormatModel()
            {
                Name = "zip",
                IsForVIP = false,
            };
            StartCompressCommand = new RelayCommand(OnStartCompressCommand);
            BrowseTargetFolderCommand = new RelayCommand(OnBrowseTargetFolderCommand);
            PasswordCommand = new RelayCommand(ShowPasswordDialog);
            ClosedCommand = new RelayCommand(Closed);
        }

        private void Closed()
        {
            // Does nothing when CloseAction was never set.
            CloseAction?.Invoke();
        }
        /// <summary>
        /// 密码
        /// </summary>
        private void ShowPasswordDialog()
        {
            // The tar, bz2, gz and xz formats are refused with a tip before any state changes, so
            // UsePassword and Password keep what they held; only other formats, such as zip and
            // 7z, reach the dialog.
            if((SelectedCompressFormat.Name == "tar"|| SelectedCompressFormat.Name == "bz2" || SelectedCompressFormat.Name == "gz" )|| SelectedCompressFormat.Name == "xz")
            {
                PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("Key144"), 2, null);
                return; 
            } 
            // UsePassword decides the branch: when it is already true the dialog collects a
            // password; otherwise both the flag and the stored password are cleared.
            if (UsePassword)
            {
                var passwordView = new PasswordDialog();
                passwordView.Owner = Application.Current.MainWindow;
                // The as cast yields null for any other DataContext type, and the next lines would
                // then throw, so PasswordDialog must carry a PasswordDialogViewModel.
                var viewModel = passwordView.DataContext as PasswordDialogViewModel;
                viewModel.IsShowAsCompress = true;
                viewModel.IsShowPassword = false;

                // ShowDialog blocks until the dialog closes, so Result is read only after the user
                // has finished.
                passwordView.ShowDialog();
                // A null or empty Result counts as no password: the flag is turned back off, and
                // the stored password is cleared.
                if (!string.IsNullOrEmpty(viewModel.Result))
                {
                    UsePassword = true;
                    Password = viewModel.Result;
                }
                else
                {
                    UsePassword = false;
                    Password = null;
                }
            }
            else
            {
                UsePassword = false;
                Password = null;
            }
        }
         
        private void OnBrowseTargetFolderCommand()
        {
            var dlg = new SelectFolderDialog();
            // Only a confirmed pick changes TargetFolderName; ExportOrginalPath is not touched, so
            // a later switch back to the original folder overwrites the browsed one.
            if (dlg.ShowDialog())
            {
                string folder = dlg.Folder;
                TargetFolderName = folder;
            }
        }

        private void OnStartCompressCommand()
        {
            // Set before the call, so the value is already in place while TryStartCompress runs.
            UserAccountHelper.PurchaseSource = "file_compress";
            // The object is built from the properties at click time, so later assignments to them
            // do not reach it. VolumeSizeText comes from SelectVolumeSizeText, not from
            // SelectVolumeSize.Size, and the level, format and unit go on as whole models.
            CompressHelper.TryStartCompress(OperationCommand.CompressNow, new CompressParams()
            {
                SourceName = SourceName,
                OutPath = TargetFolderName,
                CompressLevel = SelectedCompressLevel,
                VolumeSizeText = SelectVolumeSizeText,
                CompressFormat = SelectedCompressFormat,
                VolumeUnitModel = SelectVolumeUnit,
                Password = Password,
                ShowInExplorer= ShowInExplorer ,
                DeleteSourceFile = DeleteSourceFile,
                RequestId=RequestId,
            }, "click/drag_compress", CloseAction);

        }

        /// <summary>
        /// 验证重命名
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="sufix"></param>
        /// <param name="duplicationCount"></param>
        /// <returns></returns>
        public string DuplicateNameVerify(string fileName, string sufix, int? duplicationCount = null)
        {
            // The first try uses the bare name; after that "(n)" goes before the suffix. Example:
            // fileName "C:\out\doc" with sufix ".zip" tries C:\out\doc.zip, then
            // C:\out\doc(1).zip, then doc(2).zip, until one does not exist.
            var filepath = duplicationCount == null ? fileName + sufix : fileName + $"({duplicationCount})" + sufix;
            // Only files are checked; a folder with the same name does not count as taken.
            if (File.Exists(filepath))
            {
                // A null count becomes 0 and then 1, so numbering starts at (1); every taken name
                // adds one level of recursion.
                duplicationCount = duplicationCount.GetValueOrDefault() + 1;
                return DuplicateNameVerify(fileName, sufix, duplicationCount);
            }
            else
            {
                return filepath;
            }
        }
        /// <summary>
        /// 文件压缩增加文件目录
        /// </summary>
        /// <param name="filesList"></param>
        /// <param name="pathToDirectory"></param>
        private static void AddFilesFromDirectoryToDictionary(List<string> filesList, string pathToDirectory)
        {
            // An existing file is added as is; any other path is treated as a folder.
            if (File.Exists(pathToDirectory))
            {
                filesList.Add(pathToDirectory);
            }
            else
            {
                // The folder itself goes in first, then every file below it at any depth, then
                // every subfolder at any depth, so empty subfolders are listed too.
                filesList.Add(pathToDirectory);
                DirectoryInfo di = new DirectoryInfo(pathToDirectory);
                // A path that is neither a file nor a folder makes GetFiles throw
                // DirectoryNotFoundException.
                var files = di.GetFiles("*.*", SearchOption.AllDirectories);
                filesList.AddRange(files.Select(x => x.FullName));
                var dirs = di.GetDirectories("*", SearchOption.AllDirectories);
                filesList.AddRange(dirs.Select(x => x.FullName));
            }
        }

        protected string[] GetPathes(string[] Pathes)
        {
            List<string> InputedFilesList = new List<string>();

            // Union keeps first-seen order and drops repeats, both across inputs and within the
            // running list. Example: the inputs "D:\a" and "D:\a\x.txt", where D:\a holds only
            // x.txt, give "D:\a\x.txt" once.
            InputedFilesList = Pathes.Aggregate(InputedFilesList, (current, item)
                => current.Union(GetFilesFromPath(item)).ToList());
            return InputedFilesList.ToArray();
        }

        protected string GetCommonFilePath(string[] Pathes)
        {
            // Needs at least one path: with none, the default branch reaches Min on an empty
            // array, which throws InvalidOperationException.
            switch (Pathes.Count())
            {
                case 1:
                    // A path whose attributes include Directory returns its own full path; any other
                    // path returns its parent folder. Both results end in a backslash.
                    return ((File.GetAttributes(Pathes[0]) & FileAttributes.Directory)
                                  == FileAttributes.Directory)
                        ? Path.GetFullPath(Pathes[0]) + "\\"
                        : (Path.GetDirectoryName(Pathes[0]) + "\\");

                default:

                    // Tries prefixes of the first path from length min-1 down to 0 and keeps the
                    // ones every path starts with, so the longest comes first and the empty prefix
                    // always matches. Example: "C:\d\a.txt" and "C:\d\b.txt", minimum length 10,
                    // fail at lengths 9 to 6 and match at 5 with "C:\d\".
                    var ListPathes =
                       (from len in Enumerable.Range(0, Pathes.Min(s => s.Length)).Reverse()
                        let possibleMatch = Pathes.First().Substring(0, len)
                        where Pathes.All(f => f.StartsWith(possibleMatch))
                        select possibleMatch);

                    // The prefix is compared by character and can end inside a name;
                    // GetDirectoryName cuts it back to a folder. In the example "C:\d\" becomes
                    // "C:\d", and the result is "C:\d\".
                    return Path.GetDirectoryName(ListPathes.First()) + "\\";
            }
        }

        private IEnumerable<string> GetFilesFromPath(string path)
        {
            List<string> files = new List<string>();
            // Normalized first, so a relative path and its full form become the same string under
            // the caller's Union.
            path = Path.GetFullPath(path);

            if (Directory.Exists(path))
            {
                string[] subDirs = Directory.GetDirectories(path);

                // A folder with no subfolders and no files yields itself, so empty folders still
                // reach the list; a non-empty folder yields only what lies below it, never itself.
                if ((subDirs.Length == 0) && Directory.GetFiles(path).Length == 0)
                {
                    files.Add(path);
                }
                else
                {
                    // Subfolders are walked first, depth-first, and merged with Union; this
                    // folder's own files are appended afterwards without a duplicate check.
                    // Example: X holding an empty folder Y and a file f gives X\Y, then X\f.
                    files = subDirs.Aggregate(files, (current, subdir)
                        => current.Union(GetFilesFromPath(subdir)).ToList());
                    files.AddRange(Directory.GetFiles(path));
                }
            }
            else if (File.Exists(path))
            {
                files.Add(path);
            }
            // A path that is neither a file nor a folder gives an empty list.
            return files;
        }

        /// <summary>
        /// 输入值
        /// </summary>
        public string[] SourceName
        {
            get { return this.sourceName; }
            set
            {
                // Set stores and notifies only on a change, but the code below runs on every
                // assignment. Assigning the same array again still rebuilds the formats, issues a
                // new RequestId and reports again.
                base.Set(() => this.SourceName, ref sourceName, value);
                // A null or empty array skips format setup, RequestId and reporting, and
                // CompressFormatModels keeps its earlier value, which is null before the first
                // non-empty selection. A non-empty array gets a fresh Guid RequestId, sent with
                // the selection report and later copied into CompressParams.
                if (SourceName?.Length > 0)
                {
                    // The three-format list is used for folders or several items; when
                    // AppInfo.Current.IsFirstVersion is true the same list is rebuilt with no
                    // format marked IsForVIP.
                    var compressFormatModelsDefault = new ObservableCollection<CompressFormatModel>
                    {
                        new  CompressFormatModel
                        {
                             Name ="zip",
                             IsForVIP = false
                        },
                        new  CompressFormatModel
                        {
                            Name ="7z",
                            IsForVIP = true
                       },
                        new  CompressFormatModel
                        {
                            Name ="tar",
                            IsForVIP = true
                       }
                    };
                    if (AppInfo.Current.IsFirstVersion)
                    {
                        compressFormatModelsDefault = new ObservableCollection<CompressFormatModel>
                    {
                        new  CompressFormatModel
                        {
                             Name ="zip",
                             IsForVIP = false
                        },
                        new  CompressFormatModel
                        {
                            Name ="7z",
                            IsForVIP = false
                       },
                        new  CompressFormatModel
                        {
                            Name ="tar",
                            IsForVIP = false
                       }
                    };
                    }
                    //选择文件夹
                    if (SourceName.ToList().Exists(x=>Directory.Exists(x)))
                    {
                        // If any entry exists as a folder, the three-format list is chosen,
                        // whatever the other entries are.
                        CompressFormatModels = compressFormatModelsDefault;
                    }
                    else //选择文本文件
                    {
                        // Two or more plain entries also get the three-format list, so gz, bz2 and
                        // xz are offered only for a single non-folder entry.
                        if (SourceName.Length > 1)
                        {
                            CompressFormatModels = compressFormatModelsDefault;
                        }
                        else
                        {
                            // Six formats for a single file; as above, IsFirstVersion swaps in the
                            // same list with IsForVIP false everywhere. Replacing the list does
                            // not reset SelectedCompressFormat.
                            CompressFormatModels = new ObservableCollection<CompressFormatModel>()
                            {
                                new  CompressFormatModel
                                {
                                    Name ="zip",
                                    IsForVIP = false
                                },
                                new  CompressFormatModel
                                {
                                   Name ="7z",
                                   IsForVIP = true
                                },
                                new  CompressFormatModel
                                {
                                    Name ="tar",
                                    IsForVIP = true
                                },
                                new  CompressFormatModel
                                {
                                     Name ="gz",
                                     IsForVIP = true
                                },
                                new  CompressFormatModel
                                {
                                     Name ="bz2",
                                     IsForVIP = true
                                },
                                new  CompressFormatModel
                                {
                                      Name ="xz",
                                      IsForVIP = true
                                }
                            };
                            if (AppInfo.Current.IsFirstVersion)
                            {
                                CompressFormatModels = new ObservableCollection<CompressFormatModel>()
                            {
                                new  CompressFormatModel
                                {
                                    Name ="zip",
                                    IsForVIP = false
                                },
                                new  CompressFormatModel
                                {
                                   Name ="7z",
                                   IsForVIP = false
                                },
                                new  CompressFormatModel
                                {
                                    Name ="tar",
                                    IsForVIP = false
                                },
                                new  CompressFormatModel
                                {
                                     Name ="gz",
                                     IsForVIP = false
                                },
                                new  CompressFormatModel
                                {
                                     Name ="bz2",
                                     IsForVIP = false
                                },
                                new  CompressFormatModel
                                {
                                      Name ="xz",
                                      IsForVIP = false
                                }
                            };
                            }
                        }
                    }
                    //生成请求ID
                    RequestId = Guid.NewGuid().ToString();
                    //发送完成进度条事件
                    EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "file_cp_select",RequestId, Help.SettingService.Instance.IsVip);
                }
                // Runs even for a null or empty array; OriginalPathTargetFolderName then leaves
                // TargetFolderName unchanged.
                OriginalPathTargetFolderName();
            }
        }
        /// <summary>
        /// 是否导出到原目录
        /// </summary>
        public bool ExportOrginalPath
        {
            get
            {
                return exportOrginalPath;
            }
            set
            {
                // Passing true as the fourth argument also broadcasts a PropertyChangedMessage
                // through the MVVM Light Messenger, as in every other Set call here that passes
                // true.
                base.Set(() => ExportOrginalPath, ref exportOrginalPath, value, true);
                // Only switching on refills TargetFolderName from the first source; switching off
                // keeps the last folder, whether derived or browsed.
                if (value)
                {
                    OriginalPathTargetFolderName();
                }
            }
        }
        /// <summary>
        /// 是否导出到自定义目录
        /// </summary>
        public bool ExportCustomPath
        {
            get
            {
                return exportCustomPath;
            }
            set
            {
                base.Set(() => ExportCustomPath, ref exportCustomPath, value, true);
            }
        }
        /// <summary>
        /// 是否在资源管理器中显示
        /// </summary>
        public bool ShowInExplorer
        {
            get { return this.showInExplorer; }
            set { base.Set(() => this.ShowInExplorer, ref showInExplorer, value); }
        }
        /// <summary>
        /// 当前处理的文件名
        /// </summary>
        public string CurrentSearchFile
        {
            get { return this.currentSearchFile; }
            set { base.Set(() => this.CurrentSearchFile, ref currentSearchFile, value); }
        }

        /// <summary>
        /// 输出目录
        /// </summary>
        public string TargetFolderName
        {
            get { return this.targetFolderName; }
            // Written both by the browse command and by OriginalPathTargetFolderName, so whichever
            // ran last decides the OutPath passed on.
            set { base.Set(() => this.TargetFolderName, ref targetFolderName, value); }
        }
        /// <summary>
        /// 是否更快压缩（压缩更快，但会导致文件体积变大）
        /// </summary>
        public bool FasterCompress
        {
            get
            {
                return fasterCompress;
            }
            set
            {
                base.Set(() => FasterCompress, ref fasterCompress, value, true);
                // Runs on every assignment, true or false, and reads all three flags rather than
                // the new value, so clearing this flag while another is set applies that other
                // flag's defaults.
                CompressTypeChanged();
            }
        }
        /// <summary>
        /// 是否常规压缩（压缩更慢，但会导致文件体积变小，占用CPU长时间处理）
        /// </summary>
        public bool LigherCompress
        {
            get
            {
                return ligherCompress;
            }
            set
            {
                base.Set(() => LigherCompress, ref ligherCompress, value, true);
                CompressTypeChanged();
            }
        }

        /// <summary>
        /// 是否自定义压缩
        /// </summary>
        public bool CustomCompress
        {
            get
            {
                return customCompress;
            }
            set
            {
                // Does not call CompressTypeChanged; CustomCompress matters only when
                // FasterCompress or LigherCompress is assigned.
                base.Set(() => CustomCompress, ref customCompress, value, true);
             }
        }
        /// <summary>
        /// 是否删除源文件
        /// </summary>
        public bool DeleteSourceFile
        {
            get
            {
                return deleteSourceFile;
            }
            set
            {
                base.Set(() => DeleteSourceFile, ref deleteSourceFile, value);
            }
        }
        /// <summary>
        /// 是否使用密码
        /// </summary>
        public bool UsePassword
        {
            get
            {
                return usePassword;
            }
            set
            {
                // Assigning it does not open the dialog; ShowPasswordDialog reads it and may write
                // it back.
                base.Set(() => UsePassword, ref usePassword, value);
            }
        }
        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                base.Set(() => Password, ref password, value);
            }
        }

        public RelayCommand BrowseTargetFolderCommand { get; private set; }

        public RelayCommand StartCompressCommand { get; private set; }


        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// 关闭执行命令
        /// </summary>
        public RelayCommand ClosedCommand { get; set; }
        /// <summary>
        /// 显示密码窗口
        /// </summary>
        public RelayCommand PasswordCommand { get; set; }


        /// <summary>
        /// 压缩算法
        /// </summary>
        public ObservableCollection<CompressFormatModel> CompressFormatModels
        {
            get
            {
                return compressFormatModels;
            }
            set
            {
                // The SourceName setter replaces the whole collection each time; items are never
                // edited in place.
                base.Set(() => CompressFormatModels, ref compressFormatModels, value, true);
            }
        }
        /// <summary>
        /// 当前压缩格式
        /// </summary>
        public CompressFormatModel SelectedCompressFormat
        {
            get { return selectedCompressFormat; }
            set
            {
                base.Set(() => this.SelectedCompressFormat, ref selectedCompressFormat, value, true);
            }
        }
        /// <summary>
        /// 压缩级别
        /// </summary>
        public CompressLevelModel SelectedCompressLevel
        {
            get { return selectedCompressLevel; }
             
              set
            {
                base.Set(() => SelectedCompressLevel, ref selectedCompressLevel, value, true);
            }
        }

        /// <summary>
        /// 卷大小文本
        /// </summary>
        public string SelectVolumeSizeText
        {
            get { return selectVolumeSizeText; }
            set
             
            {
                base.Set(() => this.SelectVolumeSizeText, ref selectVolumeSizeText, value, true);
            }
        }
        /// <summary>
        /// 卷大小
        /// </summary>
        public VolumeSizeModel SelectVolumeSize
        {
            get { return selectVolumeSize; }
            set
             
            {
                base.Set(() => this.SelectVolumeSize, ref selectVolumeSize, value, true);
                // Only presets with a Size move the unit, so the custom entry keeps the current
                // unit. Matching is by VolumeUnitDescribe: an "MB" preset selects the unit whose
                // VolumeUnit is "M", and a Unit with no match gives null. SelectVolumeSizeText is
                // not set here.
                if (VolumeUnits.Count > 0 && !string.IsNullOrEmpty(value?.Size))
                {
                    SelectVolumeUnit = VolumeUnits.FirstOrDefault(x => x.VolumeUnitDescribe == value.Unit);
                }
            }
        }
        /// <summary>
        /// 卷大小度量单位
        /// </summary>
        public VolumeUnitModel SelectVolumeUnit
        {
            get { return selectVolumeUnit; }
            set
            {
                base.Set(() => this.SelectVolumeUnit, ref selectVolumeUnit, value, true);
            }
        }
        /// <summary>
        /// 进度条
        /// </summary>
        public int Progress
        {
            get
            {
                return progress;
            }
            set
            {
                base.Set(() => this.Progress, ref progress, value);
            }
        }
        /// <summary>
        /// 是否可见
        /// </summary>
        public bool IsProgressBarVisible
        {
            get
            {
                return isProgressBarVisible;
            }
            set
            {
                base.Set(() => this.IsProgressBarVisible, ref isProgressBarVisible, value);
            }
        }
        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                base.Set(() => this.IsEnabled, ref isEnabled, value);
            }

        }

        public int CompressionLever { get => compressionLever; set => Set(ref compressionLever, value); }

        private void OriginalPathTargetFolderName()
        {
            //输出设置为原目录
            if (ExportOrginalPath && this.SourceName != null && this.SourceName.Length > 0)
            {
                // Only the first selected entry decides the folder, even when the entries sit in
                // different folders.
                var originalPath = SourceName[0];//选择文件中的第一个
                if (!string.IsNullOrWhiteSpace(originalPath))
                {
                    if (File.Exists(originalPath))
                    {
                        // A file gives its containing folder, e.g. "D:\pics\a.jpg" becomes
                        // "D:\pics".
                        TargetFolderName = new FileInfo(originalPath).DirectoryName;
                    }
                    else
                    {
                        // If the path exists as a folder, output goes to its parent, e.g.
                        // "D:\pics" becomes "D:\". A root such as "D:\" has no parent and is used
                        // as is. A path that is neither leaves TargetFolderName unchanged.
                        var currentDir = new DirectoryInfo(originalPath);

                        if (currentDir.Exists)
                        {
                            if (currentDir.Parent == null)
                            {
                                TargetFolderName = originalPath;
                            }
                            else
                            {
                                TargetFolderName = currentDir.Parent.FullName;
                            }
                        }
                    }
                }
            }
        }

        private void CompressTypeChanged()
        {
            // LigherCompress wins: when it is set, 7z at level 9 is chosen even if another flag is
            // also true. Otherwise FasterCompress or CustomCompress gives zip at level 5, and with
            // no flag set nothing changes.
            if (LigherCompress)
            {
                // Reads CompressFormatModels, which is filled only after a non-empty SourceName;
                // zip and 7z are in every list that setter builds.
                SelectedCompressFormat = CompressFormatModels.FirstOrDefault(v => v.Name == "7z");
                SelectedCompressLevel = CompressLevels?.FirstOrDefault(x => x.Level == 9); 
            }
            else if (FasterCompress || CustomCompress)
            {
                SelectedCompressFormat = CompressFormatModels.FirstOrDefault(v => v.Name == "zip");
                SelectedCompressLevel = CompressLevels?.FirstOrDefault(x => x.Level == 5); 
            }
        }

        /// <summary>
        /// Event name used for the selection report sent from the SourceName setter.
        /// </summary>
        private readonly string CompletionRate_EventName = "e_file_cp";
        private bool IsVIP => Torlavex.AppBase.AppManager.Current.Account.User.IsVip;
        public bool Result { get; set; }
        /// <summary>
        /// Invoked by Closed and handed unchanged to TryStartCompress.
        /// </summary>
        public Action CloseAction { get; set; }
        /// <summary>
        /// The same value goes into the selection report and into CompressParams, so both carry one
        /// id until the next non-empty selection.
        /// </summary>
        public string RequestId { get; set; }
    }
}
