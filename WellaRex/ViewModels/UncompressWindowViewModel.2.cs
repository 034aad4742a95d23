/*
 * Runs archive extraction for a dialog, taking an archive path and a destination folder, checking
 * passwords up front and extracting on a background task. Setting SourceFileName clears the
 * password, derives the destination from the archive's folder when that option is on, and starts
 * an async loop that tests the password and prompts until it passes or the user cancels. The start
 * command sends an analytics event and lets VIP users straight through; other users get a run only
 * while a locally stored use counter is at most 2. RAR signatures go to an unrar reader and every
 * other format to a 7-Zip extractor. Only a true result deletes the source if asked, closes the
 * dialog, shows a notice, raises the counter and optionally opens Explorer, while progress is
 * mirrored to the shared main-window view model.
 */
namespace WellaRex.ViewModels
{
    using EasyPay;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using HandyControl.Controls;
    using HandyControl.Data;
    using HandyControl.Tools.Extension;
    using WellaRex.Models;
    using WellaRex.Utils;
    using SevenZip;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Unrar;

    /// <summary>
    /// The dialog host closes this view model through CloseAction, which is invoked on extraction
    /// errors, on a cancelled password prompt and after a successful run.
    /// </summary>
    public class UncompressWindowViewModel : ViewModelBase, IDialogResultable<string>
    {
        private bool isExtractCustomPath;

        private bool isEnabled;

        private int progress;

        private bool isProgressBarVisible;

        private string targetFolderName;

        private string sourceFileName;

        private bool showInExplorer;

        private bool deleteSourceFile;

        public RelayCommand LoadedCommand { get; set; }

        /// <summary>
        /// Starts as true, but InitialConfig overwrites it from the saved settings during
        /// construction.
        /// </summary>
        private bool isExtractOrginalPath = true;

        /// <summary>
        /// InitialConfig runs while SourceFileName is still null, so the original-path rule cannot
        /// set a folder yet; it takes effect once a source file is assigned.
        /// </summary>
        public UncompressWindowViewModel()
        {
            IsEnabled = true;
            this.StartUncompressCommand = new RelayCommand(this.OnStartUncompressCommand);
            this.BrowseFolderCommand = new RelayCommand(this.OnBrowseFolderCommand);

            LoadedCommand = new RelayCommand(this.OnLoaded);
            InitialConfig();
        }

        public bool IsExtractOrginalPath
        {
            get => isExtractOrginalPath;
            set
            {
                // The third argument broadcasts the change through the messenger. Re-deriving the
                // target afterwards means that switching into original-path mode points straight
                // at the archive's folder, while switching out leaves the current target
                // unchanged.
                this.Set(ref isExtractOrginalPath, value, true);
                OriginalPathTargetFolderName();
            }
        }

        public bool IsExtractCustomPath
        {
            get => isExtractCustomPath;
            set
            {
                this.Set(ref isExtractCustomPath, value, true);
            }
        }

        /// <summary>
        /// Order matters: the original-path flag is applied first, then the custom flag, and the
        /// saved custom path replaces TargetFolderName only when the custom flag is set. If the
        /// custom flag is off and no source file exists yet, TargetFolderName stays null until the
        /// user browses or a file is assigned in original-path mode.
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
            ShowInExplorer = SettingConfig.Instance.OpenExtractFolder;
        }

