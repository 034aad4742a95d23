/*
 * Runs the compression dialog: assigning SourceName fills the archive format list, starts a new
 * RequestId with a selection report, and suggests an output folder. The level flags
 * (FasterCompress, LigherCompress) set format and level together through CompressTypeChanged.
 * Picking a preset volume size also picks the matching unit. The password dialog is gated by the
 * selected format. When the user starts, the current selections are copied into a CompressParams
 * and handed with CloseAction to CompressHelper.TryStartCompress. Static path helpers expand
 * folders into file lists, find a common parent folder and number duplicate archive names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using WellaRex.Convert;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.Views;
using EasyPay;
using WellaRex.Enums;
using EventBuiredReport;

namespace WellaRex.ViewModel
{
    /// <summary>
    /// Meets HandyControl's IDialogResultable&lt;bool&gt; through Result and CloseAction;
    /// CloseAction must be set by whoever opens the dialog, because both Closed and the compression
    /// helper use it.
    /// </summary>
    public class CompressWindowViewModel : ViewModelBase, IDialogResultable<bool>
    {
        private string[] sourceName;
        /// <summary>
        /// 压缩文件地址
        /// </summary>
        public string[] SourceName
        {
            get => sourceName;
            set
            {
                // Set ignores its bool result, so everything below runs on every assignment, even
                // when the same array is assigned again, producing a fresh RequestId and another
                // report each time.
                Set(() => SourceName, ref sourceName, value);
                // A null or empty selection leaves the format list and RequestId untouched; only
                // the folder suggestion at the end still runs, and it does nothing for that case.
                if (SourceName?.Length > 0)
                {
                    // Three-entry list offered when the selection is a folder or several items;
                    // only zip carries IsForVIP false.
                    var formats = new ObservableCollection<CompressFormatModel>()
                    {
                        new CompressFormatModel(){Name="zip",IsForVIP= false},
                        new CompressFormatModel() { Name = "7z", IsForVIP = true },
                        new CompressFormatModel() { Name = "tar",IsForVIP = true }
                    };

                    // One directory anywhere in the selection is enough: ["a.txt", "photos"] gets
                    // the three formats, while ["a.txt"] alone falls to the last branch.
                    if (SourceName.ToList().Exists(x => Directory.Exists(x)))
                    {
                        CompressFormatModels = formats;
                    }
                    else if (SourceName.Length > 1)
                    {
                        CompressFormatModels = formats;
                    }
                    else
                    {
                        // Only a single plain file also gets gz, bz2 and xz, which compress one
                        // stream rather than a set of entries.
                        CompressFormatModels = new ObservableCollection<CompressFormatModel>()
                        {
                            new CompressFormatModel(){Name = "zip",IsForVIP= false},
                            new CompressFormatModel() { Name = "7z", IsForVIP = true },
                            new CompressFormatModel() { Name = "tar",IsForVIP = true },
                            new CompressFormatModel() { Name = "gz" ,IsForVIP = true},
                            new CompressFormatModel() { Name = "bz2",IsForVIP = true },
                            new CompressFormatModel() { Name = "xz",IsForVIP = true }
                        };
                    }
                    // The GUID links this selection report to the later compression run, since the
                    // same RequestId is copied into CompressParams.
                    RequestId = Guid.NewGuid().ToString();
                    // Reports step "file_cp_select" under event "e_file_cp" together with the VIP
                    // flag from SettingService.
                    SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "file_cp_select", RequestId, SettingService.Instance.IsVip);
                }
                OriginalPathTargetFolderName();
            }
        }
        /// <summary>
        /// Defaults to true so that the first SourceName assignment fills TargetFolderName from the
        /// source location.
        /// </summary>
        private bool exportOrginalPath = true;

        public bool ExportOrginalPath
        {
            get => exportOrginalPath;
            set
            {
                Set(() => ExportOrginalPath, ref exportOrginalPath, value, true);
                // Only switching on re-derives the folder; switching off keeps whatever
                // TargetFolderName holds, so a browsed folder can stay.
                if (value)
                {
                    OriginalPathTargetFolderName();
                }
            }
        }
        private bool exportCustomPath;
        /// <summary>
        /// 是否使用自定义目录
        /// </summary>
        public bool ExportCustomPath
        {
            get => exportCustomPath;
            set { Set(() => ExportCustomPath, ref exportCustomPath, value, true);
            }
        }


        private bool showInExplorer = true;
        /// <summary>
        /// 压缩完成后打开所在目录
        /// </summary>
        public bool ShowInExplorer
        {
            get => showInExplorer;
            set => Set(() => ShowInExplorer, ref showInExplorer, value);
        }

        private string currentSearchFile;

        public string CurrentSearchFile
        {
            get => currentSearchFile;
            set => Set(() => CurrentSearchFile, ref currentSearchFile, value);
        }

        private string targetFolderName;
        /// <summary>
        /// 目标文件夹
        /// </summary>
        public string TargetFolderName
        {
            get => targetFolderName;
            set => Set(() => TargetFolderName, ref targetFolderName, value);
        }
        private string OutFileFullPath { get; set; }

        public bool Result { get; set; }
        /// <summary>
        /// Invoked by Closed and also passed to CompressHelper.TryStartCompress.
        /// </summary>
        public Action CloseAction { get; set; }
        public string RequestId { get; set; }
        /// <summary>
        /// Shared event name for every completion-rate report from this dialog.
        /// </summary>
        private readonly string CompletionRate_EventName = "e_file_cp";
        /// <summary>
        /// The initial true comes from the field initializer and does not run CompressTypeChanged;
        /// only later assignments through the setter do.
        /// </summary>
        private bool fasterCompress = true;
        /// <summary>
        /// 压缩率-快速
        /// </summary>
        public bool FasterCompress
        {
            get => fasterCompress;
            set
            {
                Set(() => FasterCompress, ref fasterCompress, value, true);
                // Runs after the new value is stored, so CompressTypeChanged sees this flag's
                // current state.
                CompressTypeChanged();
            }
        }

        private bool ligherCompress;
        /// <summary>
        /// 压缩率-更小
        /// </summary>
        public bool LigherCompress
        {
            get => ligherCompress;
            set
            {
                // Setting this true switches the format to 7z and the level to 9, overriding
                // whatever was chosen before.
                Set(() => LigherCompress, ref ligherCompress, value, true);
                CompressTypeChanged();
            }
        }

        private bool customCompress;
        /// <summary>
        /// 压缩率-自定义
        /// </summary>
        public bool CustomCompress
        {
            get => customCompress;
            set
            {
                // Unlike the other two flags, this setter does not call CompressTypeChanged; its
                // value only matters when one of the others changes.
                Set(() => CustomCompress, ref customCompress, value, true);
            }
        }

        private bool deleteSourceFile;
        /// <summary>
        /// 是否删除源文件
        /// </summary>
        public bool DeleteSourceFile
        {
            get => deleteSourceFile;
            set => Set(() => DeleteSourceFile, ref deleteSourceFile, value);
        }

        private bool usePassword;
        /// <summary>
        /// 是否使用密码
        /// </summary>
        public bool UsePassword
        {
            get => usePassword;
            set => Set(() => UsePassword, ref usePassword, value);
        }

        /// <summary>
        /// Kept null when the password option is switched off, through the clear branch in
        /// ShowPasswordDialog.
        /// </summary>
        private string password;
        /// <summary>
        /// 密码
        /// </summary>

        public string Password
        {
            get => password;
            set => Set(() => Password, ref password, value);
        }

        #region 命令

        /// <summary>
        /// 浏览目标文件夹
        /// </summary>
        public RelayCommand BrowseTargetFolderCommand { get; private set; }
        /// <summary>
        /// 开始压缩
        /// </summary>
        public RelayCommand StartCompressCommand { get; private set; }

        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// 关闭窗口事件
        /// </summary>
        public RelayCommand ClosedCommand { get; set; }
        /// <summary>
        /// 密码
        /// </summary>
        public RelayCommand PasswordCommand { get; set; }
        #endregion


        #region 列表
        /// <summary>
        /// 压缩格式
        /// </summary>
        public ObservableCollection<CompressFormatModel> compressFormatModels;
        public ObservableCollection<CompressFormatModel> CompressFormatModels
        {
            get => compressFormatModels;
            // The true argument makes MVVM Light also broadcast a PropertyChangedMessage through
            // its messenger, as in the other four-argument Set calls.
            set => Set(() => CompressFormatModels, ref compressFormatModels, value, true);
        }
        /// <summary>
        /// 压缩等级
        /// </summary>
        public List<CompressLevelModel> CompressLevels { get; set; } = new List<CompressLevelModel>()
        {
            new CompressLevelModel(){LevelDescribe=LanguageHelper.GetValue("Key22"),Level=1},
            new CompressLevelModel(){LevelDescribe=LanguageHelper.GetValue("Key24"),Level=5},
            new CompressLevelModel(){LevelDescribe=LanguageHelper.GetValue("Key26"),Level=9}
        };

        /// <summary>
        /// 分卷大小
        /// </summary>
        public List<VolumeSizeModel> VolumeSizes { get; set; } = new List<VolumeSizeModel>()
        {
            new VolumeSizeModel(){Unit="自定义",Size=""},
            new VolumeSizeModel(){Unit="KB",Size="512"},
            new VolumeSizeModel(){Unit="MB",Size="1"},
            new VolumeSizeModel(){Unit="MB",Size="2"},
            new VolumeSizeModel(){Unit="MB",Size="25"},
            new VolumeSizeModel(){Unit="MB",Size="100"},
            new VolumeSizeModel(){Unit="MB",Size="700"},
            new VolumeSizeModel(){Unit="GB",Size="4.38"},
            new VolumeSizeModel(){Unit="GB",Size="7.96"}
        };
        /// <summary>
        /// VolumeUnitDescribe must equal VolumeSizeModel.Unit for the lookup in SelectVolumeSize;
        /// the VolumeUnit letter is what reaches the helper. Presets use KB, MB and GB, so each
        /// finds a match.
        /// </summary>
        public List<VolumeUnitModel> VolumeUnits { get; set; } = new List<VolumeUnitModel>() {
            new VolumeUnitModel(){ VolumeUnitDescribe="B",VolumeUnit="B"},
            new VolumeUnitModel(){ VolumeUnitDescribe="KB",VolumeUnit="K"},
            new VolumeUnitModel(){ VolumeUnitDescribe="MB",VolumeUnit="M"},
            new VolumeUnitModel(){ VolumeUnitDescribe="GB",VolumeUnit="G"}
        };

        private CompressFormatModel selectedCompressFormat;
        /// <summary>
        /// 选择压缩格式
        /// </summary>
        public CompressFormatModel SelectedCompressFormat
        {
            get => selectedCompressFormat;
            // Set by the user, by the constructor and by CompressTypeChanged; the constructor's
            // value is not an item of CompressFormatModels.
            set => Set(() => SelectedCompressFormat, ref selectedCompressFormat, value, true);
        }
        private CompressLevelModel selectedCompressLevel;
        /// <summary>
        /// 选择压缩等级
        /// </summary>
        public CompressLevelModel SelectedCompressLevel
        {
            get => selectedCompressLevel;
            set => Set(() => SelectedCompressLevel, ref selectedCompressLevel, value, true);
        }

        /// <summary>
        /// This text, not SelectVolumeSize.Size, is what is sent as VolumeSizeText; the preset
        /// object contributes only its unit.
        /// </summary>
        private string selectVolumeSizeText;

        /// <summary>
        /// 选择的分卷大小的值
        /// </summary>
        public string SelectVolumeSizeText
        {
            get => selectVolumeSizeText;
            set
            {
                Set(() => SelectVolumeSizeText, ref selectVolumeSizeText, value, true);
            }
        }

        private VolumeSizeModel selectVolumeSize;
        /// <summary>
        /// 选择分卷大小
        /// </summary>
        public VolumeSizeModel SelectVolumeSize
        {
            get => selectVolumeSize;
            set
            {
                Set(() => SelectVolumeSize, ref selectVolumeSize, value, true);
                // Example: choosing {Unit="MB", Size="25"} sets SelectVolumeUnit to the MB entry
                // (letter "M"); choosing the first preset, whose Size is empty, keeps the current
                // unit.
                if (VolumeUnits.Count > 0)
                {
                    if (!string.IsNullOrEmpty(value?.Size))
                    {
                        SelectVolumeUnit = VolumeUnits.FirstOrDefault(x => x.VolumeUnitDescribe == value.Unit);
                    }
                }
            }
        }

        private VolumeUnitModel selectVolumeUnit;

        public VolumeUnitModel SelectVolumeUnit
        {
            get => selectVolumeUnit;
            set
            {
                Set(() => SelectVolumeUnit, ref selectVolumeUnit, value, true);
            }
        }


        private int progress;
        /// <summary>
        /// 进度
        /// </summary>
        public int Progress
        {
            get => progress;
            set => Set(() => Progress, ref progress, value);
        }

        private bool isProgressBarVisible;
        /// <summary>
        /// 进度条是否可见
        /// </summary>
        public bool IsProgressBarVisible
        {
            get => isProgressBarVisible;
            set => Set(() => IsProgressBarVisible, ref isProgressBarVisible, value);
        }

        private bool isEnabled = true;

        public bool IsEnabled
        {
            get => isEnabled;
            set => Set(() => IsEnabled, ref isEnabled, value);
        }
        private int compressionLever;

        public int CompressionLever
        {
            get => compressionLever;
            set => Set(() => CompressionLever, ref compressionLever, value);
        }

        #endregion

        public CompressWindowViewModel()
        {
            // Index 1 is the level-5 entry, the same level CompressTypeChanged uses for fast or
            // custom.
            SelectedCompressLevel = CompressLevels[1];
            // The first preset has an empty Size, so its setter leaves the unit alone; the next
            // line sets MB explicitly.
            SelectVolumeSize = VolumeSizes[0];
            SelectVolumeUnit = VolumeUnits[2];
            // CompressFormatModels is still null at this point, so a separate zip model is created
            // instead of being taken from the list.
            SelectedCompressFormat = new CompressFormatModel() { Name = "zip", IsForVIP = false };
            StartCompressCommand = new RelayCommand(OnStartCompressCommand);
            BrowseTargetFolderCommand = new RelayCommand(OnBrowseTargetFolderCommand);
            PasswordCommand = new RelayCommand(ShowPasswordDialog);
            ClosedCommand = new RelayCommand(Closed);
        }
        private void Closed()
        {
            CloseAction?.Invoke();
        }
        /// <summary>
        /// 弹框
        /// </summary>
        void ShowPasswordDialog()
        {
            // Formats without password support show the Key144 tip and return before UsePassword
            // or Password are changed.
            if (SelectedCompressFormat.Name == "tar" || SelectedCompressFormat.Name == "bz2" || SelectedCompressFormat.Name == "gz" || SelectedCompressFormat.Name == "xz")
            {
                PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("Key144"));
                return;
            }
            // When UsePassword is on, a modal PasswordDialog asks for one; when off, both the flag
            // and the stored password are cleared.
            if (UsePassword)
            {
                var com = new PasswordDialog
                {
                    Owner = Application.Current.MainWindow
                };
                // The dialog's DataContext is expected to be a PasswordDialogViewModel; the two
                // flags set below configure it for compression before it opens.
                var vm = com.DataContext as PasswordDialogViewModel;
                vm.IsShowAsCompress = true;
                vm.IsShowPassword = false;
                // Blocks until the password dialog closes, so vm.Result is final on the next line.
                com.ShowDialog();
                // An empty or null result is taken as no password: UsePassword is turned off and
                // the stored password is cleared.
                if (!string.IsNullOrEmpty(vm.Result))
                {
                    UsePassword = true;
                    Password = vm.Result;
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

        /// <summary>
        /// 选择目录
        /// </summary>
        private void OnBrowseTargetFolderCommand()
        {
            var dlg = new SelectFolderDialog();
            // Cancelling the folder dialog leaves TargetFolderName unchanged.
            if (dlg.ShowDialog())
            {
                
                var tempPath = dlg.Folder;
                // ExportOrginalPath is not switched off here, so a later SourceName assignment
                // while it is true replaces this choice.
                TargetFolderName = tempPath;
            }
        }
        /// <summary>
        /// 压缩
        /// </summary>
        private void OnStartCompressCommand()
        {
            // Stored before the helper runs, tagging any purchase flow it starts with
            // "file_compress".
            UserAccountHelper.PurchaseSource = "file_compress";
            // Copies the current selections at click time; later changes in the dialog do not
            // reach this job.
            var param = new CompressParams()
            {
                SourceName = SourceName,
                OutPath = TargetFolderName,
                CompressLevel = SelectedCompressLevel,
                VolumeSizeText = SelectVolumeSizeText,
                CompressFormat = SelectedCompressFormat,
                VolumeUnitModel = SelectVolumeUnit,
                Password = Password,
                ShowInExplorer = ShowInExplorer,
                DeleteSourceFile = DeleteSourceFile,
                RequestId = RequestId,
            };
           // Hands over the CompressNow operation, the source tag "click/drag_compress" and the
           // dialog's close callback.
           CompressHelper.TryStartCompress(OperationCommand.CompressNow, param, "click/drag_compress", CloseAction);
        }


        /// <summary> 
        /// 文件名相同则重命名
        /// </summary> 
        /// <param name="fileName"></param>  
        /// <param name="duplicationCount"></param> 
        /// <returns></returns> 
        public string DuplicateNameVerify(string fileName, string sufix, int? duplicationCount = null)
        {
            string name;
            // Example with fileName "C:\out\a" and sufix ".zip": tries "C:\out\a.zip", then
            // "C:\out\a(1).zip", "C:\out\a(2).zip" and so on until one does not exist as a file.
            if (duplicationCount == null)
            {
                name = $"{fileName}{sufix}";
            }
            else
            {
                name = $"{fileName}({duplicationCount}){sufix}";
            }
            if (File.Exists(name))
            {
                // A null count becomes 1, so the first numbered name is (1), never (0); recursion
                // depth grows by one per existing name.
                var number = (duplicationCount ?? 0) + 1;
                return DuplicateNameVerify(fileName, sufix, number);
            }
            return name;
        }
        /// <summary> 
        /// 获取指定路径文件列表 
        /// </summary> 
        /// <param name="filesList">文件列表</param> 
        /// <param name="pathToDirectory">指定路径</param> 
        private static void AddFilesFromDirectoryToDictionary(List<string> filesList, string pathToDirectory)
        {
            // A file path is added alone; a directory adds itself, then every file under it, then
            // every subfolder under it.
            if (File.Exists(pathToDirectory))
            {
                filesList.Add(pathToDirectory);
                return;
            }
            filesList.Add(pathToDirectory);
            var di = new DirectoryInfo(pathToDirectory);
            // Files are listed before folders; for a path that is neither file nor folder, the
            // path has already been added when DirectoryInfo throws DirectoryNotFoundException.
            var fileInfoList = di.GetFiles("*.*", SearchOption.AllDirectories);
            filesList.AddRange(fileInfoList.Select(x => x.FullName));
            var dirList = di.GetDirectories("*", SearchOption.AllDirectories);
            filesList.AddRange(dirList.Select(x => x.FullName));
        }
        /// <summary> 
        /// 获取指定路径下所有文件的路径 
        /// </summary> 
        /// <param name="Pathes"></param> 
        /// <returns></returns> 
        protected string[] GetPathes(string[] Pathes)
        {
            var paths = new List<string>();

            // Union drops repeats with ordinal string equality and keeps first-seen order, so
            // ["D", "D\x"] lists D\x only once.
            paths = Pathes.Aggregate(paths, (current, item) => current.Union(GetFilesFromPath(item)).ToList());

            return paths.ToArray();
        }

        /// <summary> 
        /// 获取路径公用根 
        /// </summary> 
        /// <param name="Pathes"></param> 
        /// <returns></returns> 
        protected string GetCommonFilePath(string[] Pathes)
        {
            // A single folder gives its own full path plus a backslash, a single file its
            // containing folder plus a backslash; GetAttributes throws if the path does not exist.
            if (Pathes.Count() == 1)
            {
                return (File.GetAttributes(Pathes[0]) & FileAttributes.Directory) == FileAttributes.Directory ? Path.GetFullPath(Pathes[0]) + "\\" : Path.GetDirectoryName(Pathes[0]) + "\\";
            }
            // Tries prefixes from one less than the shortest path's length downward and keeps the
            // first that all paths share. For "C:\data\a.txt" and "C:\data\b.txt" that is
            // "C:\data\", which becomes "C:\data\". Because the match works on characters, a
            // shared partial name such as the "data" of "data1" and "data2" is cut back by
            // GetDirectoryName.
            return Path.GetDirectoryName((from len in Enumerable.Range(0, Pathes.Min(s => s.Length)).Reverse()
                                          let possibleMatch = Pathes.First().Substring(0, len)
                                          where Pathes.All(f => f.StartsWith(possibleMatch))
                                          select possibleMatch).First()) + "\\";
        }
        /// <summary> 
        /// 获取文件地址列表 
        /// </summary> 
        /// <param name="path"></param> 
        /// <returns></returns> 
        private IEnumerable<string> GetFilesFromPath(string path)
        {
            var files = new List<string>();
            // Full paths make the Union in GetPathes compare absolute names, so relative and
            // absolute forms of one file merge.
            path = Path.GetFullPath(path);
            if (Directory.Exists(path))
            {
                var subdirs = Directory.GetDirectories(path);

                // An empty folder is returned as itself so it still appears; a folder with content
                // contributes only what it contains, not its own path.
                if (subdirs.Length == 0 && Directory.GetFiles(path).Length == 0)
                {
                    files.Add(path);
                }
                else
                {
                    // Recurses into subfolders first, then adds this folder's own files, so deeper
                    // entries come earlier in the list.
                    files = subdirs.Aggregate(files, (current, subdir) => current.Union(GetFilesFromPath(subdir)).ToList());
                    files.AddRange(Directory.GetFiles(path));
                }
            }
            else if (File.Exists(path))
            {
                files.Add(path);
            }
            // A path that is neither file nor folder yields an empty list instead of an exception.
            return files;
        }
        /// <summary>
        /// 原始路径
        /// </summary>
        private void OriginalPathTargetFolderName()
        {
            // Does nothing while ExportOrginalPath is off, keeping the folder the user browsed to.
            if (ExportOrginalPath)
            {

                if (SourceName?.Length > 0)
                {
                    // Only the first selected item decides the suggested folder.
                    var firstFile = SourceName[0];
                    if (!string.IsNullOrWhiteSpace(firstFile))
                    {
                        if (File.Exists(firstFile))
                        {
                            TargetFolderName = new FileInfo(firstFile).DirectoryName;
                        }
                        else
                        {
                            var dir = new DirectoryInfo(firstFile);
                            if (dir.Exists)
                            {
                                // A drive root such as "C:\" has no parent, so the root itself
                                // becomes the target.
                                if (dir.Parent == null)
                                {
                                    TargetFolderName = firstFile;
                                }
                                else
                                {
                                    // A folder's archive goes beside it: selecting
                                    // "C:\data\photos" suggests "C:\data". A path that no longer
                                    // exists leaves TargetFolderName as it was.
                                    TargetFolderName = dir.Parent.FullName;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// LigherCompress wins when both flags are true. The precondition is that
        /// CompressFormatModels has already been filled by a SourceName assignment, since it is
        /// read without a null check. If no flag is set, nothing changes.
        /// </summary>
        private void CompressTypeChanged()
        {
            if (LigherCompress)
            {
                // Smallest-output choice pairs 7z with level 9; every format list built by
                // SourceName contains 7z.
                SelectedCompressFormat = CompressFormatModels.FirstOrDefault(v => v.Name == "7z");
                SelectedCompressLevel = CompressLevels?.FirstOrDefault(x => x.Level == 9);
            }
            else if (FasterCompress || CustomCompress)
            {
                // Fast and custom both reset to zip at level 5, the constructor's defaults.
                SelectedCompressFormat = CompressFormatModels.FirstOrDefault(v => v.Name == "zip");
                SelectedCompressLevel = CompressLevels?.FirstOrDefault(x => x.Level == 5);
            }
        }
        /// <summary>
        /// True only for a successful login where User or LYAccount reports IsVIP; a null account
        /// part counts as not VIP.
        /// </summary>
        private bool IsVIP => UserAccountHelper.DefaultAccount.CurrentLoginStatus == LoginStatus.Success && (UserAccountHelper.DefaultAccount.User?.IsVIP == true || UserAccountHelper.DefaultAccount.LYAccount?.IsVIP == true);
    }
}
