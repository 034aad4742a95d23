/*
 * Backs a video compression dialog. It holds the user's output folder, quality mode, output format
 * and advanced ffmpeg settings, and loads the saved export-path defaults from SettingConfig at
 * construction. When compression starts, a background task passes each selected file to RunProcess
 * as an ffmpeg argument string and folds the per-file progress callbacks into one 0–100 value on
 * the UI thread. When the loop ends, a continuation on the dispatcher either shows an error prompt
 * or closes the dialog, shows a follow-up popup and opens Explorer on the output. Users who fail
 * the account check get the purchase view instead.
 */
using HandyControl.Tools.Extension;
using System;
using System.IO;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.Properties;
using WellaRex.Utils;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;
using WellaRex.Views;
using System.Diagnostics;
using System.Windows.Interop;
using EasyPay.Tool;
using WellaRex.View;

namespace WellaRex.ViewModels
{
    /// <summary>
    /// Implements IDialogResultable&lt;string&gt;, so a dialog host can read Result and supply
    /// CloseAction, which this view model invokes itself after a successful run.
    /// </summary>
    public class CompressVideoViewModel : ViewModelBase, IDialogResultable<string>
    {

        private string[] sourceName;
        private bool exportOrginalPath = true;
        private bool exportCustomPath = false;
        private string targetFolderName;
        private bool shrinkFirst = true;
        private bool clarityFirst = false;
        private bool advancedSettings = false;
        private string resolution;
        private string bitRate;
        private string frameRate;
        private bool isOriginalFormat = true;
        private bool isMP4 = false;
        private bool customCompress = false;
        private bool deleteSourceFile = false;

        public string[] SourceName
        {
            get { return sourceName; }
            set
            {
                // The folder is recomputed after the new array is stored, because
                // OriginalPathTargetFolderName reads SourceName and not the incoming value.
                Set(ref sourceName, value);
                OriginalPathTargetFolderName();
            }
        }
        public bool ExportOrginalPath
        {
            get { return exportOrginalPath; }
            set
            {
                // Only switching this on recomputes the folder, and switching it off keeps the
                // last computed path. The true argument makes MvvmLight also broadcast the change
                // through its Messenger, as in the other setters that pass it.
                Set(ref exportOrginalPath, value, true);
                if (value)
                {
                    OriginalPathTargetFolderName();
                }
            }
        }
        public bool ExportCustomPath
        {
            get { return exportCustomPath; }
            set
            {
                Set(ref exportCustomPath, value, true);
            }
        }

        public string TargetFolderName
        {
            get { return targetFolderName; }
            set { Set(ref targetFolderName, value); }
        }

        public ICommand BrowseTargetFolderCommand { get; private set; }
        public ICommand SetCompressTypeCommand { get; private set; }
        public ICommand StartCompressCommand { get; private set; }
        public ICommand BrowseSourceFileCommand { get; private set; }
        public RelayCommand LoadedCommand { get; set; }

        public bool ShrinkFirst
        {
            get { return shrinkFirst; }
            set { Set(ref shrinkFirst, value, true); }
        }

        public bool ClarityFirst
        {
            get { return clarityFirst; }
            set { Set(ref clarityFirst, value, true); }
        }

        public bool AdvancedSettings
        {
            get { return advancedSettings; }
            set { Set(ref advancedSettings, value, true); }
        }

        public string Resolution
        {
            get { return resolution; }
            set { Set(ref resolution, value, true); }
        }

        public string BitRate
        {
            get { return bitRate; }
            set { Set(ref bitRate, value, true); }
        }

        public string FrameRate
        {
            get { return frameRate; }
            set { Set(ref frameRate, value, true); }
        }

        public bool IsOriginalFormat
        {
            get { return isOriginalFormat; }
            set { Set(ref isOriginalFormat, value, true); }
        }

        public bool IsMP4
        {
            get { return isMP4; }
            set { Set(ref isMP4, value, true); }
        }

        public bool CustomCompress
        {
            get { return customCompress; }
            set { Set(ref customCompress, value, true); }
        }

        public bool DeleteSourceFile
        {
            get { return deleteSourceFile; }
            set { Set(ref deleteSourceFile, value); }
        }

        public string Result { get; set; }

        public Action CloseAction { get; set; }

        /// <summary>
        /// 压缩格式选择
        /// 智能压缩、无损压缩、自动等比压缩和自定义压缩
        /// </summary>
        public enum CompressFormat
        {
            IntelligenceCompress,
            LosslessgenceCompress,
            EqualRatioCompress,
            SpecifyPixelsCompress,
        }

