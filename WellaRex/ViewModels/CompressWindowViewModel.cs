/*
 * Runs a dialog that builds one archive from one or more files or folders. Setting SourceName
 * picks which formats are offered, loads saved defaults from SettingConfig and works out an output
 * folder. Starting the job sends analytics events and checks whether the user may compress (VIP
 * status, a stored use counter, and the chosen format and password). If allowed, DoCompress runs
 * on a worker thread. Write copies every source into a timestamped staging folder under
 * TargetFolderName, then compresses that folder with SevenZipCompressor under a name that avoids
 * existing files. The compressor's progress and finish events update the bound properties and the
 * main window, and the finish event removes the staging folder and, if chosen, the sources.
 */
using EasyPay;
using EasyPay.Tool;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GoogleAnalysis.Shared;
using HandyControl.Controls;
using HandyControl.Data;
using HandyControl.Tools.Extension;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.Properties;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.Views;
using SevenZip;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace WellaRex.ViewModels;
/// <summary>
/// Also acts as a dialog result source for HandyControl. CloseAction is called on the UI thread
/// after a successful run so the hosting view can close.
/// </summary>
public class CompressWindowViewModel : ViewModelBase, IDialogResultable<string>
{
    private string[] sourceName;
    private bool exportOrginalPath;
    private bool exportCustomPath;
    private bool showInExplorer;
    private string targetFolderName;
    private bool fasterCompress;
    private bool ligherCompress;
    private bool customCompress;
    private bool deleteSourceFile;
    private bool usePassword;
    private string password;
    /// <summary>
    /// Backing store for CompressFormatModels. The SourceName setter replaces the whole list rather
    /// than editing it in place.
    /// </summary>
    public ObservableCollection<CompressFormatModel> compressFormatModels;
    private CompressFormatModel selectedCompressFormat;
    private int progress;
    private bool isProgressBarVisible;
    private bool isEnabled;
    /// <summary>
    /// Index from 0 to 4 into leverDict. The presets set it to 0 (faster) or 3 (lighter), and the
    /// custom mode restores it from the saved CompressSpeed.
    /// </summary>
    private int compressionLever;
    /// <summary>
    /// Staging folder path, set in Write. Both Write's finally block and Sc_CompressionFinished
    /// check that it exists and delete it.
    /// </summary>
    private string tempDir;
    private int CompressCase;

    /// <summary>
    /// Assigning the sources drives the rest of the dialog's state, so set it before starting a
    /// compression. Every other path-based member reads it.
    /// </summary>
    public string[] SourceName
    {
        get => sourceName;
        set
        {
            Set(ref sourceName, value);
            if (SourceName?.Length > 0)
            {
                // Resets the password flag so InitialConfig can decide it again. Password itself
                // is kept, so the saved password is only restored when none is held.
                this.UsePassword = false;
                var defaultCompressFormatModels = new ObservableCollection<CompressFormatModel>() { new CompressFormatModel() { Name = "zip", IsForVIP = false }, new CompressFormatModel() { Name = "7z", IsForVIP = true }, new CompressFormatModel() { Name = "tar", IsForVIP = true } };
                // Any folder, or more than one path, allows only zip, 7z and tar. gz, bz2 and xz
                // compress a single stream, so they are offered only for one plain file. For
                // example, {"C:\a.txt"} gets six formats and {"C:\dir"} gets three.
                if (SourceName.ToList().Exists(x => Directory.Exists(x)))
                {
                    CompressFormatModels = defaultCompressFormatModels;
                }
                else if (SourceName.Length > 1)
                {
                    CompressFormatModels = defaultCompressFormatModels;
                }
                else
                {
                    CompressFormatModels = new ObservableCollection<CompressFormatModel>() { new CompressFormatModel() { Name = "zip", IsForVIP = false }, new CompressFormatModel() { Name = "7z", IsForVIP = true }, new CompressFormatModel() { Name = "tar", IsForVIP = true }, new CompressFormatModel() { Name = "gz", IsForVIP = true }, new CompressFormatModel() { Name = "bz2", IsForVIP = true }, new CompressFormatModel() { Name = "xz", IsForVIP = true } };
                }
            }
            // Runs after the list is replaced, so the saved format is looked up in the new list.
            // It also runs when SourceName is set to null or to an empty array.
            InitialConfig();
            // InitialConfig overwrites TargetFolderName with the saved custom path after
            // ExportOrginalPath has already set it. This call puts back the source's folder when
            // the original-path option is on.
            OriginalPathTargetFolderName();
        }
    }

