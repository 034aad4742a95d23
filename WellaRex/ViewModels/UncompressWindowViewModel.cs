/*
 * Drives a dialog that extracts one or more archives, previews their contents as a tree, and opens
 * single entries from that preview. Setting SourceFileName starts the flow: it clears the
 * password, picks a target folder and checks the archives for passwords, prompting when a single
 * archive needs one. The start command limits non-VIP users by a stored use count, then
 * DoUncompress extracts each archive on a worker task, using RarReader for RAR signatures and
 * SevenZipExtractor for every other format. Progress from both libraries is copied into this view
 * model and into the main window's progress, and a successful run closes the dialog, shows a
 * completion window and raises the use count. Password, SourceFileName and TargetFolderName are
 * shared state that every extraction, preview and check reads at the moment it runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using EasyPay;
using EasyPay.Tool;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Data;
using HandyControl.Tools.Extension;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.Properties;
using WellaRex.Unrar;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.Views;
using SevenZip;

namespace WellaRex.ViewModels;

public class UncompressWindowViewModel : ViewModelBase, IDialogResultable<string>
{
    /// <summary>
    /// Backing field for SourceFileName; it stays null until the setter runs, and
    /// OriginalPathTargetFolderName checks for that.
    /// </summary>
    private string[] sourceFileName;

    public RelayCommand LoadedCommand { get; set; }

    /// <summary>
    /// Defaults to true, but InitialConfig overwrites it from the saved settings during
    /// construction.
    /// </summary>
    private bool isExtractOrginalPath = true;

    private bool isExtractCustomPath;

    private bool showInExplorer;

    private bool deleteSourceFile;

    private bool isPreviewDocument;

    /// <summary>
    /// Bound enable state of the dialog; DoUncompress turns it off for a run and back on once the
    /// archives are processed.
    /// </summary>
    private bool isEnabled;

    private int progress;

    private bool isProgressBarVisible;

    private ObservableCollection<DirectoryInformation> directories = new ObservableCollection<DirectoryInformation>();

    private string targetFolderName;

    private Visibility loadVisibility = Visibility.Collapsed;

    private Visibility previewInfoVisibility = Visibility.Collapsed;

    /// <summary>
    /// Held by Preview while it clears the tree and schedules the background listing.
    /// </summary>
    private readonly object objLock = new object();

    /// <summary>
    /// Zero when idle and one while a DoUncompress run is in flight; read and written only through
    /// Interlocked, so two starts cannot both claim it.
    /// </summary>
    private int _running;

    /// <summary>
    /// The commands are created before InitialConfig runs, and InitialConfig goes through the
    /// property setters, so the saved defaults raise the same change notifications as user edits.
    /// </summary>
    public UncompressWindowViewModel()
    {
        IsEnabled = true;
        StartUncompressCommand = new RelayCommand(OnStartUncompressCommand);
        BrowseFolderCommand = new RelayCommand(OnBrowseFolderCommand);
        PreviewCommand = new RelayCommand(Preview);
        CancelPreviewCommand = new RelayCommand(CancelPreview);
        LoadedCommand = new RelayCommand(OnLoaded);
        InitialConfig();
    }

    public bool IsExtractOrginalPath
    {
        get
        {
            return isExtractOrginalPath;
        }
        set
        {
            // Broadcast is on, so MvvmLight also sends a property-changed message through the
            // messenger.
            Set("IsExtractOrginalPath", ref isExtractOrginalPath, value, broadcast: true);
            // Turning the option on copies the first source archive's folder into
            // TargetFolderName; turning it off leaves whatever folder was there.
            OriginalPathTargetFolderName();
        }
    }

    public bool IsExtractCustomPath
    {
        get
        {
            return isExtractCustomPath;
        }
        set
        {
            Set("IsExtractCustomPath", ref isExtractCustomPath, value, broadcast: true);
        }
    }

    /// <summary>
    /// Null or blank means no password. The SevenZip paths test it with IsNullOrWhiteSpace and the
    /// RAR paths with IsNullOrEmpty, so a whitespace-only value is passed to RarReader but ignored
    /// for other formats.
    /// </summary>
    public string Password { get; set; }

    public bool ShowInExplorer
    {
        get
        {
            return showInExplorer;
        }
        set
        {
            Set("ShowInExplorer", ref showInExplorer, value, broadcast: false);
        }
    }

    public bool DeleteSourceFile
    {
        get
        {
            return deleteSourceFile;
        }
        set
        {
            Set("DeleteSourceFile", ref deleteSourceFile, value, broadcast: false);
        }
    }

    public bool IsPreviewDocument
    {
        get
        {
            return isPreviewDocument;
        }
        set
        {
            Set("IsPreviewDocument", ref isPreviewDocument, value, broadcast: false);
        }
    }

    public ObservableCollection<DirectoryInformation> Directories
    {
        get
        {
            return directories;
        }
        set
        {
            Set("Directories", ref directories, value, broadcast: false);
        }
    }

    public Visibility LoadVisibility
    {
        get
        {
            return loadVisibility;
        }
        set
        {
            Set("LoadVisibility", ref loadVisibility, value, broadcast: false);
        }
    }

    public Visibility PreviewInfoVisibility
    {
        get
        {
            return previewInfoVisibility;
        }
        set
        {
            Set("previewInfoVisibility", ref previewInfoVisibility, value, broadcast: false);
        }
    }

    public ICommand PreviewCommand { get; private set; }

    public ICommand CancelPreviewCommand { get; private set; }

    public ICommand StartUncompressCommand { get; private set; }

    public ICommand BrowseFileCommand { get; private set; }

    public ICommand BrowseFolderCommand { get; private set; }

    /// <summary>
    /// Part of the IDialogResultable contract; nothing here assigns it.
    /// </summary>
    public string Result { get; set; }

    /// <summary>
    /// Set by the hosting view; invoked to close the dialog when a run succeeds or when the
    /// password prompt is cancelled.
    /// </summary>
    public Action CloseAction { get; set; }

    /// <summary>
    /// Loads the saved extraction choices. At construction SourceFileName is still null, so the
    /// original-path setter cannot fill TargetFolderName yet. A custom path, when chosen, is copied
    /// directly, and a later SourceFileName assignment replaces it only if original-path mode is
    /// also on.
    /// </summary>
    public void InitialConfig()
    {
        IsExtractOrginalPath = SettingConfig.Instance.IsExtractExportOriginPath;
        IsExtractCustomPath = SettingConfig.Instance.IsExtractExportCustomPath;
        if (IsExtractCustomPath)
        {
            TargetFolderName = SettingConfig.Instance.ExtractExportCustomPath;
        }
        DeleteSourceFile = SettingConfig.Instance.ExtractCompletedDelete;
    }

    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            Set("IsEnabled", ref isEnabled, value, broadcast: false);
        }
    }

    public int Progress
    {
        get
        {
            return progress;
        }
        set
        {
            Set("Progress", ref progress, value, broadcast: false);
        }
    }

    public bool IsProgressBarVisible
    {
        get
        {
            return isProgressBarVisible;
        }
        set
        {
            Set("IsProgressBarVisible", ref isProgressBarVisible, value, broadcast: false);
        }
    }

    private void OnBrowseFolderCommand()
    {
        // TargetFolderName changes only when the dialog returns true; a cancel keeps the previous
        // folder.
        SelectFolderDialog sf = new SelectFolderDialog();
        if (sf.ShowDialog())
        {
            TargetFolderName = sf.Folder;
        }
    }

    /// <summary>
    /// True only for a user whose login succeeded and whose User object is present; every other
    /// state counts as non-VIP.
    /// </summary>
    private bool IsVIP
    {
        get
        {
            if (UserAccountHelper.DefaultAccount.CurrentLoginStatus == LoginStatus.LoginSuccess && UserAccountHelper.DefaultAccount.User != null)
            {
                return UserAccountHelper.DefaultAccount.User.IsVIP;
            }
            return false;
        }
    }

    /// <summary>
    /// When the app was started with an action (App.ExeAction set), extraction starts as soon as
    /// the view loads. A single archive that still needs a password is left alone here, because the
    /// SourceFileName setter has already opened the password prompt for it.
    /// </summary>
    public void OnLoaded()
    {
        if (!string.IsNullOrEmpty(App.ExeAction))
        {
            if (SourceFileName.Length == 1 && IsEncrypt(SourceFileName[0]))
            {
                return;
            }
            StartUncompressCommand.Execute(null);
        }
    }

    /// <summary>
    /// VIP users always extract. Others extract while the stored use count is at most 2;
    /// DoShowInExplorer adds one after each successful run, so after three successes the count is 3
    /// and the next attempt brings the main window forward and opens the purchase view instead,
    /// followed by a warning toast.
    /// </summary>
    private void OnStartUncompressCommand()
    {
        // Recorded before any branch, so the purchase view, if it opens, can read where the
        // purchase started.
        SettingService.Instance.PurchaseSource = "解压文件";
        GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("解压文件-立即解压");
        if (IsVIP)
        {
            DoUncompress();
            return;
        }
        if (GetUseCount() > 2)
        {
            // Window activation and the purchase view are best effort; any exception is swallowed
            // so the warning toast below still appears.
            try
            {
                if (Application.Current.MainWindow != null)
                {
                    nint handle = new WindowInteropHelper(Application.Current.MainWindow).Handle;
                    TopMostTool.ShowWindowAsync(handle, 1);
                    TopMostTool.SetForegroundWindow(handle);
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
        }
        else
        {
            DoUncompress();
        }
    }

    /// <summary>
    /// Lists every existing source archive as a tree in Directories. The listing runs on a worker
    /// task and collects into directoriesTemp; the continuation then publishes it on the UI thread,
    /// because a bound ObservableCollection has to be replaced there.
    /// </summary>
    private void Preview()
    {
        // The lock covers the clearing and scheduling done on the calling thread; it is released
        // once Task.Run returns, before the listing finishes.
        lock (objLock)
        {
            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("解压文件-文档预览");
            List<DirectoryInformation> directoriesTemp = new List<DirectoryInformation>();
            Directories.Clear();
            PreviewInfoVisibility = Visibility.Collapsed;
            LoadVisibility = Visibility.Visible;
            // Counts BZip2 and XZ inputs, which are left out of the tree; a positive count
            // triggers a notice once the preview is shown.
            int isEncryptCount = 0;
            Task.Run(delegate
            {
                string[] sourceFileName = SourceFileName;
                foreach (string archivePath in sourceFileName)
                {
                    bool result;
                    if (!File.Exists(archivePath))
                    {
                        continue;
                    }
                    // The format comes from the file signature, not from the extension.
                    InArchiveFormat inArchiveFormat = FileChecker.CheckSignature(archivePath, out var _, out result);
                    if (inArchiveFormat == InArchiveFormat.BZip2 || inArchiveFormat == InArchiveFormat.XZ)
                    {
                        isEncryptCount++;
                    }
                    else if (inArchiveFormat == InArchiveFormat.Rar)
                    {
                        using (RarReader rarReader = new RarReader(archivePath))
                        {
                            rarReader.Password = ((!string.IsNullOrEmpty(Password)) ? Password : string.Empty);
                            // Returning the stored password and setting ContinueOperation to false
                            // stops RarReader from asking again, so a wrong password ends the
                            // listing instead of looping.
                            rarReader.PasswordRequired += delegate (object v, PasswordRequiredEventArgs x)
                            {
                                x.ContinueOperation = false;
                                x.Password = rarReader.Password;
                            };
                            rarReader.Open(RarReader.OpenMode.Extract);
                            // Sorting by name puts a folder's own entry before its contents, so
                            // PopulateTreeView meets the parent path first.
                            var dict = from x in rarReader.DictFiles()
                                       orderby x.Key
                                       select x;
                            List<PackageStructure> entries = new List<PackageStructure>();
                            foreach (KeyValuePair<string, bool> item in dict)
                            {
                                entries.Add(new PackageStructure
                                {
                                    FileName = item.Key,
                                    IsDirectory = item.Value
                                });
                            }
                            // Backslash is the entry-name separator for both the RAR and the 7-Zip
                            // listings.
                            PopulateTreeView(entries, Convert.ToChar("\\"), archivePath, ref directoriesTemp);
                        }
                    }
                    else
                    {
                        try
                        {
                            SevenZipExtractor sevenZipExtractor = null;
                            // Without a password the extractor can still read the entry list of
                            // archives whose names are not encrypted.
                            sevenZipExtractor = ((!string.IsNullOrWhiteSpace(Password)) ? new SevenZipExtractor(archivePath, Password) : new SevenZipExtractor(archivePath));
                            List<PackageStructure> entries = new List<PackageStructure>();
                            foreach (ArchiveFileInfo entry in sevenZipExtractor.ArchiveFileData.OrderBy((ArchiveFileInfo x) => x.FileName))
                            {
                                entries.Add(new PackageStructure
                                {
                                    FileName = entry.FileName,
                                    IsDirectory = entry.IsDirectory
                                });
                            }
                            sevenZipExtractor?.Dispose();
                            PopulateTreeView(entries, Convert.ToChar("\\"), archivePath, ref directoriesTemp);
                        }
                        catch (SevenZipArchiveException ex)
                        {
                            // A listing error is reported for that archive and the loop goes on
                            // with the next one.
                            HandyControl.Controls.MessageBox.Show(ex.Message);
                        }
                    }
                }
            }).ContinueWith(delegate (Task result)
            {
                // IsCompleted is also true for a faulted or cancelled task, so the UI update runs
                // however the worker ended and the loading indicator is always hidden.
                if (result.IsCompleted)
                {
                    Application.Current.Dispatcher.Invoke(delegate
                    {
                        Directories = new ObservableCollection<DirectoryInformation>(directoriesTemp);
                        LoadVisibility = Visibility.Collapsed;
                        // An empty result, including one where every input was skipped or missing,
                        // shows the no-preview notice instead of the BZip2/XZ prompt.
                        if (Directories.Count == 0)
                        {
                            PreviewInfoVisibility = Visibility.Visible;
                        }
                        else if (isEncryptCount > 0)
                        {
                            new PromptInfoWindow(LanguageHelper.GetValue("Key143"))
                            {
                                Owner = Application.Current.MainWindow
                            }.ShowDialog();
                        }
                    });
                }
            });
        }
    }

    /// <summary>
    /// Only empties the tree; a listing still running in Preview publishes its own result when it
    /// finishes.
    /// </summary>
    private void CancelPreview()
    {
        Directories.Clear();
    }

    /// <summary>
    /// Depth-first search of the tree for a node whose FilePath equals path exactly, case included.
    /// information stays null when nothing matches; each recursive call resets it, so the check
    /// after the call tells whether that subtree held the match.
    /// </summary>
    private void IsExisit(List<DirectoryInformation> directories, string path, out DirectoryInformation information)
    {
        information = null;
        foreach (DirectoryInformation directory in directories)
        {
            if (directory.FilePath == path)
            {
                information = directory;
                break;
            }
            if (directory.Files.Count > 0)
            {
                IsExisit(directory.Files, path, out information);
                if (information != null)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Adds each entry to the tree by walking its name one segment at a time and growing a
    /// cumulative path. Directory segments always end with the separator; for a file, every segment
    /// but the last does. For the file entry docs\a.txt the paths are "docs\" then "docs\a.txt";
    /// for the folder entry docs the path is just "docs\", so both meet at the same node. A node
    /// found by IsExisit becomes the parent for the next segment, and new nodes go at the root when
    /// no parent exists yet.
    /// </summary>
    private void PopulateTreeView(List<PackageStructure> packages, char pathSeparator, string sourceName, ref List<DirectoryInformation> directoryInformation)
    {
        DirectoryInformation parent = null;
        foreach (PackageStructure package in packages)
        {
            // Reset for each entry, so every name starts its walk at the root.
            parent = null;
            string path = string.Empty;
            string[] fileNames = package.FileName.Split(pathSeparator);
            foreach (string fileName in fileNames)
            {
                if (!package.IsDirectory)
                {
                    // The last segment of a file name gets no trailing separator, which keeps file
                    // paths distinct from folder paths such as "docs\".
                    if (fileName == fileNames[fileNames.Count() - 1])
                    {
                        path += fileName;
                    }
                    else
                    {
                        path = path + fileName + pathSeparator;
                    }
                }
                else
                {
                    path = path + fileName + pathSeparator;
                }
                DirectoryInformation information;
                // The search covers the whole collected tree, including nodes added from earlier
                // archives in the same preview.
                IsExisit(directoryInformation, path, out information);
                if (information == null)
                {
                    // SourcePackagePath records which archive the node came from, so
                    // ExtractingFile can open that archive later.
                    DirectoryInformation node = new DirectoryInformation
                    {
                        IsDirectory = package.IsDirectory,
                        FilePath = path,
                        FileName = fileName,
                        SourcePackagePath = sourceName
                    };
                    if (parent == null)
                    {
                        directoryInformation.Add(node);
                    }
                    else
                    {
                        parent.Files.Add(node);
                    }
                    parent = node;
                }
                else
                {
                    parent = information;
                }
            }
        }
    }

    /// <summary>
    /// Opens one previewed file by extracting that entry from its source archive into a WellaRex
    /// folder under the system temp path and starting it with Process.Start. Folder nodes and nodes
    /// whose archive no longer exists are ignored, and any failure shows one generic prompt.
    /// </summary>
    public void ExtractingFile(DirectoryInformation directory)
    {
        try
        {
            if (directory.IsDirectory || !File.Exists(directory.SourcePackagePath))
            {
                return;
            }
            string tempFolder = Path.Combine(Path.GetTempPath(), "WellaRex");
            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }
            string tempRoot = Path.GetFullPath(tempFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The entry's relative FilePath is kept under the temp folder, so the same path serves
            // as the write target and as the file that is opened.
            string targetFile = Path.GetFullPath(Path.Combine(tempFolder, directory.FilePath));
            // The entry path comes from the archive. If it resolves outside the temp folder, for
            // example through "..\" segments, this returns without extracting. The trailing
            // separator on tempRoot stops a sibling folder whose name merely starts with
            // "WellaRex" from matching.
            if (!targetFile.StartsWith(tempRoot, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            // The file signature, not the preview node, decides which reader is used, the same way
            // Preview chose it.
            if (FileChecker.CheckSignature(directory.SourcePackagePath, out var _, out var _) == InArchiveFormat.Rar)
            {
                using RarReader rarReader = new RarReader(directory.SourcePackagePath);
                rarReader.Password = ((!string.IsNullOrEmpty(Password)) ? Password : string.Empty);
                rarReader.PasswordRequired += delegate (object v, PasswordRequiredEventArgs x)
                {
                    x.ContinueOperation = false;
                    x.Password = rarReader.Password;
                };
                rarReader.Open(RarReader.OpenMode.Extract);
                // Headers are read in order and skipped until the entry whose name equals the
                // node's FilePath; if none matches, the loop ends without opening anything.
                while (rarReader.ReadHeader())
                {
                    if (rarReader.CurrentFile.FileName == directory.FilePath)
                    {
                        rarReader.ExtractToDirectory(tempFolder);
                        Process.Start(targetFile);
                        break;
                    }
                    rarReader.Skip();
                }
            }
            else
            {
                using SevenZipExtractor sevenZipExtractor = ((!string.IsNullOrWhiteSpace(Password)) ? new SevenZipExtractor(directory.SourcePackagePath, Password) : new SevenZipExtractor(directory.SourcePackagePath));
                // SevenZipExtractor writes into the stream given to it, so the entry's folders
                // under the temp path are created here first.
                if (!Directory.Exists(Path.GetDirectoryName(targetFile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
                }
                // FileMode.Create overwrites a copy left by an earlier preview of the same entry.
                using (FileStream stream = new FileStream(targetFile, FileMode.Create, FileAccess.ReadWrite))
                {
                    sevenZipExtractor.ExtractFile(directory.FilePath, stream);
                    Process.Start(targetFile);
                }
            }
        }
        catch (Exception)
        {
            new PromptInfoWindow(LanguageHelper.GetValue("Key135"))
            {
                Owner = Application.Current.MainWindow
            }.ShowDialog();
        }
    }

    /// <summary>
    /// Extracts every existing source archive into TargetFolderName on a worker task and records
    /// for each archive whether it succeeded. No archive is touched when TargetFolderName is empty.
    /// Source files are deleted only when DeleteSourceFile is on, and only for archives that
    /// extracted successfully; completion handling runs when at least one did.
    /// </summary>
    private void DoUncompress()
    {
        // Runs off the UI thread. Windows and statistics for completion go through the Dispatcher
        // in DoShowInExplorer. A start while a run is going is ignored.
        if (System.Threading.Interlocked.CompareExchange(ref _running, 1, 0) != 0)
        {
            return;
        }
        Task.Run(delegate
        {
            // Set from the worker thread; the dialog stays disabled until all archives have been
            // processed.
            IsEnabled = false;
            bool success = false;
            try
            {
                if (!string.IsNullOrEmpty(TargetFolderName))
                {
                    if (!Directory.Exists(TargetFolderName))
                    {
                        Directory.CreateDirectory(TargetFolderName);
                    }
                    // Keyed by path, so a path listed twice is recorded once, with its first
                    // result.
                    Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
                    string[] sourceFileName = SourceFileName;
                    foreach (string archivePath in sourceFileName)
                    {
                        if (File.Exists(archivePath))
                        {
                            // Non-RAR signatures go through SevenZipExtractor. OpenAsRar gets open
                            // set to true, so it extracts and reports progress rather than only
                            // testing.
                            success = ((FileChecker.CheckSignature(archivePath, out var _, out var _) != InArchiveFormat.Rar) ? OpenAsZip(archivePath, TargetFolderName) : OpenAsRar(archivePath, open: true, TargetFolderName));
                            if (!dictionary.ContainsKey(archivePath))
                            {
                                dictionary.Add(archivePath, success);
                            }
                        }
                    }
                    if (DeleteSourceFile)
                    {
                        foreach (KeyValuePair<string, bool> item in dictionary)
                        {
                            if (!item.Value)
                            {
                                continue;
                            }
                            // A failed delete is ignored so the remaining archives are still
                            // handled.
                            try
                            {
                                File.Delete(item.Key);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    // A run where every archive failed skips the completion windows and the
                    // use-count increase.
                    if (dictionary.ContainsValue(true))
                    {
                        DoShowInExplorer();
                    }
                    IsProgressBarVisible = false;
                    IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-archive helpers, such as a failure to create the target
                // folder, are reported through the messenger as an alert.
                MessengerInstance.Send(new AlertMessage
                {
                    Title = LanguageHelper.GetValue("Key136"),
                    Message = ex.Message
                });
            }
            finally
            {
                // Runs on every exit path, including the empty-folder case, so a later start is
                // accepted.
                System.Threading.Interlocked.Exchange(ref _running, 0);
            }
        });
    }

    private void DoDeleteSourceFile()
    {
        try
        {
            if (DeleteSourceFile)
            {
                string[] sourceFileName = SourceFileName;
                foreach (string path in sourceFileName)
                {
                    File.Delete(path);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Completion handling for a run that extracted at least one archive. The block sent to the
    /// Dispatcher does the UI work: it records completion events, closes this dialog, shows either
    /// the first-time success window or the satisfaction popup, clears App.ExeAction, increments
    /// the use count and reports the largest source file's size. Explorer opens on the target
    /// folder afterwards when ShowInExplorer is set, and any exception is swallowed.
    /// </summary>
    private void DoShowInExplorer()
    {
        try
        {
            LanguageHelper.GetValue("Key28");
            Application.Current.Dispatcher.Invoke(delegate
            {
                if (!string.IsNullOrEmpty(App.ExeAction))
                {
                    GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("解压文件-右键解压完成");
                }
                else
                {
                    GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("首页-文件解压完成");
                }
                GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("文件解压完成");
                CloseAction?.Invoke();
                // This setting picks which completion window appears; both get the main window as
                // their owner.
                if (Settings.Default.IsFileUnzipFirstScoring)
                {
                    GrowSuccessInfoWindow growSuccessInfoWindow = new GrowSuccessInfoWindow(LanguageHelper.GetValue("Key28"));
                    growSuccessInfoWindow.Owner = Application.Current.MainWindow;
                    // When the app was started with an action on the Windows platform, closing the
                    // completion window also ends the process with exit code 0.
                    if (App.platform == GoogleAnalysis.Shared.DataServicesPlatform.Windows && !string.IsNullOrEmpty(App.ExeAction))
                    {
                        growSuccessInfoWindow.CloseApp += delegate
                        {
                            Environment.Exit(0);
                        };
                    }
                    growSuccessInfoWindow.Show();
                }
                else
                {
                    SatisfactionPopupWindow satisfactionPopupWindow = new SatisfactionPopupWindow(CompressionType.FileUnzip, LanguageHelper.GetValue("Key28"), LanguageHelper.GetValue("Key162"), "解压");
                    satisfactionPopupWindow.Owner = Application.Current.MainWindow;
                    if (App.platform == GoogleAnalysis.Shared.DataServicesPlatform.Windows && !string.IsNullOrEmpty(App.ExeAction))
                    {
                        satisfactionPopupWindow.CloseApp += delegate
                        {
                            Environment.Exit(0);
                        };
                    }
                    satisfactionPopupWindow.Show();
                }
                // Cleared so a later load of this dialog does not start extraction by itself (see
                // OnLoaded) and later completion windows do not end the process.
                App.ExeAction = null;
                int count;
                // The count read here is stored plus one; OnStartUncompressCommand compares it
                // against 2.
                SetUseCount((count = GetUseCount()) + 1);
                // Only the largest file is reported, so a run over several archives sends one size
                // event.
                if (SourceFileName.Length != 0)
                {
                    SendFileSizeDataBuriedPoint(Enumerable.Max(SourceFileName.Select((string x) => new FileInfo(x).Length)));
                }
            });
            if (ShowInExplorer)
            {
                // Runs on the worker thread after the Dispatcher block has returned.
                Process.Start("Explorer.exe", TargetFolderName);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Maps a byte count to one of five size buckets and sends that bucket's name as an event: up
    /// to 10485760 bytes (10 MiB), up to 104857600 (100 MiB), up to 1073741824 (1 GiB), up to
    /// 10737418240 (10 GiB), and above. For example, 52,428,800 bytes passes the first bound and
    /// falls within the second, so the second bucket's name is sent.
    /// </summary>
    public void SendFileSizeDataBuriedPoint(long fileSize)
    {
        string eventName = "";
        eventName = ((fileSize <= 10485760) ? "解压包<10M" : ((fileSize > 10485760 && fileSize <= 104857600) ? "10M<解压包<100M" : ((fileSize > 104857600 && fileSize <= 1073741824) ? "100M<解压包<1G" : ((fileSize <= 1073741824 || fileSize > 10737418240L) ? "解压包＞10G" : "1G<解压包<10G"))));
        GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint(eventName);
    }

    /// <summary>
    /// Reads the stored count from the current environment's local data; a missing or non-numeric
    /// value counts as 0.
    /// </summary>
    private int GetUseCount()
    {
        string value = LocalDataFactory.GetLocalDataByCurrentEnv().GetValue("UseTime");
        if (string.IsNullOrEmpty(value))
        {
            return 0;
        }
        if (int.TryParse(value, out var result))
        {
            return result;
        }
        return 0;
    }

    /// <summary>
    /// Stored as decimal text, the form GetUseCount parses back.
    /// </summary>
    private void SetUseCount(int count)
    {
        LocalDataFactory.GetLocalDataByCurrentEnv().SetValue("UseTime", count.ToString());
    }

    /// <summary>
    /// Extracts a non-RAR archive into outPath with SevenZipExtractor and returns whether it
    /// finished. It first scans the entries: an encrypted entry with no password set sends the
    /// message that animates the password form and returns false with nothing written. A failed
    /// extraction is handled the same way, and any other error becomes an alert. The finally block
    /// hides the progress bar, clears the main window's progress and disposes the extractor on
    /// every path.
    /// </summary>
    private bool OpenAsZip(string path, string outPath)
    {
        SevenZipExtractor sevenZipExtractor = null;
        bool success = false;
        try
        {
            sevenZipExtractor = ((!string.IsNullOrWhiteSpace(Password)) ? new SevenZipExtractor(path, Password) : new SevenZipExtractor(path));
            foreach (ArchiveFileInfo archiveFileDatum in sevenZipExtractor.ArchiveFileData)
            {
                if (archiveFileDatum.Encrypted && string.IsNullOrWhiteSpace(Password))
                {
                    MessengerInstance.Send(new UIMessage
                    {
                        Guid = UIMessage.AnimationUncompressWindowPasswordFormGuid
                    });
                    return false;
                }
            }
            // The handlers are attached before ExtractArchive, which reports progress while it
            // runs.
            sevenZipExtractor.ExtractionFinished += Se_ExtractionFinished;
            sevenZipExtractor.Extracting += Se_Extracting;
            sevenZipExtractor.ExtractArchive(outPath);
            success = true;
        }
        catch (ExtractionFailedException)
        {
            MessengerInstance.Send(new UIMessage
            {
                Guid = UIMessage.AnimationUncompressWindowPasswordFormGuid
            });
            success = false;
        }
        catch (Exception ex)
        {
            MessengerInstance.Send(new AlertMessage
            {
                Title = LanguageHelper.GetValue("Key136"),
                Message = ex.Message
            });
            success = false;
        }
        finally
        {
            IsProgressBarVisible = false;
            ViewModelLocator.MainWindowViewModel.ClearProgress();
            sevenZipExtractor?.Dispose();
        }
        return success;
    }

    /// <summary>
    /// PercentDone runs from 0 to 100, while the main window takes a fraction, so 45 becomes 0.45.
    /// </summary>
    private void Se_Extracting(object sender, ProgressEventArgs e)
    {
        IsProgressBarVisible = true;
        Progress = e.PercentDone;
        ViewModelLocator.MainWindowViewModel.SetProgress(e.PercentDone / 100.0);
    }

    /// <summary>
    /// OpenAsZip's finally block clears the same progress state, so progress is reset even on paths
    /// where this event does not fire.
    /// </summary>
    private void Se_ExtractionFinished(object sender, EventArgs e)
    {
        IsProgressBarVisible = false;
        ViewModelLocator.MainWindowViewModel.ClearProgress();
    }

    public string TargetFolderName
    {
        get
        {
            return targetFolderName;
        }
        set
        {
            Set("TargetFolderName", ref targetFolderName, value, broadcast: false);
        }
    }

    /// <summary>
    /// Assigning the sources triggers the dialog's first checks.
    /// </summary>
    public string[] SourceFileName
    {
        get
        {
            return sourceFileName;
        }
        set
        {
            Set("SourceFileName", ref sourceFileName, value, broadcast: false);
            // Cleared so a password entered for the previous selection is not tried on the new
            // one, and so the checks below run with no password.
            Password = null;
            OriginalPathTargetFolderName();
            // One archive: the password prompt loop runs until a password passes or the user
            // cancels. Several archives: each is checked and one notice is shown if any needs a
            // password, with no prompt opened.
            if (value != null && value.Length == 1)
            {
                IsShowPasswordDialog(value[0]);
            }
            else
            {
                // Covers null and empty arrays; a length of 1 was handled above.
                if (value == null || value.Length <= 1)
                {
                    return;
                }
                Dictionary<string, bool> dictionary = CheckIsEncrypt();
                // Both a null result from a failed check and an empty result end here without a
                // notice.
                if (!(dictionary?.Count > 0))
                {
                    return;
                }
                int encryptedCount = dictionary.Values.ToList().Where((bool x) => x).Count();
                // Whenever encryptedCount is positive the bracketed clause also holds, since that
                // count is either below or equal to the total, so the notice shows whenever at
                // least one archive needs a password.
                if (encryptedCount > 0 && (dictionary.Count - encryptedCount > 0 || dictionary.Count == encryptedCount))
                {
                    new PromptInfoWindow(LanguageHelper.GetValue("Key109"))
                    {
                        Owner = Application.Current.MainWindow
                    }.ShowDialog();
                }
            }
        }
    }

    /// <summary>
    /// Fills TargetFolderName with the first source's folder, only when original-path mode is on
    /// and that file exists; for D:\in\a.zip the folder becomes D:\in.
    /// </summary>
    private void OriginalPathTargetFolderName()
    {
        if (IsExtractOrginalPath && SourceFileName != null && SourceFileName.Length != 0 && File.Exists(SourceFileName[0]))
        {
            TargetFolderName = Path.GetDirectoryName(SourceFileName[0]);
        }
    }

    /// <summary>
    /// Maps each source path to true when it needs a password that is not yet set or, for RAR, not
    /// accepted. Any exception, including Dictionary.Add throwing on a duplicate path, makes the
    /// whole result null.
    /// </summary>
    private Dictionary<string, bool> CheckIsEncrypt()
    {
        try
        {
            Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
            string[] sourceFileName = SourceFileName;
            foreach (string archivePath in sourceFileName)
            {
                InArchiveFormat inArchiveFormat = FileChecker.CheckSignature(archivePath, out var _, out var _);
                bool isEncrypted = false;
                isEncrypted = ((inArchiveFormat == InArchiveFormat.Rar) ? IsCorrectPasswordForRar(archivePath) : IsCorrectPasswordForZIP(archivePath));
                dictionary.Add(archivePath, isEncrypted);
            }
            return dictionary;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Runs the same per-format test as CheckIsEncrypt for one path with the current Password; true
    /// means the archive still needs a password.
    /// </summary>
    private bool IsEncrypt(string path)
    {
        InArchiveFormat inArchiveFormat = FileChecker.CheckSignature(path, out var _, out var _);
        bool result = false;
        result = ((inArchiveFormat == InArchiveFormat.Rar) ? IsCorrectPasswordForRar(path) : IsCorrectPasswordForZIP(path));
        return result;
    }

    /// <summary>
    /// Prompt loop for one archive. While the archive still needs a password under the current
    /// Password, the main window is brought forward and PasswordDialog is shown on the "Main"
    /// token. A blank answer closes this dialog and stops; any other answer becomes Password and
    /// the test repeats. For non-RAR archives the test only checks that a password is set, so the
    /// first non-blank answer ends the loop; for RAR a wrong one asks again. Being async void, it
    /// returns to the setter at the first await.
    /// </summary>
    private async void IsShowPasswordDialog(string path)
    {
        try
        {
            InArchiveFormat inArchiveFormat = FileChecker.CheckSignature(path, out var _, out var _);
            while (true)
            {
                bool needsPassword = false;
                needsPassword = ((inArchiveFormat == InArchiveFormat.Rar) ? IsCorrectPasswordForRar(path) : IsCorrectPasswordForZIP(path));
                if (!needsPassword)
                {
                    break;
                }
                try
                {
                    if (Application.Current.MainWindow != null)
                    {
                        nint handle = new WindowInteropHelper(Application.Current.MainWindow).Handle;
                        TopMostTool.ShowWindowAsync(handle, 1);
                        TopMostTool.SetForegroundWindow(handle);
                    }
                }
                catch (Exception)
                {
                }
                string result = await Dialog.Show<PasswordDialog>("Main").Initialize(delegate (PasswordDialogViewModel v)
                {
                    v.IsShowAsCompress = false;
                }).GetResultAsync<string>();
                if (string.IsNullOrWhiteSpace(result))
                {
                    CloseAction?.Invoke();
                    break;
                }
                Password = result;
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Returns true when the archive lists an encrypted entry and Password is blank; with any
    /// non-blank Password it returns false without trying it. An archive the library cannot open
    /// also returns false, so it counts as not needing a password.
    /// </summary>
    private bool IsCorrectPasswordForZIP(string path)
    {
        SevenZipExtractor sevenZipExtractor = null;
        try
        {
            sevenZipExtractor = ((!string.IsNullOrWhiteSpace(Password)) ? new SevenZipExtractor(path, Password) : new SevenZipExtractor(path));
            return sevenZipExtractor.ArchiveFileData.ToList().Exists((ArchiveFileInfo x) => x.Encrypted && string.IsNullOrWhiteSpace(Password));
        }
        catch (Exception)
        {
            return false;
        }
        finally
        {
            sevenZipExtractor?.Dispose();
        }
    }

    /// <summary>
    /// Returns true when testing the first entry reports a bad or missing password. An archive with
    /// no entries, or any exception while opening or testing, returns false. The handler hands back
    /// the stored password and stops RarReader from asking again.
    /// </summary>
    public bool IsCorrectPasswordForRar(string path)
    {
        using RarReader rarReader = new RarReader(path);
        try
        {
            rarReader.Password = ((!string.IsNullOrEmpty(Password)) ? Password : string.Empty);
            rarReader.PasswordRequired += delegate (object v, PasswordRequiredEventArgs x)
            {
                x.ContinueOperation = false;
                x.Password = rarReader.Password;
            };
            rarReader.Open(RarReader.OpenMode.Extract);
            RarReader.RarError rarError = rarReader.Test();
            if (rarReader.ReadHeader())
            {
                rarError = rarReader.Test();
                return rarError == RarReader.RarError.BadPassword || rarError == RarReader.RarError.MissingPassword;
            }
            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Walks every RAR entry, extracting it to outPath when open is true or only testing it
    /// otherwise, and returns false at the first error; entries already extracted stay on disk. A
    /// missing password also sends the message that animates the password form, and exceptions
    /// become an alert. Progress is hooked only when extracting and is cleared on every exit.
    /// </summary>
    private bool OpenAsRar(string path, bool open, string outPath)
    {
        // A null Password is passed on as an empty string.
        string password = Password;
        if (password == null)
        {
            password = string.Empty;
        }
        using RarReader rarReader = new RarReader(path);
        try
        {
            // These handlers supply the stored password without prompting again and report missing
            // volumes of a multi-volume archive.
            rarReader.PasswordRequired += Unrar_PasswordRequired;
            rarReader.MissingVolume += Unrar_MissingVolume;
            rarReader.DestinationPath = outPath;
            rarReader.Password = password;
            rarReader.Open(RarReader.OpenMode.Extract);
            if (open)
            {
                rarReader.ExtractionProgress += Unrar_ExtractionProgress;
            }
            while (rarReader.ReadHeader())
            {
                RarReader.RarError rarError = RarReader.RarError.Success;
                rarError = (open ? rarReader.ExtractToDirectory(outPath) : rarReader.Test());
                if (rarError == RarReader.RarError.MissingPassword)
                {
                    MessengerInstance.Send(new UIMessage
                    {
                        Guid = UIMessage.AnimationUncompressWindowPasswordFormGuid
                    });
                }
                if (rarError != RarReader.RarError.Success)
                {
                    return false;
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            MessengerInstance.Send(new AlertMessage
            {
                Title = LanguageHelper.GetValue("Key136"),
                Message = ex.Message
            });
            return false;
        }
        finally
        {
            IsProgressBarVisible = false;
            ViewModelLocator.MainWindowViewModel.ClearProgress();
        }
    }

    /// <summary>
    /// The cast drops any fraction: 42.7 shows as 42 in the dialog and as 0.427 in the main window.
    /// </summary>
    private void Unrar_ExtractionProgress(object sender, ExtractionProgressEventArgs e)
    {
        IsProgressBarVisible = true;
        Progress = (int)e.PercentComplete;
        ViewModelLocator.MainWindowViewModel.SetProgress(e.PercentComplete / 100.0);
    }

    /// <summary>
    /// Raises an alert naming the volume file that could not be found.
    /// </summary>
    private void Unrar_MissingVolume(object sender, MissingVolumeEventArgs e)
    {
        MessengerInstance.Send(new AlertMessage
        {
            Title = "提示",
            Message = "找不到卷" + e.VolumeName
        });
    }

    /// <summary>
    /// Hands RarReader the stored password and tells it to stop asking, so a wrong password ends
    /// the operation with an error result instead of prompting again.
    /// </summary>
    private async void Unrar_PasswordRequired(object sender, PasswordRequiredEventArgs e)
    {
        e.Password = Password;
        e.ContinueOperation = false;
    }
}