        private CompressFormat selectCompressFormat;
        public CompressFormat SelectCompressFormat
        {
            get { return selectCompressFormat; }
            set
            {
                Set(ref selectCompressFormat, value, true);
            }
        }

        private CompressFormatModel selectedCompressFormat;
        public CompressFormatModel SelectedCompressFormat
        {
            get { return selectedCompressFormat; }
            set { Set(ref selectedCompressFormat, value, true); }
        }

        private double progress;
        /// <summary>
        /// 当前操作进度
        /// </summary>
        public double Progress
        {
            get { return progress; }
            set { Set(ref progress, value); }
        }

        private bool isProgressBarVisible;
        /// <summary>
        /// 是否显示进度条
        /// </summary>
        public bool IsProgressBarVisible
        {
            get { return isProgressBarVisible; }
            set { Set(ref isProgressBarVisible, value); }
        }

        private bool isEnabled;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { Set(ref isEnabled, value); }
        }

        private string tempDir;

        public CompressVideoViewModel()
        {
            // IsEnabled starts true.
            IsEnabled = true;
            StartCompressCommand = new RelayCommand(OnStartCompressCommand);
            BrowseTargetFolderCommand = new RelayCommand(OnBrowseTargetFolderCommand);
            LoadedCommand = new RelayCommand(OnLoaded);
            // InitialConfig runs while SourceName is still null, so the ExportOrginalPath setter
            // returns early and TargetFolderName holds the saved custom path until sources are
            // assigned.
            InitialConfig();
        }

        public void InitialConfig()
        {
            ExportCustomPath = SettingConfig.Instance.IsCompressExportCustomPath;
            ExportOrginalPath = SettingConfig.Instance.IsCompressExportOriginPath;
            // This assignment comes last, so the saved custom path overwrites anything the
            // ExportOrginalPath setter computed just before.
            TargetFolderName = SettingConfig.Instance.CompressExportCustomPath;
        }

        private void OnBrowseTargetFolderCommand()
        {
            var folderDialog = new SelectFolderDialog();
            // Cancelling the folder picker leaves TargetFolderName unchanged.
            if (folderDialog.ShowDialog())
            {
                var folder = folderDialog.Folder;
                TargetFolderName = folder;
            }
        }

        /// <summary>
        /// All three conditions must hold: logged in, a non-null User, and that user's IsVIP flag.
        /// </summary>
        private bool IsVIP => EasyPay.UserAccountHelper.DefaultAccount.CurrentLoginStatus == EasyPay.LoginStatus.LoggedIn
                && EasyPay.UserAccountHelper.DefaultAccount.User != null
                && EasyPay.UserAccountHelper.DefaultAccount.User.IsVIP;

        int CompressCase;

        public void OnLoaded()
        {
            // A non-empty App.ExeAction starts compression as soon as the view loads, without a
            // click.
            if (!string.IsNullOrEmpty(App.ExeAction))
            {
                StartCompressCommand.Execute(null);
            }
        }