    public RelayCommand PasswordCommand { get; set; }

    public bool ExportOrginalPath
    {
        get => exportOrginalPath;
        set
        {
            // Passing true also broadcasts a PropertyChangedMessage through the MvvmLight
            // messenger.
            Set(ref exportOrginalPath, value, true);
            // Only switching the option on moves TargetFolderName to the source's folder.
            // Switching it off leaves the last folder in place.
            if (value)
            {
                OriginalPathTargetFolderName();
            }
        }
    }

    public bool ExportCustomPath
    {
        get => exportCustomPath;
        set { Set(ref exportCustomPath, value, true); }
    }

    public bool ShowInExplorer { get => showInExplorer; set => Set(ref showInExplorer, value); }

    public string TargetFolderName { get => targetFolderName; set => Set(ref targetFolderName, value); }
    public ICommand BrowseTargetFolderCommand { get; private set; }

    public ICommand SetCompressTypeCommand { get; private set; }
    public ICommand StartCompressCommand { get; private set; }

    public ICommand BrowseSourceFileCommand { get; private set; }

    #region

    /// <summary>
    /// The two preset setters apply a format and a level through CompressTypeChanged.
    /// CustomCompress does not, so its format and level come from the user or from InitialConfig.
    /// </summary>
    public bool FasterCompress { get => fasterCompress; set { Set(ref fasterCompress, value, true); CompressTypeChanged(); } }
    public bool LigherCompress { get => ligherCompress; set { Set(ref ligherCompress, value, true); CompressTypeChanged(); } }
    public bool CustomCompress { get => customCompress; set { Set(ref customCompress, value, true); } }

    #endregion

    public bool DeleteSourceFile { get => deleteSourceFile; set => Set(ref deleteSourceFile, value); }

    public bool UsePassword { get => usePassword; set => Set(ref usePassword, value); }

    public string Password { get => password; set => Set(ref password, value); }

    public RelayCommand LoadedCommand { get; set; }
    public CompressWindowViewModel()
    {
        IsEnabled = true;
        StartCompressCommand = new RelayCommand(OnStartCompressCommand);
        BrowseTargetFolderCommand = new RelayCommand(OnBrowseTargetFolderCommand);

        PasswordCommand = new RelayCommand(ShowPasswordDialog);
        LoadedCommand = new RelayCommand(OnLoaded);
    }

    /// <summary>
    /// When the app was started with an action in App.ExeAction, compression begins as soon as the
    /// view loads, with no click.
    /// </summary>
    public void OnLoaded()
    {
        if (!string.IsNullOrEmpty(App.ExeAction))
        {
            StartCompressCommand.Execute(null);
        }
    }

