/*
 * Drives the extract dialog for one or more selected archives. It derives a destination folder
 * from the first source path and lets the user browse for another. On start it hands the options
 * and CloseAction to UnzipHelper. For a single archive, Preview loads the entry tree through
 * SevenZip, asking for a password on the UI thread, and SwitchDirectory and BackParentDir then
 * walk that tree. Opening a file entry extracts only that entry to the temp folder and opens it.
 * ArchiveFile and Password are shared state: Preview creates the ArchiveFile that entry opening
 * and the start command reuse, and the password prompt writes into both.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using Torlavex.Analysis;
using Torlavex.Analysis.Models;
using WellaRex.Common.Helper;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.SevenZipWarpper;
using WellaRex.UpgradeVersion;
using WellaRex.UpgradeVersion.Utils;
using WellaRex.Utils;
using WellaRex.View;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace WellaRex.ViewModel
{
    /// <summary>
    /// The host sets SourceFileName and Operation and binds LoadedCommand and ClosedCommand. Result
    /// and CloseAction satisfy IDialogResultable, and CloseAction is also passed on to UnzipHelper
    /// and invoked by a cancelled password prompt.
    /// </summary>
    public class UncompressWindowViewModel : ViewModelBase, IDialogResultable<bool>
    {
        #region 字段定义
        private string targetFolderName;

        private bool isExtractOrginalPath;

        /// <summary>
        /// The custom path starts selected while IsExtractOrginalPath starts false, so the first
        /// derived destination is a subfolder named after the archive.
        /// </summary>
        private bool isExtractCustomPath = true;

        private bool showInExplorer = true;

        private bool deleteSourceFile;

        private bool isPreviewDocument;

        private int progress;

        private bool isProgressBarVisible;

        private ObservableCollection<FileObjectModel> fileObjects = new ObservableCollection<FileObjectModel>();

        private Visibility loadVisibility = Visibility.Collapsed;

        private Visibility previewInfoVisibility = Visibility.Collapsed;

        private string[] sourceFileName;

        private ArchiveFile archiveFile;

        private ObservableCollection<ArchiveItem> archiveItems = new ObservableCollection<ArchiveItem>();

        /// <summary>
        /// 320 is the collapsed dialog height; Preview raises it to 509 and CancelPreview restores
        /// 320.
        /// </summary>
        private double controlHeight = 320;

        private readonly object objLock = new object();
        private double previewViewHeight;

        /// <summary>
        /// 完成率
        /// </summary>
        private readonly string CompletionRate_EventName = "e_file_ucp";
        #endregion

        #region 命令
        public RelayCommand LoadedCommand { get; set; }

        public RelayCommand ClosedCommand { get; set; }
        #endregion

        #region 属性
        /// <summary>
        ///  请求ID
        /// </summary>
        public string RequestId { get; set; }
        /// <summary>
        /// 目标文件夹
        /// </summary>
        public string TargetFolderName
        {
            get => targetFolderName;
            set => Set(() => TargetFolderName, ref targetFolderName, value);
        }

        /// <summary>
        /// 当前文件夹下
        /// </summary>
        public bool IsExtractOrginalPath
        {
            get => isExtractOrginalPath;
            set
            {
                // The broadcast flag also sends a PropertyChangedMessage through the MVVM Light
                // messenger. The destination is then recomputed, so toggling this option replaces
                // any folder picked with the browser.
                Set(() => IsExtractOrginalPath, ref isExtractOrginalPath, value, true);

                OriginalPathTargetFolderName();
            }
        }

        /// <summary>
        /// 当前文件夹下
        /// </summary>
        public bool IsExtractCustomPath
        {
            get => isExtractCustomPath;
            // Unlike IsExtractOrginalPath, changing this option does not recompute
            // TargetFolderName.
            set => Set(() => IsExtractCustomPath, ref isExtractCustomPath, value, true);
        }

        /// <summary>
        /// 解压密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 完成后打开文件夹
        /// </summary>
        public bool ShowInExplorer
        {
            get => showInExplorer;
            set => Set(() => ShowInExplorer, ref showInExplorer, value);
        }

        /// <summary>
        /// 完成后删除源文件
        /// </summary>
        public bool DeleteSourceFile
        {
            get => deleteSourceFile;
            set => Set(() => DeleteSourceFile, ref deleteSourceFile, value);
        }

        /// <summary>
        /// 解压后立即预览文档
        /// </summary>
        public bool IsPreviewDocument
        {
            get => isPreviewDocument;
            set => Set(() => IsPreviewDocument, ref isPreviewDocument, value);
        }

        public ObservableCollection<FileObjectModel> FileObjects
        {
            get => fileObjects;
            set => Set(() => FileObjects, ref fileObjects, value);
        }

        /// <summary>
        /// 加载动画显示
        /// </summary>
        public Visibility LoadVisibility
        {
            get => loadVisibility;
            set => Set(() => LoadVisibility, ref loadVisibility, value);
        }

        public Visibility PreviewInfoVisibility
        {
            get => previewInfoVisibility;
            set => Set(nameof(PreviewInfoVisibility), ref previewInfoVisibility, value);
        }
        #endregion

        #region 命令

        public RelayCommand PreviewCommand { get; private set; }

        public RelayCommand CancelPreviewCommand { get; private set; }

        /// <summary>
        ///  开始解压
        /// </summary>
        public RelayCommand StartUncompressCommand { get; private set; }

        /// <summary>
        /// 浏览文件
        /// </summary>
        public RelayCommand BrowseFileCommand { get; private set; }

        /// <summary>
        /// 浏览文件夹
        /// </summary>
        public RelayCommand BrowseFolderCommand { get; private set; }

        /// <summary>
        /// 切换目录
        /// </summary>
        public RelayCommand<ArchiveItem> SwitchDirectoryCommand { get; set; }

        /// <summary>
        /// 返回上一级
        /// </summary>
        public RelayCommand BackParentDirCommand { get; set; }
        #endregion

        /// <summary>
        /// 选择的文件路径
        /// </summary>
        public string[] SourceFileName
        {
            get => sourceFileName;
            set
            {
                Set(() => SourceFileName, ref sourceFileName, value);
                // Recomputes the destination each time a new selection arrives, using whatever
                // IsExtractOrginalPath holds at that moment.
                OriginalPathTargetFolderName();
            }
        }

        public bool Result { get; set; }

        public Action CloseAction { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public OperationCommand Operation { get; set; } = OperationCommand.UnzipNow;

        /// <summary>
        /// 进度
        /// </summary>
        public int Progress
        {
            get => progress;
            set => Set(() => Progress, ref progress, value);
        }

        /// <summary>
        /// 进度条显示
        /// </summary>
        public bool IsProgressBarVisible
        {
            get => isProgressBarVisible;
            set => Set(() => IsProgressBarVisible, ref isProgressBarVisible, value);
        }
        /// <summary>
        /// TargetFolderName changes only when the dialog is confirmed; cancelling keeps the derived
        /// folder.
        /// </summary>
        private void OnBrowseFolderCommand()
        {
            var selectFolderDialog = new SelectFolderDialog();
            if (selectFolderDialog.ShowDialog())
            {
                TargetFolderName = selectFolderDialog.Folder;
            }
        }
        /// <summary>
        /// 压缩包对象
        /// </summary>
        public ArchiveFile ArchiveFile
        {
            get => archiveFile;
            set => Set(() => ArchiveFile, ref archiveFile, value);
        }

        /// <summary>
        /// 压缩包子项集合
        /// </summary>
        public ObservableCollection<ArchiveItem> ArchiveItems
        {
            get => archiveItems;
            set => Set(() => ArchiveItems, ref archiveItems, value);
        }

        /// <summary>
        /// 视图高度
        /// </summary>
        public double ControlHeight
        {
            get => controlHeight;
            set => Set(() => ControlHeight, ref controlHeight, value);
        }

        public double PreviewViewHeight
        {
            get => previewViewHeight;
            set => Set(() => PreviewViewHeight, ref previewViewHeight, value);
        }

        public UncompressWindowViewModel()
        {
            BackParentDirCommand = new RelayCommand(BackParentDir);
            SwitchDirectoryCommand = new RelayCommand<ArchiveItem>(SwitchDirectory);

            StartUncompressCommand = new RelayCommand(OnStartUncompressCommand);
            BrowseFolderCommand = new RelayCommand(OnBrowseFolderCommand);

            PreviewCommand = new RelayCommand(Preview);

            CancelPreviewCommand = new RelayCommand(CancelPreview);

            LoadedCommand = new RelayCommand(OnLoaded);
            ClosedCommand = new RelayCommand(Closed);
        }


        /// <summary>
        /// Each load gets a fresh RequestId, which links the completion-rate report sent here to
        /// the one UnzipHelper receives on start. For DeCompressToCustom the windows are made
        /// topmost and, after a 200 ms pause, the folder browser opens straight away.
        /// </summary>
        public async void OnLoaded()
        {
            RequestId = System.Guid.NewGuid().ToString();
            EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "file_ucp_select", RequestId, SettingService.Instance.IsVip);
            switch (Operation)
            {
                case OperationCommand.DeCompressToCustom:
                    TopMostTool.TopMostWindows();
                    await Task.Delay(200);
                    BrowseFolderCommand?.Execute(null);
                    break;
            }
        }

        private void Closed()
        {
            this.CloseAction?.Invoke();
        }

        /// <summary>
        /// 启动解压缩命令被调用
        /// </summary>
        private void OnStartUncompressCommand()
        {
            UserAccountHelper. PurchaseSource="file_uncompress";
            // ArchiveFile is null unless Preview ran, and Password holds whatever the preview
            // prompt accepted, otherwise null.
            UnzipHelper.TryStartUncompress(Operation, SourceFileName, new UnzipParams()
            {
                OutPath = TargetFolderName,
                ShowInExplorer = ShowInExplorer,
                DeleteSourceFile = DeleteSourceFile,
                ArchiveFile = ArchiveFile,
                Password = Password,
                RequestId= RequestId
            }, "click/drag_decompress", CloseAction);
        }

        /// <summary>
        /// Grows the dialog to 509 with a 195 preview pane. With more than one source file no
        /// listing is built and only the info message is shown. Otherwise a new ArchiveFile is
        /// built from the first path with the code page stored under achive_language. Its items
        /// then load through SevenZip, which calls InputPassword when a password is needed.
        /// </summary>
        private async void Preview()
        {
            this.ControlHeight = 509;
            this.PreviewViewHeight = 195;
            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("file_preview", SettingService.Instance.IsVip, "FileDecompress_Page", "");
            ArchiveItems.Clear();
            PreviewInfoVisibility = Visibility.Collapsed;
            LoadVisibility = Visibility.Visible;
            if (SourceFileName.Length > 1)
            {
                PreviewInfoVisibility = Visibility.Visible;
                LoadVisibility = Visibility.Collapsed;
                return;
            }
            ArchiveFile = new ArchiveFile() { FilePath = SourceFileName.First(), CodePage = RegistryHelper.GetValue<string>("achive_language") };

            var success = await SevenZip.TryLoadArchiveItems(ArchiveFile, InputPassword);
            if (success)
            {
                ArchiveItems = ArchiveFile.ArchiveItems;
            }
            else
            {
                // A failed load leaves ArchiveItems empty and shows the info message instead.
                PreviewInfoVisibility = Visibility.Visible;
            }
            LoadVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// SevenZip passes the number of earlier attempts: 0 shows a plain prompt, and 1 or more
        /// marks the last password as wrong. Dispatcher.Invoke runs the modal dialog on the UI
        /// thread and blocks the caller until it closes; with no Application.Current the result is
        /// null.
        /// </summary>
        private string InputPassword(int time)
        {
            return Application.Current?.Dispatcher.Invoke(() =>
            {
                var dialog = new PasswordDialog();
                dialog.Loaded += (s, e) => WindowHelper.ActiveWindow(dialog);
                dialog.Owner = Application.Current.MainWindow;
                var viewModel = dialog.DataContext as PasswordDialogViewModel;

                var isPasswordError = time > 0;
                viewModel.IsShowPassword = false;
                viewModel.PasswordError = isPasswordError;
                viewModel.FilePath = SourceFileName.First();
                dialog.ShowDialog();
                // A null result means the prompt was cancelled. The extract window closes, and the
                // whole application shuts down unless a TaskProgressView window is still open.
                if (viewModel.Result == null)
                {
                    // 取消按钮
                    CloseAction?.Invoke();
                    if (Application.Current.Windows.OfType<TaskProgressView>().Count() == 0)
                    {
                        Application.Current?.Shutdown();
                    }
                }
                else
                {
                    // The accepted password is stored on both the view model and ArchiveFile, and
                    // PasswordLoaded stops SwitchDirectory from asking again.
                    Password = viewModel.Result;
                    ArchiveFile.Password = Password;
                    ArchiveFile.PasswordLoaded = true;
                }

                return viewModel.Result;
            });
        }

        /// <summary>
        /// Folder entries replace the listing; file entries are extracted to the temp folder and
        /// opened.
        /// </summary>
        public async void SwitchDirectory(ArchiveItem item)
        {
            if (item == null)
            {
                return;
            }

            if (item.IsFolder)
            {
                if (item.IsBackItem)
                {
                    // For a back entry, if its parent has no parent the archive's top-level items
                    // are shown; otherwise the grandparent's sub-items are shown.
                    if (item.ParentDirItem?.ParentDirItem == null)
                    {
                        ArchiveItems = this.ArchiveFile.ArchiveItems;
                    }
                    else
                    {
                        ArchiveItems = item.ParentDirItem?.ParentDirItem?.SubArchiveItems;
                    }

                    return;
                }

                ArchiveItems = item.SubArchiveItems;
            }
            else
            {
                // Users who are neither VIP nor within a trial get the VIP view, and nothing is
                // extracted.
                if (!SettingService.Instance.IsVip && !FeatureTrialHelp.IsCanTrial())
                {
                    UserAccountHelper.ShowVipView("双击预览", null);
                    return;
                }
                // When no password has been captured yet, TryGetArchivePassword prompts through
                // the static InputArchivePassword. A failed or cancelled prompt stops here.
                if (ArchiveFile.PasswordLoaded==false)
                {
                    if (!await SevenZip.TryGetArchivePassword(ArchiveFile, InputArchivePassword))
                    {
                        return;
                    }
                }
                // item.Path is resolved against the full temp path, and the entry is extracted
                // only if the result stays under that root. For example, an entry path of ..\x.txt
                // resolves to the temp folder's parent and is skipped.
                string tempRoot = Path.GetFullPath(Path.GetTempPath());
                string tempPath = Path.GetFullPath(Path.Combine(tempRoot, item.Path));
                if (!tempPath.StartsWith(tempRoot, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                LoadVisibility = Visibility.Visible;
                // Only this one entry is named for extraction, and tempPath expects it at
                // item.Path under the temp folder.
                await SevenZip.TryDecompress(ArchiveFile, Path.GetTempPath(), null, null, null, new string[] { item.Path });
                LoadVisibility = Visibility.Collapsed;

                try
                {
                    // explorer.exe opens the extracted file with its associated program; a
                    // Win32Exception from the launch is ignored.
                    Process.Start("explorer.exe", tempPath);
                }
                catch (Win32Exception)
                {
                    // 关联编辑器
                }
            }
        }

        /// <summary>
        /// Treats the first entry of any non-root listing as the back entry and passes it to
        /// SwitchDirectory. An empty listing or a root listing does nothing.
        /// </summary>
        public void BackParentDir()
        {
            if (ArchiveItems.Count > 0 && !ArchiveItems.First().IsRootDirectory)
            {
                SwitchDirectory(ArchiveItems.First());
            }
        }

        /// <summary>
        /// Restores the 320 height and hides the preview pane. ArchiveFile itself is kept, so a
        /// later start still receives it.
        /// </summary>
        private void CancelPreview()
        {
            ControlHeight = 320;
            PreviewViewHeight = 0;
            ArchiveItems.Clear();
            FileObjects.Clear();
        }

        /// <summary>
        /// 目标文件夹
        /// </summary>
        private void OriginalPathTargetFolderName()
        {
            // Needs at least one source path; otherwise TargetFolderName is left as it is. For
            // D:\a\b.zip, the original-path option gives D:\a and the default gives D:\a\b.
            if (this.SourceFileName != null && this.SourceFileName.Length > 0)
            {
                if (IsExtractOrginalPath)
                {
                    this.TargetFolderName = Path.GetDirectoryName(SourceFileName.First());
                }
                else
                {
                    this.TargetFolderName = Path.Combine(Path.GetDirectoryName(SourceFileName.First()), Path.GetFileNameWithoutExtension(SourceFileName.First()));
                }
            }
        }

        /// <summary>
        /// 输入压缩包密码
        /// </summary>
        internal static string InputArchivePassword(int time)
        {
            // Static variant used when opening entries. It applies the same attempt-count rule as
            // InputPassword, but a cancel only returns null, with no window closing, and nothing
            // is stored here.
            return Application.Current?.Dispatcher.Invoke(() =>
            {
                var dialog = new PasswordDialog();
                dialog.Owner = Application.Current.MainWindow;
                dialog.Loaded += (s, e) => WindowHelper.ActiveWindow(dialog);
                var viewModel = dialog.DataContext as PasswordDialogViewModel;

                viewModel.IsShowPassword = false;
                viewModel.PasswordError = time > 0;
                dialog.ShowDialog();
                return viewModel.Result;
            });
        }
    }
}