        /// <summary>
        /// The background extraction task turns this off for its whole run and back on when it
        /// ends, whether it succeeded or failed.
        /// </summary>
        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                this.Set(ref isEnabled, value);
            }
        }

        public int Progress
        {
            get => progress;
            set
            {
                this.Set(ref progress, value);
            }
        }

        public bool IsProgressBarVisible
        {
            get => isProgressBarVisible;
            set
            {
                this.Set(ref isProgressBarVisible, value);
            }
        }

        /// <summary>
        /// Only a confirmed dialog changes TargetFolderName; cancelling keeps the current target.
        /// </summary>
        private void OnBrowseFolderCommand()
        {
            SelectFolderDialog selectFolderDialog = new SelectFolderDialog();
            if (selectFolderDialog.ShowDialog())
            {
                string folder = selectFolderDialog.Folder;
                this.TargetFolderName = folder;
            }
        }

        /// <summary>
        /// True only when the account is logged in, a user object exists and it is flagged VIP. A
        /// null user counts as non-VIP rather than throwing.
        /// </summary>
        private bool IsVIP
        {
            get => UserAccountHelper.DefaultAccount.CurrentLoginStatus == LoginStatus.LoggedIn && UserAccountHelper.DefaultAccount.User != null && UserAccountHelper.DefaultAccount.User.IsVIP;
        }

        /// <summary>
        /// When the app was started with an action (App.ExeAction set), extraction begins as soon
        /// as the window loads, without the user pressing start.
        /// </summary>
        public void OnLoaded()
        {
            if (!string.IsNullOrEmpty(App.ExeAction))
            {
                StartUncompressCommand.Execute(null);
            }
        }

        /// <summary>
        /// The background task holds this for the whole extraction, and DoUncompress probes it so
        /// that a start is skipped while a run is in progress.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// 0 when idle and 1 while a task is queued or running. DoUncompress sets it with a
        /// compare-exchange and the task's finally block resets it.
        /// </summary>
        private int _running;

        /// <summary>
        /// Sends one of two analytics events, depending on whether the run came from a launch
        /// action, and clears App.ExeAction so that later presses count as manual.
        /// </summary>
        private void OnStartUncompressCommand()
        {
            if (!string.IsNullOrEmpty(App.ExeAction))
            {
                GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("解压文件-右键解压");
                App.ExeAction = null;
            }
            else
            {
                GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("解压文件-立即解压");
            }

            if (IsVIP)
            {
                DoUncompress();
                return;
            }

            int useCount = GetUseCount();
            // Gate for non-VIP users, which counts only successful runs. With a stored UseTime of
            // "2", extraction proceeds and a success makes the count 3. The next attempt then sees
            // 3 > 2 and gets the purchase view and a warning instead.
            if (useCount > 2)
            {
                UserAccountHelper.DefaultAccount.ShowPurchaseView();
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
        /// There are two guards. The TryEnter probe returns when another thread currently holds
        /// _lock, meaning a task is mid-extraction, and otherwise releases the lock at once. The
        /// compare-exchange then lets only one caller move _running from 0 to 1, so a double click
        /// cannot queue two tasks.
        /// </summary>
        private void DoUncompress()
        {
            if (!Monitor.TryEnter(_lock))
            {
                return;
            }
            else
            {
                Monitor.Exit(_lock);
            }

            if (Interlocked.CompareExchange(ref _running, 1, 0) != 0)
            {
                return;
            }

            // The work runs on a thread-pool task so the UI thread stays free. If the source file
            // does not exist, isSucces stays false and nothing is deleted or reported.
            Task task = new Task(() =>
            {
                lock (_lock)
                {
                    IsEnabled = false;
                    bool? isSucces = false;
                    try
                    {
                        if (File.Exists(this.SourceFileName))
                        {
                            if (!Directory.Exists(this.TargetFolderName))
                            {
                                Directory.CreateDirectory(this.TargetFolderName);
                            }

                            int indexa;
                            bool isa;
                            // The format comes from the file's signature, not its extension. RAR
                            // goes to the unrar reader, and every other format value goes to the
                            // 7-Zip path.
                            var format = FileChecker.CheckSignature(this.SourceFileName, out indexa, out isa);

                            if (format == InArchiveFormat.Rar)
                            {
                                // Passing true makes OpenAsRar extract the entries rather than
                                // only test them.
                                isSucces = this.OpenAsRar(true);
                            }
                            else
                            {
                                isSucces = this.OpenAsZip();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception here, for example from creating the folder, is shown as an
                        // alert and closes the dialog. Both steps are marshalled to the UI thread
                        // because this code runs on the task.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            MessengerInstance.Send(new AlertMessage() { Title = "错误", Message = ex.Message });
                            CloseAction?.Invoke();
                        });
                    }
                    finally
                    {
                        try
                        {
                            // Only true counts as success. OpenAsRar returns null after an
                            // exception, and both paths return false on a password or entry error,
                            // so deletion and completion are skipped in those cases.
                            if (isSucces == true)
                            {
                                // Deletion runs before the completion step and swallows its own
                                // errors, so a failed delete still lets the dialog close and the
                                // counter rise.
                                DeleteSourceFileAction();
                                UncompressCompletedAction();
                            }
                        }
                        catch (Exception ex)
                        {
                            MessengerInstance.Send(new AlertMessage() { Title = "错误", Message = ex.Message });
                        }

                        // Clearing _running here permits the next start. Until _lock is released
                        // below, the TryEnter probe still turns new starts away.
                        Interlocked.Exchange(ref _running, 0);
                    }

                    this.IsProgressBarVisible = false;
                    this.IsEnabled = true;
                }
            });
            task.Start();
        }

        /// <summary>
        /// Reads UseTime from the local data store. A missing, empty or non-numeric value counts as
        /// 0, which lets a non-VIP user extract.
        /// </summary>
        private int GetUseCount()
        {
            string useCount = EasyPay.Tool.LocalDataFactory.GetLocalDataByCurrentEnv().GetValue("UseTime");
            if (string.IsNullOrEmpty(useCount))
            {
                return 0;
            }

            if (int.TryParse(useCount, out int count))
            {
                return count;
            }

            return 0;
        }

        /// <summary>
        /// Stores the count as its decimal string, the same form GetUseCount parses.
        /// </summary>
        private void SetUseCount(int count)
        {
            EasyPay.Tool.LocalDataFactory.GetLocalDataByCurrentEnv().SetValue("UseTime", count.ToString());
        }

        /// <summary>
        /// Returns true only when ExtractArchive completes. It returns false, after asking the view
        /// to animate the password form, when an entry is encrypted and no password is set or when
        /// extraction throws ExtractionFailedException. Any other exception shows an alert and also
        /// returns false.
        /// </summary>
        private bool? OpenAsZip()
        {
            SevenZipExtractor zip = null;
            bool? isSucces = false;

            try
            {
                // A blank or whitespace-only password is treated as no password.
                if (!string.IsNullOrWhiteSpace(this.Password))
                {
                    zip = new SevenZipExtractor(SourceFileName, this.Password);
                }
                else
                {
                    zip = new SevenZipExtractor(SourceFileName);
                }

                // Pre-scan: a single encrypted entry is enough to stop before anything is written
                // when no password is set.
                foreach (ArchiveFileInfo info in zip.ArchiveFileData)
                {
                    if (info.Encrypted)
                    {
                        if (string.IsNullOrWhiteSpace(this.Password))
                        {
                            isSucces = false;
                            this.MessengerInstance.Send(new UIMessage() { Guid = UIMessage.AnimationUncompressWindowPasswordFormGuid });

                            return isSucces;
                        }
                    }
                }

                // The handlers are attached to this extractor only, which is disposed in finally,
                // so they do not outlive the call.
                zip.ExtractionFinished += this.Se_ExtractionFinished;
                zip.Extracting += this.Se_Extracting;

                zip.ExtractArchive(this.TargetFolderName);

                isSucces = true;
            }
            catch (ExtractionFailedException)
            {
                // 未读取到密码文件,抛出异常
                this.MessengerInstance.Send(new UIMessage() { Guid = UIMessage.AnimationUncompressWindowPasswordFormGuid });
            }
            catch (Exception exception)
            {
                MessengerInstance.Send(new AlertMessage() { Title = "错误", Message = exception.Message });
            }
            finally
            {
                // The window's progress bar is hidden and the main window's progress is cleared
                // whatever the outcome.
                this.IsProgressBarVisible = false;
                ViewModelLocator.MainWindowViewModel.ClearProgress();

                if (zip != null)
                {
                    zip.Dispose();
                }
            }

            return isSucces;
        }

        /// <summary>
        /// Mirrors 7-Zip progress. PercentDone, from 0 to 100, goes to Progress unchanged and to
        /// the main window as a fraction, so 45 becomes 0.45.
        /// </summary>
        private void Se_Extracting(object sender, ProgressEventArgs e)
        {
            this.IsProgressBarVisible = true;
            this.Progress = ((PercentDoneEventArgs)e).PercentDone;
            ViewModelLocator.MainWindowViewModel.SetProgress(((PercentDoneEventArgs)e).PercentDone / 100.0);
        }

        /// <summary>
        /// Resets both progress displays when the extractor reports that it has finished.
        /// </summary>
        private void Se_ExtractionFinished(object sender, EventArgs e)
        {
            this.IsProgressBarVisible = false;
            ViewModelLocator.MainWindowViewModel.ClearProgress();
        }

        public string TargetFolderName
        {
            get => targetFolderName;
            set
            {
                this.Set(ref targetFolderName, value);
            }
        }

        /// <summary>
        /// Assigning a file first clears any earlier password, so the check started below runs
        /// without one. It then re-derives the original-path target and launches the async password
        /// loop, which hands control back to this setter at its first await.
        /// </summary>
        public string SourceFileName
        {
            get => sourceFileName;
            set
            {
                this.Set(ref sourceFileName, value);
                this.Password = null;
                OriginalPathTargetFolderName();
                this.IsShowPasswordDialog();
            }
        }

        /// <summary>
        /// Acts only in original-path mode with an existing file. For example, C:\Data\a.zip makes
        /// the target C:\Data, so the files extract beside the archive; in any other case
        /// TargetFolderName is left as it is.
        /// </summary>
        private void OriginalPathTargetFolderName()
        {
            if (this.IsExtractOrginalPath && this.SourceFileName != null && !string.IsNullOrWhiteSpace(this.SourceFileName) && File.Exists(this.SourceFileName))
            {
                FileInfo info = new FileInfo(this.SourceFileName);
                this.TargetFolderName = info.DirectoryName;
            }
        }

        /// <summary>
        /// Loops until the current Password passes the check for the file's format. Each failure
        /// shows the password dialog and retries with the text entered, and a blank answer closes
        /// the window and ends the loop. Any exception, including one from the signature check or
        /// the dialog, is swallowed, leaving the window open with no prompt.
        /// </summary>
        private async void IsShowPasswordDialog()
        {
            try
            {
                int indexType;
                bool isSupportHash;
                var format = FileChecker.CheckSignature(this.SourceFileName, out indexType, out isSupportHash);

                bool isCorrectPassword;
                while (true)
                {
                    isCorrectPassword = false;

                    if (format == InArchiveFormat.Rar)
                    {
                        isCorrectPassword = this.IsCorrectPasswordForRar();
                    }
                    else
                    {
                        isCorrectPassword = this.IsCorrectPasswordForZIP();
                    }

                    if (isCorrectPassword)
                    {
                        break;
                    }

                    // 密码不正确
                    string password = await Dialog.Show<PasswordDialog>("Main")
                        .Initialize<PasswordDialogViewModel>(v =>
                        {
                            v.IsShowAsCompress = false;
                        })
                        .GetResultAsync<string>();

                    if (string.IsNullOrWhiteSpace(password))
                    {
                        this.CloseAction?.Invoke();
                        break;
                    }

                    this.Password = password;
                }
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Opens the archive with or without the password and decides on the first entry alone. An
        /// encrypted entry with no password gives false; otherwise the result of the extractor's
        /// Check is returned. An archive with no entries, or any exception, gives true, which ends
        /// the caller's prompt loop.
        /// </summary>
        private bool IsCorrectPasswordForZIP()
        {
            try
            {
                SevenZipExtractor zip;

                if (string.IsNullOrWhiteSpace(this.Password))
                {
                    zip = new SevenZipExtractor(this.SourceFileName);
                }
                else
                {
                    zip = new SevenZipExtractor(this.SourceFileName, this.Password);
                }

                using (zip)
                {
                    foreach (ArchiveFileInfo info in zip.ArchiveFileData)
                    {
                        if (info.Encrypted && string.IsNullOrWhiteSpace(this.Password))
                        {
                            return false;
                        }

                        return zip.Check();
                    }
                }
            }
            catch (Exception)
            {
                return true;
            }

            return true;
        }

        /// <summary>
        /// Both the PasswordRequired handler and reader.Password carry the current password, or an
        /// empty string when none is set. Every entry is tested, and only BadPassword or
        /// MissingPassword gives false. Other errors and any exception give true, leaving them for
        /// the extraction step to report.
        /// </summary>
        public bool IsCorrectPasswordForRar()
        {
            using (RarReader reader = new RarReader(this.SourceFileName))
            {
                try
                {
                    reader.PasswordRequired += (object sender, PasswordRequiredEventArgs e) =>
                    {
                        e.ContinueOperation = false;
                        e.Password = string.IsNullOrEmpty(this.Password) ? string.Empty : this.Password;
                    };

                    reader.Password = string.IsNullOrEmpty(this.Password) ? string.Empty : this.Password;
                    reader.Open(RarReader.OpenMode.Extract);

                    RarReader.RarError rarError = reader.Test();

                    while (reader.ReadHeader())
                    {
                        rarError = reader.Test();
                        if (rarError == RarReader.RarError.BadPassword || rarError == RarReader.RarError.MissingPassword)
                        {
                            return false;
                        }
                    }

                    return true;
                }
                catch (Exception)
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// With open set to true the entries are extracted with progress; with false they are only
        /// tested. Returns false on the first RAR error, leaving earlier entries already written,
        /// and on any exception shows an alert and returns null.
        /// </summary>
        private bool? OpenAsRar(bool open)
        {
            // A null password is passed to the reader as an empty string.
            string password = this.Password ?? string.Empty;

            using (RarReader reader =
                  new RarReader(this.SourceFileName))
            {
                try
                {
                    reader.PasswordRequired += this.Unrar_PasswordRequired;
                    reader.MissingVolume += this.Unrar_MissingVolume;
                    reader.DestinationPath = this.TargetFolderName;
                    reader.Password = password;
                    reader.Open(RarReader.OpenMode.Extract);

                    // Progress is wired up only when extracting, so a test run reports none.
                    if (open)
                    {
                        reader.ExtractionProgress += this.Unrar_ExtractionProgress;
                    }

                    RarReader.RarError rarError;
                    while (reader.ReadHeader())
                    {
                        rarError = RarReader.RarError.Success;
                        if (open)
                        {
                            rarError = reader.ExtractToDirectory(this.TargetFolderName);
                        }
                        else
                        {
                            rarError = reader.Test();
                        }

                        // A missing password asks the view to show the password form. It then ends
                        // with false below, as every non-success error does, such as a missing
                        // volume. Entries already extracted stay on disk.
                        if (rarError == RarReader.RarError.MissingPassword)
                        {
                            this.MessengerInstance.Send(new UIMessage() { Guid = UIMessage.AnimationUncompressWindowPasswordFormGuid });
                        }

                        // 缺少卷文件或密码错误
                        if (rarError != RarReader.RarError.Success)
                        {
                            return false;
                        }
                    }
                }
                catch (IOException exception)
                {
                    // IO failures and any other exception are reported as alerts and return null,
                    // which DoUncompress treats as not successful.
                    MessengerInstance.Send(new AlertMessage() { Title = "错误", Message = exception.Message });
                    return null;
                }
                catch (Exception exception)
                {
                    MessengerInstance.Send(new AlertMessage() { Title = "错误", Message = exception.Message });
                    return null;
                }
                finally
                {
                    // Runs on every exit, including the early return false, so the progress
                    // displays never stay visible after this call.
                    this.IsProgressBarVisible = false;
                    ViewModelLocator.MainWindowViewModel.ClearProgress();
                }
            }

            return true;
        }

        /// <summary>
        /// PercentComplete is truncated for the window's own bar, so 45.7 shows as 45, while the
        /// main window gets the untruncated fraction 0.457.
        /// </summary>
        private void Unrar_ExtractionProgress(object sender, ExtractionProgressEventArgs e)
        {
            this.IsProgressBarVisible = true;
            this.Progress = (int)e.PercentComplete;
            ViewModelLocator.MainWindowViewModel.SetProgress(e.PercentComplete / 100.0);
        }

        /// <summary>
        /// Only reports the name of the missing volume; it does not supply another path for it.
        /// </summary>
        private void Unrar_MissingVolume(object sender, MissingVolumeEventArgs e)
        {
            this.MessengerInstance.Send(new AlertMessage() { Title = "提示", Message = "找不到卷" + e.VolumeName });
        }

        /// <summary>
        /// Supplies the password from the dialog loop when the reader asks for one during
        /// extraction.
        /// </summary>
        private async void Unrar_PasswordRequired(object sender, PasswordRequiredEventArgs e)
        {
            // 设置密码
            e.Password = this.Password;
            e.ContinueOperation = false;
        }

        /// <summary>
        /// A plain property with no change notification. The password loop sets it, and every
        /// change of SourceFileName clears it.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// When true, Explorer opens on TargetFolderName after a successful extraction.
        /// </summary>
        public bool ShowInExplorer
        {
            get => showInExplorer;
            set
            {
                this.Set(ref showInExplorer, value);
            }
        }

        /// <summary>
        /// When true, the archive is deleted, but only after a successful extraction.
        /// </summary>
        public bool DeleteSourceFile
        {
            get => deleteSourceFile;
            set
            {
                this.Set(ref deleteSourceFile, value);
            }
        }

        public ICommand StartUncompressCommand { get; private set; }

        public ICommand BrowseFileCommand { get; private set; }

        public ICommand BrowseFolderCommand { get; private set; }

        public string Result { get; set; }

        public Action CloseAction { get; set; }

        /// <summary>
        /// Errors such as a locked or already-removed file are ignored so that they never block the
        /// completion step.
        /// </summary>
        private void DeleteSourceFileAction()
        {
            try
            {
                if (this.DeleteSourceFile)
                {
                    File.Delete(this.SourceFileName);
                }
            }
            catch (Exception)
            {
                // ignore
            }
        }

        /// <summary>
        /// Closing the dialog, the notification and the counter increment run on the UI thread, so
        /// a stored count of 1 becomes 2. Explorer is then started from the task thread, and any
        /// failure in this method is swallowed.
        /// </summary>
        private void UncompressCompletedAction()
        {
            try
            {
                string title = LanguageHelper.GetValue("Key28");
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CloseAction?.Invoke();
                    Unrar.Notification.Show(new AppNotification(title), ShowAnimation.VerticalMove, false);
                    int useCount = GetUseCount();
                    SetUseCount(++useCount);
                });

                if (ShowInExplorer)
                {
                    Process.Start("Explorer.exe", this.TargetFolderName);
                }
            }
            catch (Exception)
            {
                // ignore
            }
        }
    }
}
