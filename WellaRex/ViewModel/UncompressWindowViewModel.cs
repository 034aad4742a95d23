/*
 * Backs the extraction dialog, holding the chosen source archives, the target folder and the
 * extraction options, and hands the real extraction to UnzipHelper. It can also preview one
 * archive: Preview loads its entry tree through SevenZip into ArchiveFile, and SwitchDirectory and
 * BackParentDir then swap ArchiveItems between sub-lists of that tree. A single file entry can be
 * opened by extracting it to the temp folder. ArchiveFile is null until Preview has run, so
 * browsing and opening entries depend on Preview being called first. A password entered while
 * loading is stored on ArchiveFile, so a later file preview does not ask again.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using EasyPay;
using EasyPay.Enums;
using EasyPay.Utils;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Data;
using HandyControl.Tools.Extension;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.SevenZipWarpper;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.ViewModels;
using WellaRex.Visitors;
using WellaRex.Visitors.Model;

namespace WellaRex.ViewModel
{
    using SevenZip = WellaRex.SevenZipWarpper.SevenZip;
    /// <summary>
    /// Implements HandyControl's IDialogResultable, so the hosting dialog reads Result and supplies
    /// CloseAction, which every closing path here invokes.
    /// </summary>
    public class UncompressWindowViewModel : ViewModelBase, IDialogResultable<bool>
    {
        /// <summary>
        /// Event name shared by the completion-rate reports from this dialog and, through
        /// RequestId, by the steps UnzipHelper reports later.
        /// </summary>
        private readonly string CompletionRate_EventName = "e_file_ucp";
        private readonly object objLock = new object();
        public RelayCommand LoadedCommand { get; set; }
        public RelayCommand ClosedCommand { get; set; }
        /// <summary>
        /// Chosen by the caller before the window loads; DeCompressToCustom makes OnLoaded open the
        /// folder picker at once.
        /// </summary>
        public OperationCommand Operation { get; set; } = OperationCommand.UnzipNow;
        /// <summary>
        /// Set fresh in OnLoaded and passed on in UnzipParams, so the select and later extraction
        /// events carry the same id.
        /// </summary>
        public string RequestId { get; set; }
        private string targetFolderName;

        /// <summary>
        /// 目标文件夹
        /// </summary>
        public string TargetFolderName
        {
            get { return targetFolderName; }
            set
            {
                Set(() => TargetFolderName, ref targetFolderName, value);
            }
        }

        private bool isExtractOrginalPath;
        /// <summary>
        /// Only the original-path flag changes the target folder; this one is just bound state,
        /// starting true.
        /// </summary>
        private bool isExtractCustomPath = true;

        /// <summary>
        /// 解压到原路径
        /// </summary>
        public bool IsExtractOrginalPath
        {
            get
            { return isExtractOrginalPath; }
            set
            {
                // The last argument makes MVVM Light also broadcast a PropertyChangedMessage
                // through the Messenger.
                Set(() => IsExtractOrginalPath, ref isExtractOrginalPath, value, true);
                // Recomputes TargetFolderName whenever the option flips, overwriting any folder
                // the user picked.
                OriginalPathTargetFolderName();
            }
        }

        /// <summary>
        /// 解压到指定路径
        /// </summary>
        public bool IsExtractCustomPath
        {
            get
            { return isExtractCustomPath; }
            set
            {
                Set(() => IsExtractCustomPath, ref isExtractCustomPath, value, true);
            }
        }

        /// <summary>
        /// 解压压缩包密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 完成后在文件管理器中打开
        /// </summary>
        public bool ShowInExplorer
        {
            get
            { return showInExplorer; }
            set
            {
                Set(() => ShowInExplorer, ref showInExplorer, value);

            }
        }

        /// <summary>
        /// Defaults to opening the output folder once extraction is done.
        /// </summary>
        private bool showInExplorer = true;
        private bool deleteSourceFile;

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
                Set(() => DeleteSourceFile, ref deleteSourceFile, value);
            }
        }

        private bool isPreviewDocument;

        /// <summary>
        /// 预览文档
        /// </summary>

        public bool IsPreviewDocument
        {
            get
            {
                return isPreviewDocument;
            }
            set
            {

                Set(() => IsPreviewDocument, ref isPreviewDocument, value);

            }
        }

        /// <summary>
        /// Cleared in CancelPreview and otherwise left to the view to fill.
        /// </summary>
        private ObservableCollection<Models.FileObjectModel> fileObjects = new ObservableCollection<Models.FileObjectModel>();

        /// <summary>
        /// 多个文档解压源文件
        /// </summary>
        public ObservableCollection<FileObjectModel> FileObjects
        {
            get { return fileObjects; }
            set
            {

                Set(() => FileObjects, ref fileObjects, value);

            }
        }

        private Visibility loadVisibility = Visibility.Collapsed;

        /// <summary>
        /// 加载
        /// </summary>
        public Visibility LoadVisibility
        {
            get
            {
                return loadVisibility;
            }
            set
            {
                Set(() => LoadVisibility, ref loadVisibility, value);
            }
        }

        private Visibility previewInfoVisibility = Visibility.Collapsed;

        /// <summary>
        /// 预览信息
        /// </summary>
        public Visibility PreviewInfoVisibility
        {
            get
            {
                return previewInfoVisibility;
            }
            set
            {
                Set(() => PreviewInfoVisibility, ref previewInfoVisibility, value);
            }
        }

        //预览压缩包

        public RelayCommand PreviewCommand { get; private set; }
        public RelayCommand CancelPreviewCommand { get; private set; }
        public RelayCommand StartUncompressCommand { get; private set; }
        public RelayCommand BrowseFileCommand { get; private set; }
        public RelayCommand BrowseFolderCommand { get; private set; }
        public RelayCommand<ArchiveItem> SwitchDirectoryCommand { get; set; }

        public RelayCommand BackParentDirCommand { get; set; }
        public bool Result { get; set; }

        public Action CloseAction { get; set; }

        /// <summary>
        /// Wires each command to its private handler; BrowseFileCommand is never assigned and stays
        /// null.
        /// </summary>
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

        private int progress;

        public int Progress
        {
            get { return progress; }
            set
            {
                Set(() => Progress, ref progress, value);
            }
        }

        private bool isProgressBarVisible;

        public bool IsProgressBarVisible
        {
            get { return isProgressBarVisible; }
            set { Set(() => IsProgressBarVisible, ref isProgressBarVisible, value); }
        }

        //选择文件夹
        private void OnBrowseFolderCommand()
        {
            SelectFolderDialog dlg = new SelectFolderDialog();
            // Keeps the current TargetFolderName when the dialog is cancelled.
            if (dlg.ShowDialog())
            {
                TargetFolderName = dlg.Folder;
            }
        }

        private string[] sourceFileName;

        /// <summary>
        /// 源文件名集合
        /// </summary>
        public string[] SourceFileName
        {
            get
            { return sourceFileName; }
            set
            {
                Set(() => SourceFileName, ref sourceFileName, value);
                // Like the original-path flag, a new source list recomputes the target from its
                // first entry.
                OriginalPathTargetFolderName();
            }
        }

        /// <summary>
        /// Built by Preview for a single source file, and used afterwards for browsing, password
        /// storage and extraction.
        /// </summary>
        private ArchiveFile archiveFile;

        /// <summary>
        /// 预览压缩包
        /// </summary>
        public ArchiveFile ArchiveFile
        {
            get { return archiveFile; }
            set
            {
                Set(() => ArchiveFile, ref archiveFile, value);

            }
        }

        private ObservableCollection<ArchiveItem> archiveItems = new ObservableCollection<ArchiveItem>();

        /// <summary>
        /// 压缩包文件列表
        /// </summary>
        public ObservableCollection<ArchiveItem> ArchiveItems
        {
            get
            {
                return archiveItems;
            }
            set
            {
                Set(() => ArchiveItems, ref archiveItems, value);
            }
        }

        /// <summary>
        /// Default height, enlarged by Preview and restored by CancelPreview.
        /// </summary>
        private double controlHeight = 320;

        /// <summary>
        /// 控件高,用于控制预览界面的高度
        /// </summary>
        public double ControlHeight
        {
            get { return controlHeight; }
            set
            {
                Set(() => ControlHeight, ref controlHeight, value);
            }
        }

        /// <summary>
        /// 预览压缩包列表高
        /// </summary>
        private double previewViewHeight;

        /// <summary>
        /// 预览压缩包列表高
        /// </summary>
        public double PreviewViewHeight
        {
            get { return previewViewHeight; }
            set
            {
                Set(() => PreviewViewHeight, ref previewViewHeight, value);
            }
        }

        public async void OnLoaded()
        {
            // A new id for each time the window loads, so repeated opens are counted separately.
            RequestId = Guid.NewGuid().ToString();
            EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "file_ucp_select", RequestId, SettingService.Instance.IsVip);
 

            // For the custom-path operation the folder picker opens immediately, after raising the
            // windows to the top and a 200 ms pause.
            if (Operation == OperationCommand.DeCompressToCustom)
            {
                TopMostTool.TopMostWindows();
                await Task.Delay(200);
                //解压到自定义
                BrowseFolderCommand?.Execute(null);
            }
        }

        private void Closed()
        {
            CloseAction?.Invoke();
        }

        private void OnStartUncompressCommand()
        {


            UserAccountHelper.PurchaseSource = "file_uncompress";
            // All options are copied into UnzipParams, including ArchiveFile and Password from an
            // earlier preview, so extraction can reuse them; CloseAction lets the helper close
            // this window.
            UnzipHelper.TryStartUncompress(Operation, SourceFileName, new UnzipParams { OutPath = TargetFolderName, ShowInExplorer = ShowInExplorer, DeleteSourceFile = DeleteSourceFile, ArchiveFile = ArchiveFile, Password = this.Password, RequestId = RequestId }, "click/drag_decompress", CloseAction);

        }

        private async void Preview()
        {
            // Enlarges the window and list area for the preview; CancelPreview reverses both
            // values.
            ControlHeight = 509;
            PreviewViewHeight = 195;
            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("file_preview", SettingService.Instance.IsVip, "FileDecompress_Page", "");
            ArchiveItems.Clear();


            PreviewInfoVisibility = Visibility.Collapsed;
            LoadVisibility = Visibility.Visible;
            // Several sources have no single archive to list, so only the info panel is shown and
            // nothing is loaded.
            if (SourceFileName.Length > 1)
            {
                PreviewInfoVisibility = Visibility.Visible;
                LoadVisibility = Visibility.Collapsed;
                return;
            }
            // The code page comes from the stored archive language setting and is null when that
            // setting is absent.
            ArchiveFile = new ArchiveFile
            {
                FilePath = SourceFileName.First(),
                CodePage = UserConfigureHelper.GetRegistryKeyValue("achive_language")?.ToString()
            };
            // InputPassword is the callback for encrypted archives; a failed or cancelled load
            // shows the info panel instead of a list.
            if (await SevenZip.TryLoadArchiveItems(ArchiveFile, InputPassword))
            {
                ArchiveItems = ArchiveFile.ArchiveItems;
            }
            else
            {
                PreviewInfoVisibility = Visibility.Visible;
            }
            LoadVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Password prompt used while loading the preview; time is the attempt count, so any value
        /// above 0 means a previous password was wrong.
        /// </summary>
        private string InputPassword(int time)
        {
            // Runs on the UI thread through the dispatcher so the dialog can be built whatever
            // thread calls back; returns null when there is no application.
            return Application.Current?.Dispatcher.Invoke(() =>
            {
                var view = new PasswordDialog()
                {
                    Owner = Application.Current.MainWindow
                };
                view.Loaded += (a, b) =>
                {
                    WindowHelper.ActiveWindow(view);
                };
                PasswordDialogViewModel viewModel = view.DataContext as PasswordDialogViewModel;
                var isError = time > 0;
                // Only on the ZipPower platform, and only after a wrong attempt, does the dialog
                // show the typed password.
                if (UserAccountHelper.CurrentPlatform == DataServicesPlatform.ZipPower)
                {
                    viewModel.IsShowPassword = isError;
                }
                else
                {
                    viewModel.IsShowPassword = false;
                }
                viewModel.PasswordError = isError;
                viewModel.FilePath = SourceFileName.First();

                view.ShowDialog();
                // A null result means the dialog was dismissed: this window closes, and the
                // application also shuts down unless a TaskProgressView window is still open.
                if (viewModel.Result == null)
                {
                    //退出程序
                    CloseAction?.Invoke();
                    if (Application.Current.Windows.OfType<TaskProgressView>().Count() == 0)
                    {
                        Application.Current?.Shutdown();
                    }
                    
                }
                else
                {
                    // Storing the password and setting PasswordLoaded lets SwitchDirectory skip
                    // its own password prompt later.
                    Password = viewModel.Result;
                    ArchiveFile.Password = Password;
                    ArchiveFile.PasswordLoaded = true;
                }

                return viewModel.Result;
            });
        }


        /// <summary>
        /// Handles a double-clicked entry: folders change the listed level, files are extracted to
        /// the temp folder and opened for VIP or trial users.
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
                    // A back entry shows its parent's parent's children, or the root list when
                    // that item is missing.
                    if (null == item.ParentDirItem?.ParentDirItem)
                    {
                        ArchiveItems = ArchiveFile.ArchiveItems;
                    }
                    else
                    {
                        ArchiveItems = item.ParentDirItem?.ParentDirItem?.SubArchiveItems;
                    }
                }
                else
                {
                    ArchiveItems = item.SubArchiveItems;
                }
            }
            else
            {
                //文件
                if (SettingService.Instance.IsVip || FeatureTrialHelp.IsCanTrial())
                {
                    //需要显式指定key
                    if (!ArchiveFile.PasswordLoaded)
                    {
                        // Asks through the static InputArchivePassword prompt; a false result ends
                        // the preview without extracting.
                        if (!await SevenZip.TryGetArchivePassword(ArchiveFile, InputArchivePassword))
                        {
                            return;
                        };
                    }

                    string tempPath = Path.GetTempPath();
                    // The entry path inside the archive is resolved under the temp folder to get
                    // the file that will be opened.
                    string desPath = Path.GetFullPath(Path.Combine(tempPath, item.Path));
                    // Entries whose resolved path falls outside the temp folder, such as one named
                    // "..\x", are skipped without extracting.
                    if (!IsInsideFolder(tempPath, desPath))
                    {
                        return;
                    }

                    LoadVisibility = Visibility.Visible;
                    // Only the chosen entry is extracted, keeping its relative path beneath the
                    // temp folder.
                    await SevenZip.TryDecompress(ArchiveFile, tempPath, null, null, null, new[] { item.Path });
                    LoadVisibility = Visibility.Collapsed;


                    try
                    {
                        // Hands the extracted path to explorer.exe, which opens it with the
                        // associated program.
                        Process.Start("explorer.exe", desPath);
                    }
                    // 用例：当目标路径是一个文件（而没用文件夹），但被Process执行的程序的文件是没有关联的文件程序时  
                    // 会打开一个windows提示框：“对于此文件你可以使用ms浏击windows商店以搜索合适的应用”  
                    // 点了提示框的取消后，后面再有点击此路径会产生该异常。  
                    catch (Win32Exception)
                    {
                    }

                }
                else
                {
                    UserAccountHelper.DefaultAccount.ShowPurchaseView(false, "双击预览");
                }
            }
        }

        /// <summary>
        /// Compares full paths case-insensitively. With base "C:\Temp" the root becomes "C:\Temp\",
        /// so "C:\Temp\a.txt" passes while "C:\Temp2\a.txt" fails; without the added separator the
        /// second would pass as well.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(baseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Sends the first listed item to SwitchDirectory, which goes up a level only if that item
        /// is a back entry; root listings and empty lists are left alone.
        /// </summary>
        public void BackParentDir()
        {
            if (ArchiveItems.Count > 0)
            {
                if (!ArchiveItems.First().IsRootDirectory)
                {
                    SwitchDirectory(ArchiveItems.First());
                }
              
            }
        }


        private void CancelPreview()
        {
            //取消预览，控件高恢复
            ControlHeight = 320;
            // A height of 0 hides the preview list again; both collections are emptied so a later
            // preview starts clean.
            PreviewViewHeight = 0;
            ArchiveItems.Clear();
            FileObjects.Clear();
        }

        /// <summary>
        /// Derives TargetFolderName from the first source: for "D:\a\b.zip" it gives "D:\a" when
        /// extracting to the original path, and otherwise "D:\a\b".
        /// </summary>
        private void OriginalPathTargetFolderName()
        {
            if (SourceFileName?.Length > 0)
            {
                if (IsExtractOrginalPath)
                {
                    this.TargetFolderName = Path.GetDirectoryName(SourceFileName.First());
                }
                else
                {
                    string directory = Path.GetDirectoryName(SourceFileName.First());
                    string fileName = Path.GetFileNameWithoutExtension(SourceFileName.First());
                    this.TargetFolderName = Path.Combine(directory, fileName);
                }
            }
        }

        /// <summary>
        /// Static prompt for SwitchDirectory: the same dialog as InputPassword, but without the
        /// file path, without storing the result and without closing anything on cancel; a
        /// dismissed dialog returns null.
        /// </summary>
        internal static string InputArchivePassword(int time)
        {
            return Application.Current?.Dispatcher.Invoke(() =>
            {
                var view = new PasswordDialog()
                {
                    Owner = Application.Current.MainWindow
                };
                view.Loaded += (sender, e) =>
                {
                    WindowHelper.ActiveWindow(view);
                };
                PasswordDialogViewModel viewModel = view.DataContext as PasswordDialogViewModel;
                var isError = time > 0;
                if (UserAccountHelper.CurrentPlatform == DataServicesPlatform.ZipPower)
                {
                    viewModel.IsShowPassword = isError;
                }
                else
                {
                    viewModel.IsShowPassword = false;
                }
                viewModel.PasswordError = isError;
                view.ShowDialog();
                return viewModel.Result;
            });
        }
    }
}