    /// <summary>
    /// Restores the saved options. Custom mode restores a format and level. Otherwise the presets
    /// are applied in order: Faster, then Lighter, each through CompressTypeChanged.
    /// DeleteSourceFile is restored only in the preset branch.
    /// </summary>
    public void InitialConfig()
    {
        ExportCustomPath = SettingConfig.Instance.IsCompressExportCustomPath;
        ExportOrginalPath = SettingConfig.Instance.IsCompressExportOriginPath;
        TargetFolderName = SettingConfig.Instance.CompressExportCustomPath;
        if (SettingConfig.Instance.CustomCompressModel)
        {
            CustomCompress = SettingConfig.Instance.CustomCompressModel;
            // Gives null if the saved format is not in the current list, for example a saved "gz"
            // with a folder source. GetFormat then falls back to Zip.
            SelectedCompressFormat = CompressFormatModels.FirstOrDefault(v => v.Name.Equals(SettingConfig.Instance.CompressFormat, StringComparison.OrdinalIgnoreCase));
            CompressionLever = SettingConfig.Instance.CompressSpeed;
        }
        else
        {
            FasterCompress = SettingConfig.Instance.FasterCompressModel;
            LigherCompress = SettingConfig.Instance.LighterCompressModel;
            DeleteSourceFile = SettingConfig.Instance.CompressCompletedDelete;
        }
        if (SettingConfig.Instance.UsePassword && string.IsNullOrWhiteSpace(Password))
        {
            UsePassword = SettingConfig.Instance.UsePassword;
            Password = SettingConfig.Instance.Password;
        }
    }

    public ObservableCollection<CompressFormatModel> CompressFormatModels
    {
        get => compressFormatModels;
        set => Set(ref compressFormatModels, value, true);
    }

    public CompressFormatModel SelectedCompressFormat
    {
        get => selectedCompressFormat;
        set => Set(ref selectedCompressFormat, value, true);
    }

    public int Progress { get => progress; set => Set(ref progress, value); }
    public bool IsProgressBarVisible { get => isProgressBarVisible; set => Set(ref isProgressBarVisible, value); }

    public bool IsEnabled { get => isEnabled; set => Set(ref isEnabled, value); }

