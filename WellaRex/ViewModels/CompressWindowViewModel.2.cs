/*
 * Backs a compression dialog, the main window that opens it, and a password dialog. The main
 * window view model takes paths as a command parameter or from a file dialog, blocks large
 * selections for non-VIP users, and opens the compression dialog with the selection in SourceName.
 * The compression view model loads its defaults from settings and lets the user pick a target
 * folder, format, level and password. Starting a compression checks VIP status or a stored use
 * count, then runs Write on a background task. Write copies the selection into a timestamped
 * working folder, archives it with SevenZipSharp, reports progress to the main window and removes
 * the working folder.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Data;
using HandyControl.Tools.Extension;
using WellaRex.Models;
using WellaRex.Unrar;
using WellaRex.Utils;
using SevenZip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WellaRex.ViewModels
{
    /// <summary>
    /// Dialog view model whose Result and CloseAction come from HandyControl's dialog contract. Its
    /// properties are bound by the compression view, and Write does the actual work on a worker
    /// thread.
    /// </summary>
    public class CompressWindowViewModel : ViewModelBase, IDialogResultable<string>
    {
        /// <summary>
        /// 压缩文件源路径
        /// </summary>
        private string[] sourceName;
        private bool exportOrginalPath;
        private bool exportCustomPath;
        private string targetFolderName;
        private bool fasterCompress;
        private bool ligherCompress;
        private bool customCompress;
        private bool deleteSourceFile;
        private bool usePassword;
        private string password;
        private CompressFormatModel selectedCompressFormat;
        private int progress;
        private bool isProgressBarVisible;
        private bool isEnabled;
        private int compressionLever;
        private string tempDir;

        /// <summary>
        /// Guards DoCompress so only one compression task runs at a time.
        /// </summary>
        private object _lock = new object();

        public string[] SourceName
        {
            get { return sourceName; }
            set
            {
                // Setting the selection re-derives TargetFolderName when export-to-original-path
                // is on. The dialog host sets this after InitialConfig has run, so a stored custom
                // folder is replaced here in that mode.
                Set(ref sourceName, value);
                OriginalPathTargetFolderName();//更新压缩到原文件文件夹里。
            }
        }

        public RelayCommand PasswordCommand { get; set; }

        /// <summary>
        /// 导出到源文件目录
        /// </summary>
        public bool ExportOrginalPath
        {
            get { return exportOrginalPath; }
            set
            {
                // The third argument to Set broadcasts the change through the MvvmLight messenger
                // as well as raising PropertyChanged.
                Set(ref exportOrginalPath, value, true);
                if (value)
                {
                    // Only switching the option on recomputes the folder. Switching it off leaves
                    // the last derived folder in TargetFolderName.
                    OriginalPathTargetFolderName();
                }
            }
        }

        /// <summary>
        /// 导出到自定路径
        /// </summary>
        public bool ExportCustomPath
        {
            get { return exportCustomPath; }
            set
            {
                Set(ref exportCustomPath, value, true);
            }
        }

        /// <summary>
        /// 导出的文件夹路径名
        /// </summary>
        public string TargetFolderName
        {
            get { return targetFolderName; }
            set
            {
                Set(ref targetFolderName, value);
            }
        }

        public ICommand BrowseTargetFolderCommand { get; private set; }
        public ICommand SetCompressTypeCommand { get; private set; }
        public ICommand StartCompressCommand { get; private set; }
        public ICommand BrowseSourceFileCommand { get; private set; }
        public bool FasterCompress
        {
            get { return fasterCompress; }
            set
            {
                Set(ref fasterCompress, value, true);
                // Choosing a speed or size preset also switches the selected archive format.
                CompressTypeChanged();
            }
        }
        public bool LigherCompress
        {
            get { return ligherCompress; }
            set
            {
                Set(ref ligherCompress, value, true);
                CompressTypeChanged();
            }
        }

        public bool CustomCompress
        {
            get { return customCompress; }
            set
            {
                Set(ref customCompress, value, true);
            }
        }

        public bool DeleteSourceFile
        {
            get { return deleteSourceFile; }
            set
            {
                Set(ref deleteSourceFile, value);
            }
        }
        public bool UsePassword
        {
            get { return usePassword; }
            set
            {
                Set(ref usePassword, value);
            }
        }
        public string Password
        {
            get { return password; }
            set
            {
                Set(ref password, value);
            }
        }

        public RelayCommand LoadedCommand { get; set; }

        public CompressWindowViewModel()
        {
            // Commands are created before InitialConfig so that setters fired during config
            // loading find a fully built object.
            IsEnabled = true;
            StartCompressCommand = new RelayCommand(OnStartCompressCommand);
            BrowseTargetFolderCommand = new RelayCommand(OnBrowseTargetFolderCommand);
            PasswordCommand = new RelayCommand(ShowPasswordDialog);
            LoadedCommand = new RelayCommand(OnLoaded);
            // Format list order matters only for display. Lookups elsewhere go by Name, and
            // IsForVIP is only a flag on the model.
            CompressFormatModel = new List<CompressFormatModel> {
                new CompressFormatModel(){Name="zip",IsForVIP=false },
                 new CompressFormatModel(){Name="7z",IsForVIP=true },
                  new CompressFormatModel(){Name="tar",IsForVIP=true },
                   new CompressFormatModel(){Name="gz",IsForVIP=true }
            };
            // Runs when SourceName is still null, so OriginalPathTargetFolderName triggered here
            // leaves TargetFolderName unchanged.
            InitialConfig();
        }

        public void OnLoaded()
        {
            //右键进入就直接执行
            if (!String.IsNullOrEmpty(App.ExeAction))
            {
                StartCompressCommand.Execute(null);
            }
        }

        public void InitialConfig()
        {
            // ExportOrginalPath is assigned after ExportCustomPath, and TargetFolderName is loaded
            // last. At construction time the stored custom folder is therefore the value in effect
            // until SourceName arrives.
            ExportCustomPath = SettingConfig.Instance.IsCompressExportCustomPath;
            ExportOrginalPath = SettingConfig.Instance.IsCompressExportOriginPath;
            TargetFolderName = SettingConfig.Instance.CompressExportCustomPath;
            // In custom mode, format and level come from settings and the preset flags and
            // delete-source option are not loaded. The preset branch is the only place
            // DeleteSourceFile is read from settings.
            if (SettingConfig.Instance.CustomCompressModel)
            {
                CustomCompress = SettingConfig.Instance.CustomCompressModel;
                // The stored format name is matched case-insensitively. An unknown name leaves
                // SelectedCompressFormat null, which makes GetFormat fall back to Zip.
                SelectedCompressFormat = CompressFormatModel.FirstOrDefault(v => v.Name.Equals(SettingConfig.Instance.CompressFormat, StringComparison.OrdinalIgnoreCase));
                CompressionLever = SettingConfig.Instance.CompressSpeed;
            }
            else
            {
                FasterCompress = SettingConfig.Instance.FasterCompressModel;
                LigherCompress = SettingConfig.Instance.LighterCompressModel;
                DeleteSourceFile = SettingConfig.Instance.CompressCompletedDelete;
            }
            // A stored password is applied only when none is already set on this instance.
            if (SettingConfig.Instance.UsePassword && string.IsNullOrWhiteSpace(Password))
            {
                UsePassword = SettingConfig.Instance.UsePassword;
                Password = SettingConfig.Instance.Password;
            }
        }

        public List<CompressFormatModel> CompressFormatModel { get; set; }

        public CompressFormatModel SelectedCompressFormat
        {
            get { return selectedCompressFormat; }
            set
            {
                Set(ref selectedCompressFormat, value, true);
            }
        }
        /// <summary>
        /// Percent 0 to 100, taken directly from the compressor's progress events.
        /// </summary>
        public int Progress { get { return progress; } set { Set(ref progress, value); } }
        public bool IsProgressBarVisible { get { return isProgressBarVisible; } set { Set(ref isProgressBarVisible, value); } }
        public bool IsEnabled { get { return isEnabled; } set { Set(ref isEnabled, value); } }
        /// <summary>
        /// Acts as a toggle. When no password is in use it asks for one, and when one is in use it
        /// clears both the flag and the text.
        /// </summary>
        private async void ShowPasswordDialog()
        {
            if (!UsePassword)
            {
                // IsShowAsCompress tells the shared password dialog to use its two-entry confirm
                // layout rather than the extraction prompt.
                string result = await Dialog.Show(new PasswordDialog(), "Main").Initialize<PasswordDialogViewModel>(v =>
                 {
                     v.IsShowAsCompress = true;
                 }).GetResultAsync<string>();
                // A blank or null result means the dialog was cancelled, so password use stays
                // off.
                if (!string.IsNullOrWhiteSpace(result))
                {
                    UsePassword = true;
                    Password = result;
                }
                else
                {
                    UsePassword = false;
                }
            }
            else
            {
                UsePassword = false;
                Password = null;
            }
        }

        /// <summary>
        /// Index into leverDict, from 0 for fastest to 4 for strongest.
        /// </summary>
        public int CompressionLever
        {
            get { return compressionLever; }
            set
            {
                Set(ref compressionLever, value);
            }
        }

        /// <summary>
        /// Maps the stored level index to the compression level. For example, 2 selects Normal and
        /// 4 selects Ultra.
        /// </summary>
        private static Dictionary<int, CompressionLevel> leverDict = new Dictionary<int, CompressionLevel>{
            { 0, CompressionLevel.Fast },{ 1,CompressionLevel.Low },{ 2,CompressionLevel.Normal },{ 3,CompressionLevel.High },{ 4,CompressionLevel.Ultra }
        };

        /// <summary>
        /// 浏览默认的本地文件目录
        /// </summary>
        private void OnBrowseTargetFolderCommand()
        {
            var dlg = new SelectFolderDialog();
            if (dlg.ShowDialog())
            {
                var target = dlg.Folder;
                TargetFolderName = target;
            }
        }

        /// <summary>
        /// Like OriginalPathTargetFolderName, but it does not check ExportOrginalPath. A file
        /// yields its containing folder, and a folder yields its parent. A first path that no
        /// longer exists leaves TargetFolderName unchanged.
        /// </summary>
        private void OnDefaultTargetFolderCommand()
        {
            if (SourceName.FirstOrDefault() != null)
            {
                string path = SourceName.FirstOrDefault();
                string directory = string.Empty;
                if (File.Exists(path))
                {
                    var fileIfo = new FileInfo(path);
                    directory = fileIfo.DirectoryName;
                }
                else if (Directory.Exists(path))
                {
                    var directoryIfo = new DirectoryInfo(path);
                    directory = directoryIfo.Parent.FullName;
                }

                if (!string.IsNullOrEmpty(directory))
                {
                    TargetFolderName = directory;
                }

            }
        }

        /// <summary>
        /// True only with a successful login, a non-null user and the user's VIP flag set.
        /// </summary>
        private bool IsVIP { get { return EasyPay.UserAccountHelper.DefaultAccount.CurrentLoginStatus == EasyPay.LoginStatus.LoginSuccessful && EasyPay.UserAccountHelper.DefaultAccount.User != null && EasyPay.UserAccountHelper.DefaultAccount.User.IsVIP; } }

        private void OnStartCompressCommand()
        {
            // The analytics event label separates button starts from context-menu starts.
            // ExeAction is cleared so later starts in the same session count as button starts.
            if (String.IsNullOrEmpty(App.ExeAction))
            {
                GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("压缩文件-立即压缩");
            }
            else
            {
                GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("压缩文件-右键压缩");
                App.ExeAction = null;
            }
            if (IsVIP)
            {
                DoCompress();
            }
            else
            {
                // Non-VIP users may only create a zip with no password. Any other combination
                // opens the purchase view without compressing.
                if (!UsePassword && SelectedCompressFormat != null && SelectedCompressFormat.Name == "zip")
                {
                    // The stored count is compared before it is incremented. Counts 0, 1 and 2 are
                    // allowed, so three successful free compressions pass and the fourth attempt
                    // shows the purchase view and a warning.
                    if (GetUseCount() > 2)
                    {
                        EasyPay.UserAccountHelper.DefaultAccount.ShowPurchaseView();

                        Growl.Warning(new GrowlInfo
                        {
                            Message = $"{LanguageHelper.GetValue("Key74")}",
                            ShowDateTime = false,
                            StaysOpen = false,
                            ShowCloseButton = false,
                            WaitTime = 10,
                            Token = "BuyVIP",
                            IsCustom = true,
                        });
                    }
                    else
                    {
                        DoCompress();
                    }
                }
                else
                {
                    EasyPay.UserAccountHelper.DefaultAccount.ShowPurchaseView();
                }
            }
        }

        /// <summary>
        /// Reads the stored use counter. A missing or non-numeric value counts as 0.
        /// </summary>
        private int GetUseCount()
        {
            string strUsedTime = EasyPay.Tool.LocalDataFactory.GetLocalDataByCurrentEnv().GetValue("UseTime");
            if (string.IsNullOrEmpty(strUsedTime))
            {
                return 0;
            }
            if (int.TryParse(strUsedTime, out int currentTime))
            {
                return currentTime;
            }
            return 0;
        }

        /// <summary>
        /// Overwrites the stored counter. DoCompress calls it once after each successful Write.
        /// </summary>
        private void SetUseCount(int count)
        {
            EasyPay.Tool.LocalDataFactory.GetLocalDataByCurrentEnv().SetValue("UseTime", count.ToString());
        }

        private void DoCompress()
        {
            // TryEnter fails while a running task holds the lock, so a second start during a
            // compression returns at once. The lock is released immediately because the task below
            // takes it again on its own thread.
            if (!Monitor.TryEnter(_lock))
            {
                return;
            }
            Monitor.Exit(_lock);
            new Task(() =>
            {
                lock (_lock)
                {
                    try
                    {
                        IsEnabled = false;
                        // Write reports its own errors and returns false. On false the dialog
                        // stays open and only IsEnabled is restored.
                        if (Write())
                        {
                            var title = LanguageHelper.GetValue("Key27");

                            // Closing the dialog, showing the notification and incrementing the
                            // use count are marshalled to the UI thread because this code runs on
                            // a pool thread.
                            App.Current.Dispatcher.Invoke(() =>
                            {
                                CloseAction?.Invoke();
                                Unrar.Notification.Show(new AppNotification(title), ShowAnimation.VerticalMove, false);
                                var useTime = GetUseCount() + 1;
                                SetUseCount(useTime);
                            });
                        }
                        IsEnabled = true;
                    }
                    catch (Exception ex)
                    {
                        // Reports any exception escaping the task body as an alert message sent
                        // through the messenger.
                        MessengerInstance.Send(new AlertMessage() { Title = "错误", Message = ex.Message });
                    }
                }
            }).Start();
        }

        /// <summary>
        /// A blank path counts as neither a file nor a folder, so null entries in SourceName are
        /// skipped by the copy and delete loops.
        /// </summary>
        private bool IsFileSource(string source)
        {
            return !string.IsNullOrWhiteSpace(source) && File.Exists(source);
        }

        private bool IsDirectorSource(string source)
        {
            return !string.IsNullOrWhiteSpace(source) && Directory.Exists(source);
        }

        /// <summary>
        /// 获取导出压缩文件的名字
        /// </summary>
        /// <returns></returns>
        public string GetExporZipName()
        {
            string obj = TargetFolderName;
            string target = string.Empty;
            if (SourceName != null && SourceName.Length > 0)
            {
                var source = SourceName[0];
                if (!string.IsNullOrWhiteSpace(source))
                {
                    if (IsFileSource(source))
                    {
                        FileInfo fileInfo = new FileInfo(source);
                        // Removes the extension text wherever it occurs in the name. For example,
                        // notes.v2.txt gives notes.v2.
                        target = fileInfo.Name.Replace(fileInfo.Extension, "");//导出的文件夹名字
                    }
                    if (IsDirectorSource(source))
                    {
                        target = new DirectoryInfo(source).Name;
                    }
                }
            }
            // If TargetFolderName is empty, the result starts with a backslash. Reading
            // SelectedCompressFormat.Name throws when no format is selected, and Write catches
            // that and shows it as an alert.
            return DuplicateNameVerify(obj + @"\" + target, "." + SelectedCompressFormat.Name);
        }

        /// <summary>
        /// 检查名字是否重复
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string DuplicateNameVerify(string fileName, string sufix, int? duplicationCount = null)
        {
            string fullName;
            if (duplicationCount == null)
            {
                fullName = fileName + sufix;
            }
            else
            {
                fullName = fileName + $"({duplicationCount})" + sufix;
            }
            if (File.Exists(fullName))
            {
                int count = duplicationCount ?? 0;
                count += 1;
                return DuplicateNameVerify(fileName, sufix, count);
            }
            return fullName;
        }

        /// <summary>
        /// Sets up the compressor, copies the selection into a working folder, archives that folder
        /// to the name from GetExporZipName, and opens Explorer on the result. It returns true on
        /// success and false after sending an alert for any exception.
        /// </summary>
        public bool Write()
        {
            try
            {
                var compressor = new SevenZipCompressor();
                compressor.ArchiveFormat = GetFormat();
                // The Deflate method and the mapped level are set for every format, including 7z,
                // tar and gz.
                compressor.CompressionMode = CompressionMode.Create;
                compressor.CompressionMethod = CompressionMethod.Deflate;
                // The stored level is mapped to the SevenZipSharp enum through leverDict.
                compressor.CompressionLevel = leverDict.TryGetValue(CompressionLever, out var level) ? level : (CompressionLevel)CompressionLever;
                // Progress and completion handlers are attached to a fresh compressor on each
                // call, so they never accumulate across runs.
                compressor.Compressing += Sc_Compressing;
                compressor.CompressionFinished += Sc_CompressionFinished;
                string fileName = GetExporZipName();
                // The working folder is a subfolder named with a 12-digit timestamp inside
                // TargetFolderName and always ends with a backslash. GetTempPath relies on that
                // trailing backslash when it concatenates file names.
                tempDir = Regex.Replace(TargetFolderName + @"\" + DateTime.Now.ToString("yyMMddHHmmss") + @"\", @"\.[0-9a-zA-Z]+?$", @"\");
                GetTempPath(tempDir);
                if (UsePassword)
                {
                    compressor.CompressDirectory(tempDir, fileName, true, Password);
                }
                else
                {
                    compressor.CompressDirectory(tempDir, fileName, true);
                }
                // Explorer's /select switch opens the containing folder with the new archive
                // highlighted.
                Process.Start("Explorer.exe", string.Format("/select,{0}", fileName));
                return true;
            }
            catch (System.IO.IOException ex)
            {
                MessengerInstance.Send(new AlertMessage() { Title = "错误", Message = ex.Message });
                return false;
            }
            catch (Exception ex)
            {
                MessengerInstance.Send(new AlertMessage() { Title = "错误", Message = ex.Message });
                return false;
            }
            finally
            {
                IsProgressBarVisible = false;
                ViewModelLocator.MainWindowViewModel.ClearProgress();
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, true);
                }
            }
        }

        /// <summary>
        /// Maps the selected format name to the library's enum with exact, case-sensitive matching.
        /// A null selection or an unlisted name yields Zip.
        /// </summary>
        public OutArchiveFormat GetFormat()
        {
            OutArchiveFormat format = OutArchiveFormat.Zip;
            if (SelectedCompressFormat != null)
            {
                switch (SelectedCompressFormat.Name)
                {
                    case "zip":
                        format = OutArchiveFormat.Zip;
                        break;
                    case "7z":
                        format = OutArchiveFormat.SevenZip;
                        break;
                    case "tar":
                        format = OutArchiveFormat.Tar;
                        break;
                    case "gz":
                        format = OutArchiveFormat.GZip;
                        break;
                    default:
                        break;
                }
            }
            return format;
        }

        /// <summary>
        /// Raised by the compressor while CompressDirectory is still running, so it runs before
        /// Write's finally block and before Explorer opens. It removes the working folder and, when
        /// DeleteSourceFile is set, every selected source.
        /// </summary>
        private void Sc_CompressionFinished(object sender, EventArgs e)
        {
            if (Directory.Exists(tempDir))
            {
                Directory.Delete(tempDir, true);
            }
            if (DeleteSourceFile)
            {
                foreach (var path in SourceName)
                {
                    if (IsFileSource(path))
                    {
                        File.Delete(path);
                    }

                    if (IsDirectorSource(path))
                    {
                        // Folders are deleted recursively with all their contents.
                        Directory.Delete(path, true);
                    }
                }
            }
            IsProgressBarVisible = false;
            ViewModelLocator.MainWindowViewModel.ClearProgress();
        }

        /// <summary>
        /// PercentDone runs from 0 to 100. The main window takes a fraction, so 45 becomes 0.45.
        /// </summary>
        private void Sc_Compressing(object sender, ProgressEventArgs e)
        {
            IsProgressBarVisible = true;
            Progress = e.PercentDone;
            ViewModelLocator.MainWindowViewModel.SetProgress(e.PercentDone / 100d);
        }

        /// <summary>
        /// 获取文件或者文件夹压缩后的目标文件名
        /// </summary>
        /// <param name="sourceName"></param>
        /// <param name="folderName"></param>
        /// <param name="archiveType"></param>
        /// <param name="targetFileName"></param>
        /// <param name="isFile"></param>
        private static void TryGetTargetFileName(string sourceName, string folderName, OutArchiveFormat archiveType, ref string targetFileName, ref bool isFile)
        {
            if (File.Exists(sourceName))
            {
                targetFileName = Path.GetFileNameWithoutExtension(sourceName);
                isFile = true;
            }
            else if (Directory.Exists(sourceName))
            {
                var info = new DirectoryInfo(sourceName);
                targetFileName = info.Name;
                isFile = false;
            }
            string extension = null;
            switch (archiveType)
            {
                case OutArchiveFormat.Zip:
                    extension = "zip";
                    break;
                case OutArchiveFormat.Tar:
                    extension = "tar";
                    break;
                case OutArchiveFormat.SevenZip:
                    extension = "7z";
                    break;
                case OutArchiveFormat.GZip:
                    extension = "gz";
                    break;
            }
            targetFileName = targetFileName + "." + extension;
            targetFileName = Path.Combine(folderName, targetFileName);
        }

        /// <summary>
        /// Creates the working folder and fills it from SourceName. A failed folder copy is turned
        /// into an IOException so that Write reports it. It returns true whenever it does not
        /// throw.
        /// </summary>
        public bool GetTempPath(string tempPath)
        {
            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }
            // Files are copied flat by name with overwrite off, so when two selected sources
            // hold the same name the copy fails. For a selected folder, its contents, not the
            // folder itself, are copied into the working folder root.
            foreach (var path in SourceName)
            {
                if (IsFileSource(path))
                {
                    FileInfo fileInfo1 = new FileInfo(path);
                    // tempPath must end with a backslash for this concatenation to form a path
                    // inside it.
                    fileInfo1.CopyTo(tempPath + fileInfo1.Name, false);
                }
                if (IsDirectorSource(path) && !CopyDirectory(path, tempPath, false))
                {
                    throw new IOException("Could not copy " + path);
                }
            }
            return true;
        }

        /// <summary>
        /// Recursively copies the contents of SourcePath into DestinationPath, creating folders as
        /// needed. For example, C:\photos holding a.jpg and trip\b.jpg copied into T gives T\a.jpg
        /// and T\trip\b.jpg. Any exception makes it return false. A source that does not exist
        /// returns true with nothing copied.
        /// </summary>
        private bool CopyDirectory(string SourcePath, string DestinationPath, bool overwriteexisting)
        {
            bool ret = false;
            try
            {
                // Both paths get a trailing backslash so the child names below can be appended by
                // plain concatenation.
                SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\";
                DestinationPath = DestinationPath.EndsWith(@"\") ? DestinationPath : DestinationPath + @"\";

                if (Directory.Exists(SourcePath))
                {
                    if (Directory.Exists(DestinationPath) == false)
                        Directory.CreateDirectory(DestinationPath);

                    foreach (string fls in Directory.GetFiles(SourcePath))
                    {
                        FileInfo flinfo = new FileInfo(fls);
                        flinfo.CopyTo(DestinationPath + flinfo.Name, overwriteexisting);
                    }
                    foreach (string drs in Directory.GetDirectories(SourcePath))
                    {
                        DirectoryInfo drinfo = new DirectoryInfo(drs);
                        // A failure in any subfolder stops the walk and returns false, leaving
                        // whatever was already copied.
                        if (CopyDirectory(drs, DestinationPath + drinfo.Name, overwriteexisting) == false)
                            return false;
                    }
                }
                ret = true;
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }



        /// <summary>
        /// 输出到原始路径
        /// </summary>
        private void OriginalPathTargetFolderName()
        {
            // Runs only in export-to-original-path mode and looks only at the first selected path.
            // A file gives its containing folder, and a folder gives its parent folder.
            if (this.ExportOrginalPath && SourceName != null && SourceName.Length > 0)
            {
                var source = SourceName[0];
                if (!string.IsNullOrWhiteSpace(source))
                {
                    if (IsFileSource(source))
                    {
                        FileInfo fileInfo = new FileInfo(source);
                        TargetFolderName = fileInfo.DirectoryName;
                    }
                    if (IsDirectorSource(source))
                    {
                        DirectoryInfo info = new DirectoryInfo(source);
                        TargetFolderName = info.Parent.FullName;
                    }
                }
            }
        }

        /// <summary>
        /// Called by both preset setters. When both presets are true, zip wins because its check
        /// comes second.
        /// </summary>
        private void CompressTypeChanged()
        {
            if (LigherCompress)//调到7z格式
            {
                SelectedCompressFormat = CompressFormatModel.FirstOrDefault(v => v.Name == "7z");
            }
            if (FasterCompress)//调到zip格式
            {
                SelectedCompressFormat = CompressFormatModel.FirstOrDefault(v => v.Name == "zip");
            }
        }

        /// <summary>
        /// Dialog result required by IDialogResultable. Nothing in this class assigns it.
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// Set by the dialog host. DoCompress invokes it on the UI thread to close the dialog after
        /// a successful compression.
        /// </summary>
        public Action CloseAction { get; set; }
    }

    /// <summary>
    /// Main window view model. It opens the compress, extract and image-compress dialogs and
    /// exposes the progress that the compression view model pushes through SetProgress and
    /// ClearProgress.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        public MainWindowViewModel()
        {
            CompressCommand = new RelayCommand<string[]>(OnCompressCommand);
            UncompressCommand = new RelayCommand<string>(OnUncompressCommand);
            CompressImageCommand = new RelayCommand<string[]>(OnCompressImageCommand);
            LoadedCommand = new RelayCommand(OnLoaded);
        }
        private bool showAdsjumbp;

        public bool ShowAdsjumbp { get => showAdsjumbp; set => Set(ref showAdsjumbp, value); }
        private bool isDisplay ;
        public bool IsDisplay
        {
            get
            {
                return isDisplay;
            }

            set
            {
                Set(ref isDisplay, value, true);
            }
        }
        private bool isLogin;
        public bool IsLogin
        {
            get { return isLogin; }
            set { Set(ref isLogin, value, true); }
        }

        /// <summary>
        /// Same test as CompressWindowViewModel.IsVIP: a successful login, a non-null user and the
        /// user's VIP flag.
        /// </summary>
        public bool IsVIP => EasyPay.UserAccountHelper.DefaultAccount.CurrentLoginStatus == EasyPay.LoginStatus.LoginSuccessful && EasyPay.UserAccountHelper.DefaultAccount.User != null && EasyPay.UserAccountHelper.DefaultAccount.User.IsVIP;

        private bool showAd;

        public bool ShowAd
        {
            get { return showAd; }
            set { Set(ref showAd, value, true); }
        }

        private double progress;
        /// <summary>
        /// Text state paired with Progress. SetProgress and ClearProgress switch it between Normal
        /// and None.
        /// </summary>
        private string progressState;

        public double Progress { get { return progress; } set { Set(ref progress, value); } }
        public string ProgressState { get { return progressState; } set { Set(ref progressState, value); } }


        /// <summary>
        /// Expects a fraction from 0 to 1. It is called from the compressor's progress handler,
        /// which may be on a worker thread.
        /// </summary>
        public void SetProgress(double value)
        {
            ProgressState = "Normal";
            Progress = value;
        }

        /// <summary>
        /// Resets the state to None and the value to 0. Write's finally block and the finish
        /// handler both call it, so it can run twice for one compression.
        /// </summary>
        public void ClearProgress()
        {
            ProgressState = "None";
            Progress = 0;
        }

        private void OnLoaded()
        {
        }


        /// <summary>
        /// A path that exists as a file opens the extraction dialog directly. Otherwise the user
        /// picks one archive from a file dialog limited to the listed extensions.
        /// </summary>
        private void OnUncompressCommand(string obj)
        {
            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("首页-解压文件");
            if (File.Exists(obj))
            {
                ShowUncompressWindow(obj);
                return;
            }
            var fileDialog = new Microsoft.Win32.OpenFileDialog();
            fileDialog.Multiselect = false;
            fileDialog.Filter = "压缩文件|*.zip;*.rar;*.tar;*.7z;*.iso;*.dmg;*.cab;*.chm;*.flv;*.pe;*.elf;*.msi;*.rpm;*.hfs";
            if (fileDialog.ShowDialog() == true)
            {
                var filePath = fileDialog.FileName; ;
                ShowUncompressWindow(filePath);
            }
        }

        private void ShowUncompressWindow(string fileName)
        {
            Dialog.Show(new UncompressControl(), "Main").Initialize<UncompressWindowViewModel>(v =>
            {
                v.SourceFileName = fileName;
            }).GetResultAsync<string>();

        }

        private void OnCompressCommand(string[] sourceName)
        {
            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("首页-压缩文件");
            // Paths passed in as a parameter open the dialog without the file-count check applied
            // below.
            if (sourceName != null)
            {
                ShowCompressWindow(sourceName);
                return;
            }
            var fileDialog = new Microsoft.Win32.OpenFileDialog();
            fileDialog.Multiselect = true;
            if (fileDialog.ShowDialog() == true)
            {
                var filePaths = fileDialog.FileNames;
                if (filePaths.Length > 0)
                {
                    // This check looks only at the user object and its VIP flag, not at login
                    // status.
                    if (EasyPay.UserAccountHelper.DefaultAccount.User == null || !EasyPay.UserAccountHelper.DefaultAccount.User.IsVIP)
                    {
                        // Non-VIP selections over ten files are refused. For example, one file
                        // plus a folder holding twelve files in any subfolders counts as 13, which
                        // shows the purchase view and a warning.
                        if (CountingAllFiles(filePaths) > 10)
                        {

                            EasyPay.UserAccountHelper.DefaultAccount.ShowPurchaseView();

                            Growl.Warning(new GrowlInfo
                            {
                                Message = $"{LanguageHelper.GetValue("Key71")}",
                                ShowDateTime = false,
                                StaysOpen = false,
                                ShowCloseButton = false,
                                WaitTime = 10,
                                Token = "BuyVIP",
                                IsCustom = true,
                            });
                            return;
                        }
                    }

                    ShowCompressWindow(filePaths);
                }
            }
        }

        /// <summary>
        /// 图片压缩
        /// </summary>
        /// <param name="sourceName"></param>
        private void OnCompressImageCommand(string[] sourceName)
        {
            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("首页-图片压缩");
            if (sourceName != null)
            {
                ShowCompressImageWindow(sourceName);
                return;
            }
            var fileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Multiselect = true,
                Filter = "(*.jpg,*.png,*.jpeg,*.bmp)|*.jpg;*.png;*.jpeg;*.bmp;"
            };

            if (fileDialog.ShowDialog() == true)
            {
                var filePaths = fileDialog.FileNames;
                if (filePaths.Length > 0)
                {
                    ShowCompressImageWindow(filePaths);
                }
            }
        }

        /// <summary>
        /// 计算选择文件和文件夹里面的文件数量
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private int CountingAllFiles(string[] filePath)
        {
            int count = 0;
            foreach (var path in filePath)
            {
                if (File.Exists(path))
                {
                    count += 1;
                }
                if (Directory.Exists(path))
                {
                    var fileCount = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories).Length;
                    count += fileCount;
                }
            }
            return count;
        }

        /// <summary>
        /// Setting SourceName inside Initialize runs after the view model's constructor, so the
        /// original-path folder is derived from the chosen paths. The returned task is not awaited.
        /// </summary>
        private void ShowCompressWindow(params string[] sourceName)
        {
            Dialog.Show(new CompressControl(), "Main").Initialize<CompressWindowViewModel>(v =>
             {
                 v.SourceName = sourceName;
             }).GetResultAsync<string>();

        }

        private void ShowCompressImageWindow(params string[] sourceName)
        {
            Dialog.Show(new View.CompressImage(), "Main").Initialize<CompressImageViewModel>(v =>
            {
                v.SourceName = sourceName;
            }).GetResultAsync<string>();
        }

        public RelayCommand LoadedCommand { get; set; }

        public ICommand CompressCommand { get; private set; }

        public ICommand UncompressCommand { get; private set; }

        public ICommand CompressImageCommand { get; private set; }


    }



    /// <summary>
    /// Password prompt used in two modes: confirming a new password for compression and entering
    /// one for extraction. Either way, the entered text is returned through Result.
    /// </summary>
    public class PasswordDialogViewModel : ViewModelBase, IDialogResultable<string>
    {
        private bool isShowAsCompress;
        public string Result { get; set; }
        public Action CloseAction { get; set; }

        public bool IsShowAsCompress
        {
            get { return isShowAsCompress; }
            set { Set(ref isShowAsCompress, value, true); }
        }

        private string firstPassword;
        private string secondPassword;
        private string extractPassword;

        public string FirstPassword
        {
            get
            {
                return firstPassword;
            }
            set
            {
                firstPassword = value;
                // The setters raise CanExecuteChanged instead of PropertyChanged, so the confirm
                // buttons re-evaluate on each keystroke. The null checks cover calls made before
                // the commands exist.
                ConfirmCommand?.RaiseCanExecuteChanged();
            }
        }

        public string SecondPassword
        {
            get
            {
                return secondPassword;
            }
            set
            {
                secondPassword = value;
                ConfirmCommand?.RaiseCanExecuteChanged();
            }
        }

        public string ExtractPassword
        {
            get
            {
                return extractPassword;
            }
            set
            {
                extractPassword = value;
                ExtractPasswordConfirmCommand?.RaiseCanExecuteChanged();
            }
        }

        public RelayCommand CancelCommand { get; set; }
        public RelayCommand ConfirmCommand { get; set; }


        public RelayCommand ExtractPasswordConfirmCommand { get; set; }

        public PasswordDialogViewModel()
        {
            CancelCommand = new RelayCommand(Cancel);
            ConfirmCommand = new RelayCommand(Confirm, CanConfirm);
            ExtractPasswordConfirmCommand = new RelayCommand(ExtractPasswordConfirm, ExtractPasswordCanConfirm);
        }


        public void Cancel()
        {
            // A null Result is what callers treat as a cancelled prompt.
            Result = null;
            CloseAction?.Invoke();
        }
        public void ExtractPasswordConfirm()
        {
            Result = ExtractPassword;
            CloseAction?.Invoke();
        }

        public bool ExtractPasswordCanConfirm()
        {
            return !string.IsNullOrWhiteSpace(ExtractPassword);
        }

        public void Confirm()
        {
            // Only the first entry is returned. CanConfirm has already required it to equal the
            // second.
            Result = FirstPassword;
            CloseAction?.Invoke();
        }


        public bool CanConfirm()
        {
            // Both entries must be non-blank and match exactly, with case-sensitive ordinal
            // comparison. For example, abc and ABC keep the button disabled.
            return !string.IsNullOrWhiteSpace(FirstPassword) && !string.IsNullOrWhiteSpace(SecondPassword) && FirstPassword == SecondPassword;
        }

    }
}