        private void OnStartCompressCommand()
        {
            // PurchaseSource and the analytics events are recorded on every start, whether or not
            // the account check below passes.
            SettingService.Instance.PurchaseSource = "视频压缩";
            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("视频压缩-立即压缩");
            // At most one format event and one priority event are sent, and none if neither flag
            // of a pair is set.
            if (IsOriginalFormat)
            {
                GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("视频压缩-输出格式（原）");
            }
            else if (IsMP4)
            {
                GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("视频压缩-输出格式（MP4）");
            }

            if (ShrinkFirst)
            {
                GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("视频压缩-缩小优先");
            }
            else if (ClarityFirst)
            {
                GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("视频压缩-清晰优先");
            }
            if (IsVIP)
            {
                IsProgressBarVisible = true;
                string newFullPath = string.Empty;
                int errorConvertCount = 0;
                // The loop runs on a thread-pool task. errorConvertCount and newFullPath are
                // locals captured here, written inside the task and read by the continuation after
                // it finishes.
                Task.Factory.StartNew(() =>
                {
                    var bitRateSet = string.Empty;
                    var auto = LanguageHelper.GetValue("Key156");
                    // When Resolution equals the localized value held in auto, no size option is
                    // emitted. Otherwise it becomes, for example, "-s 480x320".
                    var resolutionSet = Resolution == auto ? string.Empty : $"-s {Resolution}";
                    // count is the number of files processed so far, and currentProgress is the
                    // overall percentage reached by the files already finished.
                    double count = 0;
                    double currentProgress = 0;
                    foreach (var source in sourceName)
                    {
                        // Item1 says whether the probe succeeded, Item2's TotalSeconds is the
                        // progress denominator, and Item3 is the base value scaled into the
                        // bitrate below.
                        var videoInfo = RunProcess.GetVideoInfo(source);
                        if (videoInfo.Item1)
                        {
                            // Shrink-first scales Item3 by 0.3, 0.5 or 0.6 depending on
                            // Resolution. With Item3 = 1000 the fallback gives "-b:v 600k".
                            // Clarity-first uses 0.8 in its fallback, giving "-b:v 800k".
                            if (ShrinkFirst)
                            {
                                if (Resolution == "320x240")
                                {
                                    bitRateSet = $"-b:v {(int)(videoInfo.Item3 * 0.3)}k";
                                }
                                else if (Resolution == "480x320")
                                {
                                    bitRateSet = $"-b:v {(int)(videoInfo.Item3 * 0.5)}k";
                                }
                                else
                                {
                                    bitRateSet = $"-b:v {(int)(videoInfo.Item3 * 0.6)}k";
                                }
                            }
                            else if (ClarityFirst)
                            {
                                if (Resolution == "320x240")
                                {
                                    bitRateSet = $"-b:v {(int)(videoInfo.Item3 * 0.3)}k";
                                }
                                else if (Resolution == "480x320")
                                {
                                    bitRateSet = $"-b:v {(int)(videoInfo.Item3 * 0.5)}k";
                                }
                                else
                                {
                                    bitRateSet = $"-b:v {(int)(videoInfo.Item3 * 0.8)}k";
                                }
                            }
                            else
                            {
                                // With neither priority flag set, the user's BitRate is used as
                                // is, for example "-b:v 1500k", or omitted when it equals auto.
                                bitRateSet = BitRate == auto ? string.Empty : $"-b:v {BitRate}k";
                            }

                            // Each callback adds this file's share to the finished files' total.
                            // With 4 files, during the second file (currentProgress 25) at 30 s of
                            // 60 s: 25 + round(0.5 × 100 / 4, 2) = 37.5.
                            RunProcess.Action += (timeSpan) =>
                            {
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    Progress = currentProgress + Math.Round(timeSpan.TotalSeconds / videoInfo.Item2.TotalSeconds * 100 / sourceName.Length, 2);
                                }), System.Windows.Threading.DispatcherPriority.Normal);
                            };
                            var fileName = Path.GetFileNameWithoutExtension(source);
                            var extension = Path.GetExtension(source);
                            var number = 1;
                            // The output keeps the source extension or switches to .mp4. If the
                            // name is taken, it tries name(1), name(2) and so on, for example
                            // clip.mp4 and then clip(1).mp4.
                            var newName = $"{fileName}{(IsOriginalFormat ? extension : ".mp4")}";
                            newFullPath = Path.Combine(TargetFolderName, newName);
                            while (File.Exists(newFullPath))
                            {
                                newName = $"{fileName}({number}){(IsOriginalFormat ? extension : ".mp4")}";
                                newFullPath = Path.Combine(TargetFolderName, newName);
                                number++;
                            }
                            // Resolution and bitrate options may be empty strings, leaving only
                            // extra spaces. The thread count and h264 codec are fixed, and -y lets
                            // ffmpeg overwrite without asking.
                            RunProcess.RunFFmpegProcess($"-i \"{source}\" {resolutionSet} {bitRateSet} -threads 5 -vcodec h264 \"{newFullPath}\" -y", newFullPath);
                            // Clearing the delegate drops this file's progress handler, so the
                            // next file's += does not stack on top of it.
                            RunProcess.Action = null;
                        }
                        else
                        {
                            // Files whose probe fails are skipped without running ffmpeg, but they
                            // still advance the progress below.
                            errorConvertCount++;
                        }
                        // After each file, failed or not, the overall percentage jumps to its
                        // share. For example, 1 of 3 gives round(1 / 3 × 100, 2) = 33.33.
                        currentProgress = Math.Round((++count) / SourceName.Length * 100, 2);
                    }

                }).ContinueWith((t) =>
                {
                    // The continuation is not given a scheduler, so it runs off the UI thread, and
                    // all UI work is marshalled through Dispatcher.Invoke.
                    if (t.IsCompleted)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // The progress bar is hidden and reset before either outcome is shown.
                            IsProgressBarVisible = false;
                            Progress = 0;
                            // Only when every file failed or the loop threw is the error prompt
                            // shown and the dialog kept open. A partial failure still counts as
                            // success.
                            if (t.Exception != null || errorConvertCount == SourceName.Length)
                            {
                                var promptWin = new PromptInfoWindow(LanguageHelper.GetValue("Key159"))
                                {
                                    Owner = Application.Current.MainWindow,
                                };
                                promptWin.ShowDialog();
                                return;
                            }
                            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("视频压缩完成");
                            // 关闭窗体
                            CloseAction?.Invoke();
                            // The IsVideoCompressionFirstScoring setting picks which of two
                            // non-modal popups, both owned by the main window, follows a
                            // successful run.
                            if (Settings.Default.IsVideoCompressionFirstScoring)
                            {
                                var screeMessage = new GrowSuccessInfoWindow(LanguageHelper.GetValue("Key27"))
                                {
                                    Owner = Application.Current.MainWindow,
                                };
                                screeMessage.Show();
                            }
                            else
                            {
                                var customMessage = new SatisfactionPopupWindow(CompressionType.VideoCompression, LanguageHelper.GetValue("Key27"), LanguageHelper.GetValue("Key164"), "视频压缩")
                                {
                                    Owner = Application.Current.MainWindow,
                                };
                                customMessage.Show();
                            }
                            // 打开文件
                            Process.Start("Explorer.exe", string.Format("/select,{0}", newFullPath));
                        }));
                    }
                });
            }
            else
            {
                try
                {
                    if (Application.Current.MainWindow != null)
                    {
                        // The main window's native handle is restored and brought to the
                        // foreground before the purchase view opens.
                        var handle = new WindowInteropHelper(Application.Current.MainWindow).Handle;
                        TopMostTool.ShowWindowAsync(handle, 1);
                        TopMostTool.SetForegroundWindow(handle);
                    }
                    // Any exception from restoring the window or opening the purchase view is
                    // caught and discarded, so the command returns normally.
                    EasyPay.UserAccountHelper.DefaultAccount.ShowPurchaseView();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Reads "UseTime" from the current environment's local data. A missing, empty or
        /// non-numeric value yields 0, and "7" yields 7.
        /// </summary>
        private int GetUseCount()
        {
            var count = LocalDataFactory.GetLocalDataByCurrentEnv().GetValue("UseTime");
            if (string.IsNullOrEmpty(count))
            {
                return 0;
            }

            if (int.TryParse(count, out int number))
            {
                return number;
            }
            return 0;
        }

        /// <summary>
        /// Stores the count as its decimal string under the same "UseTime" key that GetUseCount
        /// reads.
        /// </summary>
        private void SetUseCount(int count)
        {
            LocalDataFactory.GetLocalDataByCurrentEnv().SetValue("UseTime", count.ToString());
        }

        /// <summary>
        /// True only for a non-blank path to an existing file.
        /// </summary>
        private bool IsFileSource(string source)
        {
            return !string.IsNullOrWhiteSpace(source)
                 && File.Exists(source);
        }

        /// <summary>
        /// True only for a non-blank path to an existing directory.
        /// </summary>
        private bool IsDirectorSource(string source)
        {
            return !string.IsNullOrWhiteSpace(source)
                 && Directory.Exists(source);
        }

        /// <summary>
        /// Derives the output folder from the first source only, so when sources come from several
        /// folders, all outputs go beside the first one.
        /// </summary>
        private void OriginalPathTargetFolderName()
        {
            // Nothing changes when exporting to a custom path or when no sources are set.
            if (!ExportOrginalPath || SourceName == null || SourceName.Length == 0) return;
            var source = SourceName[0];
            if (string.IsNullOrWhiteSpace(source)) return;
            if (IsFileSource(source))
            {
                // A file source exports to its own folder, for example C:\videos\a.mp4 gives
                // C:\videos.
                TargetFolderName = new FileInfo(source).DirectoryName;
            }
            if (IsDirectorSource(source))
            {
                // A directory source exports to its parent, for example C:\videos gives C:\. A
                // root such as C:\ has no parent, so the root itself is used.
                TargetFolderName = new DirectoryInfo(source).Parent?.FullName ?? source;
            }
        }
    }
}