    /// <summary>
    /// Acts as a toggle. For tar, bz2, gz and xz it only shows a prompt and leaves the password
    /// state unchanged. Otherwise it asks for a password when none is in use, or clears the one in
    /// use.
    /// </summary>
    private async void ShowPasswordDialog()
    {
        if(this.SelectedCompressFormat?.Name == "tar" || SelectedCompressFormat?.Name == "bz2" || SelectedCompressFormat?.Name == "gz" || SelectedCompressFormat?.Name == "xz")
        {
            new PromptInfoWindow(LanguageHelper.GetValue("Key144")) { Owner = Application.Current.MainWindow }.ShowDialog();
        }
        else if (!UsePassword)
        {
            var dialog = new PasswordDialog();
            // The dialog is shown in the "Main" host, and its view model is put in compression
            // mode before the result is awaited.
            var res = dialog.Initialize<PasswordDialogViewModel>(Dialog.Show(dialog, "Main")
                    ,
                    v =>
                    {
                        v.IsShowAsCompress = true;
                    });
            string result = await res.GetResultAsync<string>();
            // A blank or cancelled result leaves passwords off. Password is then not changed.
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
    public int CompressionLever { get => compressionLever; set => Set(ref compressionLever, value); }

    /// <summary>
    /// Replaces the target folder only when the folder dialog is confirmed. The export-path flags
    /// are not changed.
    /// </summary>
    private void OnBrowseTargetFolderCommand()
    {
        SelectFolderDialog dialog = new();
        if (dialog.ShowDialog())
        {
            var tmpFolder = dialog.Folder;
            TargetFolderName = tmpFolder;
        }
    }

    /// <summary>
    /// Uses only the first source: a file gives its containing folder, and a folder gives its
    /// parent. A path that does not exist leaves TargetFolderName as it was.
    /// </summary>
    private void OnDefaultTargetFolderCommand()
    {
        if (SourceName.FirstOrDefault() != null)
        {
            var firstPath = SourceName.FirstOrDefault();
            string defaultFolder = string.Empty;
            if (File.Exists(firstPath))
            {
                defaultFolder = new FileInfo(firstPath).DirectoryName;
            }
            else if (Directory.Exists(firstPath))
            {
                defaultFolder = new DirectoryInfo(firstPath).Parent.FullName;
            }
            if (!string.IsNullOrEmpty(defaultFolder))
                TargetFolderName = defaultFolder;
        }
    }

    /// <summary>
    /// True only when the login succeeded, a user object is present and its IsVIP is exactly true.
    /// </summary>
    private bool IsVIP => UserAccountHelper.DefaultAccount.CurrentLoginStatus == EasyPay.LoginStatus.LoginSuccessed && UserAccountHelper.DefaultAccount.User != null && UserAccountHelper.DefaultAccount.User.IsVIP == true;
    /// <summary>
    /// Sends the analytics events first, then decides whether to compress. VIP users always
    /// compress. Non-VIP users compress only for zip without a password, while the stored counter
    /// is at most 2. Any other case opens the purchase view without compressing.
    /// </summary>
    private void OnStartCompressCommand()
    {
        SettingService.Instance.PurchaseSource = "压缩文件";
        AnalysisServices.SendDataBuriedPoint("压缩文件-立即压缩");
        if (FasterCompress)
        {
            AnalysisServices.SendDataBuriedPoint("压缩格式-速度快（zip）");
        }
        else if (LigherCompress)
        {
            AnalysisServices.SendDataBuriedPoint("压缩格式-体积小（7zip）");
        }
        else if (CustomCompress)
        {
            AnalysisServices.SendDataBuriedPoint($"压缩格式-体积小（{SelectedCompressFormat?.Name}）");
        }
        // Each level from 0 to 4 sends its own event. Any other value sends nothing.
        switch (CompressionLever)
        {
            case 0:
                AnalysisServices.SendDataBuriedPoint("压缩速度-最快");
                break;
            case 1:
                AnalysisServices.SendDataBuriedPoint("压缩速度-较快");
                break;
            case 2:
                AnalysisServices.SendDataBuriedPoint("压缩速度-标准");
                break;
            case 3:
                AnalysisServices.SendDataBuriedPoint("压缩速度-较慢");
                break;
            case 4:
                AnalysisServices.SendDataBuriedPoint("压缩速度-最慢");
                break;
            default:
                break;
        }
        if (IsVIP)
        {
            DoCompress();
            return;
        }
        if (!UsePassword && SelectedCompressFormat != null && SelectedCompressFormat.Name == "zip")
        {
            // The counter goes up by one after each successful run. For example, a stored 2 passes
            // (2 > 2 is false), and after that run it becomes 3, so the next attempt is blocked.
            var usecount = GetUseCount();
            if (usecount > 2)
            {
                try
                {
                    // Restores the main window and brings it to the front before the purchase view
                    // opens. Any exception here is swallowed so the warning below still shows.
                    if (Application.Current.MainWindow is not null)
                    {
                        var place = new WindowInteropHelper(Application.Current.MainWindow).Handle;
                        TopMostTool.ShowWindowAsync(place, 1);
                        TopMostTool.SetForegroundWindow(place);
                    }
                    UserAccountHelper.DefaultAccount.ShowPurchaseView();
                }
                catch (Exception)
                {
                }

                Growl.Warning(new GrowlInfo
                {
                    Message = LanguageHelper.GetValue("Key74"),
                    ShowDateTime = false,
                    StaysOpen = false,
                    ShowCloseButton = false,
                    WaitTime = 10,
                    Token = "BuyVIP",
                    IsCustom = true
                });
                // Clearing the launch action stops later loads from starting compression on their
                // own.
                App.ExeAction = null;
                return;
            }
            else
            {
                DoCompress();
            }
        }
        else
        {
            UserAccountHelper.DefaultAccount.ShowPurchaseView();
        }
    }

    private int GetUseCount()
    {
        var usecount = LocalDataFactory.GetLocalDataByCurrentEnv().GetValue("UseTime");
        // A missing or non-numeric "UseTime" value counts as 0.
        if (string.IsNullOrEmpty(usecount)) return 0;
        if (int.TryParse(usecount, out var res)) return res;
        return 0;
    }
    private void SetUseCount(int count)
    {
        LocalDataFactory.GetLocalDataByCurrentEnv().SetValue("UseTime", count.ToString());
    }

    private void DoCompress()
    {
        // Runs on a thread-pool thread. IsEnabled and the progress properties are raised from that
        // thread, while the windows and the counter update are sent to the UI thread with
        // Dispatcher.Invoke.
        Task.Run(() =>
        {
            try
            {
                IsEnabled = false;
                // Summed before Write, because the finished handler may delete the sources.
                long length = 0;
                foreach (var file in SourceName)
                {
                    if (File.Exists(file))
                    {
                        length += new FileInfo(file).Length;
                    }
                    else
                    {
                        length += FileInfoHelper.GetDirectoryLength(file);
                    }
                }
                // Write catches its own exceptions and returns false after showing an alert.
                // Success windows, analytics and the counter increase happen only on true.
                if (Write())
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (!string.IsNullOrEmpty(App.ExeAction))
                        {
                            AnalysisServices.SendDataBuriedPoint("压缩文件-右键压缩完成");
                        }
                        else
                        {
                            AnalysisServices.SendDataBuriedPoint("首页-文件压缩完成");
                        }
                        AnalysisServices.SendDataBuriedPoint("文件压缩完成");
                        CloseAction?.Invoke();
                        // The settings flag chooses between a plain success window and a
                        // satisfaction popup. Both get the same success text.
                        if (Settings.Default.IsFileCompressionFirstScoring)
                        {
                            var win = new GrowSuccessInfoWindow(LanguageHelper.GetValue("Key27"));
                            win.Owner = Application.Current.MainWindow;
                            win.Show();
                        }
                        else
                        {
                            var win = new SatisfactionPopupWindow(CompressionType.FileCompression, LanguageHelper.GetValue("Key27"), LanguageHelper.GetValue("Key161"), "压缩");
                            win.Owner = Application.Current.MainWindow;
                            win.Show();
                        }
                        var usecount = GetUseCount();
                        SetUseCount(++usecount);
                        if (SourceName.Length > 0)
                        {
                            SendFileSizeDataBuriedPoint(length);
                        }
                    });
                }
                IsEnabled = true;
                App.ExeAction = null;

            }
            catch (Exception e)
            {
                // Reports exceptions thrown outside Write, such as while summing the source sizes.
                MessengerInstance.Send(new AlertMessage { Title = LanguageHelper.GetValue("Key136"), Message = e.Message });
            }
        });
    }
    /// <summary>
    /// Sorts the total byte count into buckets using 1024-based units, with each upper bound
    /// included. For example, 52,428,800 bytes (50 MiB) falls into the second bucket, and exactly
    /// 10 MiB falls into the first.
    /// </summary>
    public void SendFileSizeDataBuriedPoint(long fileSize)
    {
        string size = "";
        if (fileSize <= 1024 * 1024 * 10)
        {
            size = "压缩文件<10M";
        }
        else if (fileSize > 1024 * 1024 * 10 && fileSize <= 1024 * 1024 * 100)
        {
            size = "10M<压缩文件<100M";
        }
        else if (fileSize > 1024 * 1024 * 100 && fileSize <= 1024 * 1024 * 1024)
        {
            size = "100M<压缩文件<1G";
        }
        else if (fileSize > 1024 * 1024 * 1024 && fileSize <= 1024 * 1024 * 1024 * 10L)
        {
            size = "1G<压缩文件<10G";
        }
        else if (fileSize > 1024 * 1024 * 1024 * 10L)
        {
            size = "压缩文件＞10G";
        }
        AnalysisServices.SendDataBuriedPoint(size);
    }
    private bool IsFileSource(string source)
    {
        // Blank paths count as non-files instead of being passed to File.Exists.
        return string.IsNullOrWhiteSpace(source) ? false : File.Exists(source);
    }

    private bool IsDirectorSource(string source)
    {
        return string.IsNullOrWhiteSpace(source) ? false : Directory.Exists(source);
    }
    /// <summary>
    /// Takes the base name from the first source only. gz, bz2 and xz keep the full file name, so
    /// "a.txt" becomes "a.txt.gz", while other formats drop the extension, so "a.txt" becomes
    /// "a.zip". A folder uses its own name. The extension comes from SelectedCompressFormat.Name,
    /// not from the format passed in.
    /// </summary>
    public string GetExporZipName(OutArchiveFormat ArchiveFormat)
    {
        string folderName = TargetFolderName;

        string fileName = string.Empty;
        if (SourceName != null && SourceName.Length > 0 && !string.IsNullOrWhiteSpace(SourceName[0]))
        {
            if (File.Exists(SourceName[0]))
            {
                if (ArchiveFormat == OutArchiveFormat.XZ || ArchiveFormat == OutArchiveFormat.BZip2 || ArchiveFormat == OutArchiveFormat.GZip)
                {
                    fileName = Path.GetFileName(SourceName[0]);
                }
                else
                {
                    fileName = Path.GetFileNameWithoutExtension(SourceName[0]);
                }
            }
            else if (Directory.Exists(SourceName[0]))
            {
                fileName = new DirectoryInfo(SourceName[0]).Name;
            }
        }
        return this.DuplicateNameVerify(folderName + "\\" + fileName, "." + SelectedCompressFormat.Name);
    }
    /// <summary>
    /// Adds a numeric suffix, recursing until no file has that name. For example, if "D:\out\a.zip"
    /// exists, it tries "a(1).zip", then "a(2).zip". Only files are checked, not folders.
    /// </summary>
    public string DuplicateNameVerify(string fileName, string sufix, int? duplicationCount = null)
    {
        string tmpFileName;
        if (duplicationCount == null)
        {
            tmpFileName = fileName + sufix;
        }
        else
        {
            tmpFileName = fileName + string.Format("({0})", duplicationCount) + sufix;
        }
        if (!File.Exists(tmpFileName))
        {
            return tmpFileName;
        }
        else
        {
            var dupCount = duplicationCount ?? 0;
            ++dupCount;
            return DuplicateNameVerify(fileName, sufix, dupCount);
        }
    }
    /// <summary>
    /// Maps the 0 to 4 level index to SevenZipSharp compression levels, from Fast to Ultra.
    /// </summary>
    private static Dictionary<int, CompressionLevel> leverDict = new Dictionary<int, CompressionLevel>() { { 0, CompressionLevel.Fast }, { 1, CompressionLevel.Low }, { 2, CompressionLevel.Normal }, { 3, CompressionLevel.High }, { 4, CompressionLevel.Ultra } };
    /// <summary>
    /// The steps run in order: set up a new compressor, subscribe to its events, choose the archive
    /// name, stage copies of all sources, compress the staging folder, and then optionally reveal
    /// the result. A new compressor is made for each call, so the handlers are never attached
    /// twice.
    /// </summary>
    public bool Write()
    {
        try
        {
            SevenZipCompressor sc = new SevenZipCompressor();
            sc.ArchiveFormat = GetFormat();
            sc.CompressionMode = CompressionMode.Create;
            sc.CompressionMethod = CompressionMethod.Default;
            // CompressionLever is kept between 0 and 4 by the presets (0 for faster, 3 for
            // lighter), and this line maps it through leverDict.
            sc.CompressionLevel = leverDict.TryGetValue(this.CompressionLever, out var level) ? level : (CompressionLevel)this.CompressionLever;
            sc.Compressing += Sc_Compressing;
            sc.CompressionFinished += Sc_CompressionFinished;
            // The name is chosen before staging, so the duplicate check does not see the staging
            // folder.
            string zipName = GetExporZipName(sc.ArchiveFormat);
            // The staging folder sits inside the target folder and is named by a twelve-digit
            // timestamp. It ends with a backslash so GetTempPath can add file names directly.
            tempDir = Regex.Replace(TargetFolderName + @"\" + DateTime.Now.ToString("yyMMddHHmmss") + @"\", @"\.[0-9a-zA-Z]+?$", @"\");
            GetTempPath(tempDir);
            if (UsePassword)
            {
                sc.CompressDirectory(tempDir, zipName, true, Password);
            }
            else
            {
                sc.CompressDirectory(tempDir, zipName, true);
            }
            if (ShowInExplorer)
            {
                // Explorer's /select opens the folder with the archive highlighted. Quotes are
                // removed from the path before it is wrapped in quotes.
                Process.Start("Explorer.exe", string.Format("/select,\"{0}\"", zipName.Replace("\"", string.Empty)));
            }
            return true;
        }
        catch (IOException e)
        {
            MessengerInstance.Send(new WellaRex.Models.AlertMessage { Title = WellaRex.Utils.LanguageHelper.GetValue("Key136"), Message = e.Message });
            return false;
        }
        catch (Exception e)
        {
            MessengerInstance.Send(new WellaRex.Models.AlertMessage { Title = WellaRex.Utils.LanguageHelper.GetValue("Key136"), Message = e.Message });
            return false;
        }
        finally
        {
            // Also runs after a successful return, so the progress display is cleared and staging
            // is removed whatever the outcome. The existence check allows for the finish handler
            // having deleted it already.
            IsProgressBarVisible = false;
            ViewModelLocator.MainWindowViewModel.ClearProgress();
            if (Directory.Exists(tempDir))
            {
                Directory.Delete(tempDir, true);
            }
        }
    }

    /// <summary>
    /// A null selection or an unknown name gives Zip.
    /// </summary>
    public OutArchiveFormat GetFormat()
    {
        var archiveFormat = OutArchiveFormat.Zip;
        if (SelectedCompressFormat != null)
        {
            switch (SelectedCompressFormat.Name)
            {
                case "zip":
                    archiveFormat = OutArchiveFormat.Zip;
                    break;
                case "7z":
                    archiveFormat = OutArchiveFormat.SevenZip;
                    break;
                case "tar":
                    archiveFormat = OutArchiveFormat.Tar;
                    break;
                case "gz":
                    archiveFormat = OutArchiveFormat.GZip;
                    break;
                case "bz2":
                    archiveFormat = OutArchiveFormat.BZip2;
                    break;
                case "xz":
                    archiveFormat = OutArchiveFormat.XZ;
                    break;
                default:
                    break;
            }
        }

        return archiveFormat;
    }

    /// <summary>
    /// Raised by the compressor while CompressDirectory is still running, so it runs before Write
    /// returns and before DoCompress's UI block. The sources are deleted here, each file or folder
    /// with its whole tree.
    /// </summary>
    private void Sc_CompressionFinished(object sender, EventArgs e)
    {
        if (Directory.Exists(tempDir))
        {
            Directory.Delete(tempDir, true);
        }
        if (DeleteSourceFile)
        {
            foreach (var item in SourceName)
            {
                if (IsFileSource(item))
                {
                    File.Delete(item);
                }

                if (IsDirectorSource(item))
                {
                    Directory.Delete(item, true);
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
        Progress = ((PercentDoneEventArgs)e).PercentDone;
        ViewModelLocator.MainWindowViewModel.SetProgress(((PercentDoneEventArgs)e).PercentDone / 100.0);
    }

    /// <summary>
    /// Builds a full archive path from a source path. A file loses its extension and a folder keeps
    /// its name, and then a suffix is added for zip, tar, 7z or gz. For example, "C:\x\a.txt" with
    /// "D:\out" and Zip gives "D:\out\a.zip". Other formats get an empty suffix, and a path that
    /// does not exist keeps the incoming targetFileName.
    /// </summary>
    private static void TryGetTargetFileName(string sourceName, string folderName, OutArchiveFormat archiveType, ref string targetFileName, ref bool isFile)
    {
        if (File.Exists(sourceName))
        {
            targetFileName = Path.GetFileNameWithoutExtension(sourceName);
            isFile = true;
        }
        else if (Directory.Exists(sourceName))
        {
            DirectoryInfo dirInfo = new DirectoryInfo(sourceName);
            targetFileName = dirInfo.Name;
            isFile = false;
        }
        string suffix = null;
        switch (archiveType)
        {
            case OutArchiveFormat.Zip:
                suffix = "zip";
                break;
            case OutArchiveFormat.Tar:
                suffix = "tar";
                break;
            case OutArchiveFormat.SevenZip:
                suffix = "7z";
                break;
            case OutArchiveFormat.GZip:
                suffix = "gz";
                break;
        }
        targetFileName = targetFileName + "." + suffix;
        targetFileName = Path.Combine(folderName, targetFileName);
    }

    /// <summary>
    /// Copies every source into the staging root and throws on failure. Write catches the error.
    /// </summary>
    public bool GetTempPath(string tempPath)
    {
        if (!Directory.Exists(tempPath))
        {
            Directory.CreateDirectory(tempPath);
        }

        foreach (var item in SourceName)
        {
            if (IsFileSource(item))
            {
                FileInfo fileInfo = new FileInfo(item);
                // Files are copied by name alone with overwrite off. Two sources with the same
                // file name from different folders make CopyTo throw an IOException.
                fileInfo.CopyTo(tempPath + fileInfo.Name, false);
            }

            if (IsDirectorSource(item))
            {
                // The folder's contents land directly in the staging root, not in a subfolder
                // named after it. A same-named entry from a later source makes the copy fail,
                // because overwrite is false.
                if (!CopyDirectory(item, tempPath, false))
                {
                    throw new IOException("Could not copy " + item);
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Copies a tree recursively: files first, then each subfolder into a folder of the same name.
    /// Any exception, or a failed nested copy, returns false. A source folder that does not exist
    /// copies nothing and still returns true.
    /// </summary>
    private bool CopyDirectory(string SourcePath, string DestinationPath, bool overwriteexisting)
    {
        bool ret = false;
        try
        {
            // Adds a trailing backslash so names can be appended by simple concatenation.
            SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\";
            DestinationPath = DestinationPath.EndsWith(@"\") ? DestinationPath : DestinationPath + @"\";

            if (Directory.Exists(SourcePath))
            {
                if (!Directory.Exists(DestinationPath))
                {
                    Directory.CreateDirectory(DestinationPath);
                }

                foreach (string fls in Directory.GetFiles(SourcePath))
                {
                    FileInfo flinfo = new FileInfo(fls);
                    flinfo.CopyTo(DestinationPath + flinfo.Name, overwriteexisting);
                }
                foreach (string drs in Directory.GetDirectories(SourcePath))
                {
                    DirectoryInfo drinfo = new DirectoryInfo(drs);
                    if (!CopyDirectory(drs, DestinationPath + drinfo.Name, overwriteexisting))
                    {
                        return false;
                    }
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
    /// Uses the first source only: a file gives its containing folder, and a folder gives its
    /// parent. It does nothing unless the original-path option is on.
    /// </summary>
    private void OriginalPathTargetFolderName()
    {
        if (ExportOrginalPath && SourceName != null && SourceName.Length > 0)
        {
            string source = SourceName[0];
            if (!string.IsNullOrWhiteSpace(source))
            {
                if (IsFileSource(source))
                {
                    TargetFolderName = new FileInfo(source).DirectoryName;
                }

                if (IsDirectorSource(source))
                {
                    TargetFolderName = new DirectoryInfo(source).Parent.FullName;
                }
            }
        }
    }

    /// <summary>
    /// Lighter selects 7z at level 3 (High), and Faster selects zip at level 0 (Fast). Faster is
    /// checked second, so it wins when both are true. A format missing from the list leaves the
    /// selection null.
    /// </summary>
    private void CompressTypeChanged()
    {
        if (LigherCompress)
        {
            SelectedCompressFormat = CompressFormatModels.FirstOrDefault(v => v.Name == "7z");
            CompressionLever = 3;
        }
        if (FasterCompress)
        {
            SelectedCompressFormat = CompressFormatModels.FirstOrDefault(v => v.Name == "zip");
            CompressionLever = 0;
        }
    }
    public string Result { get; set; }
    public Action CloseAction { get; set; }
}
