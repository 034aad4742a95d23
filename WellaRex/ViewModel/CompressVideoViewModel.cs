/*
 * Drives the video compression dialog: it holds the chosen source files, output folder and
 * compression options as bindable properties, and re-encodes each file through an external process
 * when compression starts. Assigning SourceName fills the output folder from the first source and
 * creates a request id that ties the select, start and finish analytics events together. Starting
 * first checks membership, a trial, or a one-time free use on the channel platform, then runs the
 * encoding loop on a background task that pushes progress back through the dispatcher. When the
 * loop ends, the UI thread hides the progress bar and either shows a failure tip or records usage,
 * closes the dialog and shows a feedback window.
 */
using EasyPay;
using EasyPay.Enums;
using EasyPay.Utils;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using TorlaVex.Analysis;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.Views;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace WellaRex.ViewModel
{
    /// <summary>
    /// 视频压缩弹窗的ViewModel
    /// </summary>
    public class CompressVideoViewModel : ViewModelBase, IDialogResultable<bool>
    {
        /// <summary>
        /// The select, start and finish completion-rate reports all use this event name, and
        /// RequestId links them to one selection.
        /// </summary>
        private readonly string CompletionRate_EventName = "e_video_cp";
        public string RequestId { get; set; }
        private string[] sourceName;
        /// <summary>
        /// 源文件路径
        /// </summary>
        public string[] SourceName
        {
            get { return sourceName; }
            set
            {
                Set(ref sourceName, value);
                // Runs after the new array is stored, because it reads SourceName[0] to fill the
                // output folder when the original-path option is on.
                OriginalPathTargetFolderName();
                // Each new selection gets a fresh id, so the later start and finish reports belong
                // to this selection and not to an earlier one.
                this.RequestId = Guid.NewGuid().ToString();
                EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "video_cp_select", this.RequestId, SettingService.Instance.IsVip);
                EventBuiredReport.SendToZenveTor.ReportUsageCount("home_video_cp", SettingService.Instance.IsVip);
            }
        }
        /// <summary>
        /// 原路径
        /// </summary>
        private bool exportOrginalPath = true;
        public bool ExportOrginalPath
        {
            get { return exportOrginalPath; }
            set
            {
                // Turning the original-path option back on re-derives the folder from the first
                // source and replaces any folder picked with the browse command. Turning it off
                // leaves TargetFolderName as it is.
                Set(ref exportOrginalPath, value, true);
                if (value)
                {
                    OriginalPathTargetFolderName();
                }

            }
        }
        private bool exportCustomPath;
        public bool ExportCustomPath
        {
            get { return exportCustomPath; }
            set
            {
                Set(ref exportCustomPath, value, true);
            }
        }
        private string targetFolderName;
        /// <summary>
        /// 最终压缩文件路径
        /// </summary>
        public string TargetFolderName
        {
            get { return targetFolderName; }
            set
            {
                Set(ref targetFolderName, value);
            }
        }
        /// <summary>
        /// 浏览压缩文件路径按钮绑定命令
        /// </summary>
        public ICommand BrowseTargetFolderCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 设置压缩类型按钮绑定命令
        /// </summary>
        public ICommand SetCompressTypeCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 开始压缩按钮绑定命令
        /// </summary>
        public ICommand StartCompressCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 浏览压缩按钮绑定命令
        /// </summary>
        public ICommand BrowseSourceFileCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// 窗口Loaded事件绑定命令
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }

        /// <summary>
        /// 压缩格式
        /// </summary>
        public enum CompressFormat
        {
            IntelligenceCompress = 0,
            LosslessgenceCompress = 1,
            EqualRatioCompress = 2,
            SpecifyPixelsCompress = 3,
        }
        private CompressFormat selectCompressFormat;
        public CompressFormat SelectCompressFormat
        {
            get { return selectCompressFormat; }
            set { Set(ref selectCompressFormat, value, true); }
        }
        private CompressFormatModel selectedCompressFormat;
        /// <summary>
        /// 压缩文件格式
        /// </summary>
        public CompressFormatModel SelectedCompressFormat
        {
            get { return selectedCompressFormat; }
            set { Set(ref selectedCompressFormat, value, true); }
        }
        /// <summary>
        /// 压缩进度值
        /// </summary>
        private double progress;
        public double Progress
        {
            get { return progress; }
            set
            {
                // A 0–100 percentage over the whole batch, not over a single file.
                Set(ref progress, value);
            }
        }
        private bool isProgressBarVisible;
        /// <summary>
        /// 控制进度条加载显示
        /// </summary>
        public bool IsProgressBarVisible
        {
            get { return isProgressBarVisible; }
            set
            {
                Set(ref isProgressBarVisible, value);
            }
        }
        /// <summary>
        /// 控制控件是否禁用
        /// </summary>
        private bool isEnabled;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                Set(ref isEnabled, value);
            }
        }
        /// <summary>
        /// 优先缩小体积
        /// </summary>
        private bool shrinkFirst = true;
        public bool ShrinkFirst
        {
            get => shrinkFirst;
            // The encoding loop checks ShrinkFirst before ClarityFirst, so if both are true, size
            // priority decides the bitrate.
            set => Set(ref shrinkFirst, value, true);
        }
        /// <summary>
        /// 优先清晰度
        /// </summary>
        private bool clarityFirst;

        public bool ClarityFirst
        {
            get => clarityFirst;
            set => Set(ref clarityFirst, value, true);
        }
        /// <summary>
        /// 高级设置
        /// </summary>
        private bool advancedSettings;

        public bool AdvancedSettings
        {
            get => advancedSettings;
            set => Set(ref advancedSettings, value, true);
        }
        /// <summary>
        /// 分辨率
        /// </summary>
        private string resolution;

        public string Resolution
        {
            get => resolution;
            // Sent to the encoder as -s unless it equals the localized Key156 text. The values
            // 320x240 and 480x320 also select lower bitrate factors.
            set => Set(ref resolution, value, true);
        }
        /// <summary>
        /// 比特率
        /// </summary>
        private string bitRate;

        public string BitRate
        {
            get => bitRate;
            // Read only when neither priority option is set. It is sent as -b:v with a k suffix
            // unless it equals the localized Key156 text.
            set => Set(ref bitRate, value, true);
        }
        /// <summary>
        /// 帧速率
        /// </summary>
        private string frameRate;

        public string FrameRate
        {
            get => frameRate;
            set => Set(ref frameRate, value, true);
        }
        /// <summary>
        /// 导出原格式
        /// </summary>
        private bool isOriginalFormat = true;

        public bool IsOriginalFormat
        {
            get => isOriginalFormat;
            // When false, every output file gets a .mp4 extension.
            set => Set(ref isOriginalFormat, value, true);
        }
        /// <summary>
        /// 导出MP4
        /// </summary>
        private bool isMP4;

        public bool IsMP4
        {
            get => isMP4;
            set => Set(ref isMP4, value, true);
        }
        /// <summary>
        /// 是否自定义压缩
        /// </summary>
        private bool customCompress;

        public bool CustomCompress
        {
            get => customCompress;
            set => Set(ref customCompress, value, true);
        }
        /// <summary>
        /// 删除源文件
        /// </summary>
        private bool deleteSourceFile;

        public bool DeleteSourceFile
        {
            get => deleteSourceFile;
            set => Set(ref deleteSourceFile, value);
        }

        public bool Result { get; set; }
        /// <summary>
        /// Invoked on the UI thread after a run that did not throw and in which at least one file
        /// was probed successfully, before any feedback window opens.
        /// </summary>
        public Action CloseAction { get; set; }
        public CompressVideoViewModel()
        {
            // Controls start enabled.
            this.IsEnabled = true;
            this.StartCompressCommand = new RelayCommand(this.OnStartCompressCommand, false);
            this.BrowseTargetFolderCommand = new RelayCommand(this.OnBrowseTargetFolderCommand, false);
            LoadedCommand = new RelayCommand(this.OnLoaded);
        }
        /// <summary>
        /// 浏览压缩文件路径
        /// </summary>
        private void OnBrowseTargetFolderCommand()
        {
            SelectFolderDialog dialog = new SelectFolderDialog();
            // Cancelling the dialog leaves the current folder unchanged.
            if (dialog.ShowDialog() == true)
            {
                string path = dialog.Folder;
                this.TargetFolderName = path;
            }
        }

        private bool IsVIP
        {
            get
            {
                // Membership counts only after a successful login. Either the User flag or the
                // LYAccount flag is enough, and a null account reads as not a member.
                if (UserAccountHelper.DefaultAccount.CurrentLoginStatus == LoginStatus.Success)
                {
                    if (UserAccountHelper.DefaultAccount.User?.IsVIP == true
                        || UserAccountHelper.DefaultAccount.LYAccount?.IsVIP == true)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public OperationCommand Operation { get; set; }
        /// <summary>
        /// 打开页面自动压缩
        /// </summary>
        public void OnLoaded()
        {
            // When the dialog was opened for VideoCompress, compression starts as soon as it loads
            // and passes through the same gate as the start button.
            if (this.Operation == OperationCommand.VideoCompress)
                StartCompressCommand.Execute(null);
        }
        /// <summary>
        /// 开始压缩
        /// </summary>
        private void OnStartCompressCommand()
        {
            // Set before the gate, so any purchase view opened below knows which feature led to
            // it.
            UserAccountHelper.PurchaseSource = "video_compress";
            EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "video_cp_start", this.RequestId, SettingService.Instance.IsVip);
            // Members and users who still have a trial go straight to encoding and skip the
            // platform checks below.
            if (IsVIP || FeatureTrialHelp.IsCanTrial())
            {
                StartVideoCompress();
                return;
            }
            if (UserAccountHelper.CurrentPlatform == DataServicesPlatform.ChannelSDK)
            {
                // A missing or unparsable registry value parses as false, so the first use is
                // allowed. Once the flag holds true, only the no-free-times tip is shown.
                var status = bool.TryParse(UserConfigureHelper.GetRegistryKeyValue("videoCompress_usedOnce")?.ToString(), out bool useOnce);
                if (useOnce)
                {
                    UnzipHelper.NoFreeTimesTip("视频压缩");
                    return;
                }
                // StartVideoCompress returns as soon as the background task is started. The flag
                // is therefore written while encoding still runs, and even a run where every file
                // fails uses up the free attempt.
                this.StartVideoCompress();
                //运营版使用一次之后免费会员到期
                UserConfigureHelper.SetRegistryKey("videoCompress_usedOnce", true);
            }
            else
            {
                // On other platforms, users without a membership or trial only see the purchase
                // view, and nothing is encoded.
                UserAccountHelper.DefaultAccount.ShowPurchaseView(false, "视频压缩");
                TopMostTool.TopMostWindows();
            }
        }

        private void StartVideoCompress()
        {
            IsProgressBarVisible = true;
            // Counts files whose probe failed. The continuation compares it with SourceName.Length
            // to tell whether the whole batch failed.
            int errorConvertCount = 0;
            // Shared by both tasks. After the loop it holds the output path of the last file that
            // was actually encoded, which Explorer later selects.
            string newFullPath = string.Empty;
            Task.Factory.StartNew(() =>
            {
                string bitRateParam = string.Empty;
                // Worked out once and applied to every file in the batch.
                string pixelParam = LanguageHelper.GetValue("Key156") == this.Resolution ? string.Empty : $"-s {this.Resolution}";//分辨率参数
                // currentProgress is the percentage covered by files already handled. The running
                // file adds its share on top of it through the callback.
                double currentIndex = 0;
                double currentProgress = 0;
                foreach (string source in SourceName)
                {
                    // Item1 is whether probing succeeded, Item2 the duration that scales progress,
                    // and Item3 the source bitrate that the priority factors multiply.
                    var videoInfo = RunProcess.GetVideoInfo(source);
                    bool status = videoInfo.Item1;
                    TimeSpan duration = videoInfo.Item2;
                    int bitRate = videoInfo.Item3;
                    if (status)
                    {
                        // The bitrate is a fraction of the source bitrate chosen by priority and
                        // resolution. When neither priority is set, the user-entered BitRate is
                        // used, or no -b:v argument at all when it equals the Key156 text.
                        if (this.ShrinkFirst)
                        {
                            //优先缩小体积
                            if (this.Resolution == "320x240")
                            {
                                // Example: a source bitrate of 1000 gives -b:v 300k. The int cast
                                // truncates, so 1001 also gives 300k.
                                bitRateParam = $"-b:v {(int)(bitRate * 0.3)}k";
                            }
                            else if (this.Resolution == "480x320")
                            {
                                bitRateParam = $"-b:v {(int)(bitRate * 0.5)}k";
                            }
                            else
                            {
                                // Any other resolution, including the Key156 text, keeps 60% of
                                // the source bitrate, so 2500 becomes 1500k.
                                bitRateParam = $"-b:v {(int)(bitRate * 0.6)}k";
                            }
                        }
                        else if (this.ClarityFirst)
                        {
                            //优先清晰度
                            if (this.Resolution == "320x240")
                            {
                                bitRateParam = $"-b:v {(int)(bitRate * 0.3)}k";
                            }
                            else if (this.Resolution == "480x320")
                            {
                                bitRateParam = $"-b:v {(int)(bitRate * 0.5)}k";
                            }
                            else
                            {
                                // Clarity priority keeps 80% at other resolutions, so 2500 becomes
                                // 2000k. At the two small resolutions it uses the same factors as
                                // size priority.
                                bitRateParam = $"-b:v {(int)(bitRate * 0.8)}k";
                            }
                        }
                        else
                        {
                            //点击高级参数，输入比特率修改文件大小
                            bitRateParam = LanguageHelper.GetValue("Key156") == BitRate ? string.Empty : $"-b:v {this.BitRate}k";
                        }
                        //回调进度
                        RunProcess.Action += (t) =>
                        {
                            // The loop runs on a pool thread, so Progress is set through the
                            // dispatcher. If Application.Current is null, the update is skipped.
                            Application.Current?.Dispatcher.Invoke(() =>
                            {
                                // Example with 4 files: after the first file, currentProgress is
                                // 25. At 30 s of a 60 s second file, 30/60*100/4 = 12.5 is added,
                                // giving 37.5.
                                this.Progress = currentProgress + Math.Round((t.TotalSeconds / duration.TotalSeconds * 100.0) / this.SourceName.Length, 2);
                            });
                        };
                        //如果是原格式
                        var tempName = Path.GetFileNameWithoutExtension(source);
                        var tempExtension = Path.GetExtension(source);
                        int index = 1;
                        // The source extension is kept only when IsOriginalFormat is true.
                        // Otherwise the output name ends in .mp4.
                        string tempFileName = $"{tempName}{(IsOriginalFormat ? tempExtension : ".mp4")}";//重新设置文件扩展名为mp4
                        newFullPath = Path.Combine(TargetFolderName, tempFileName);
                        // Appends an increasing number until the name is free. If clip.avi and
                        // clip(1).avi exist, the output becomes clip(2).avi, so existing files are
                        // never overwritten despite -y.
                        while (File.Exists(newFullPath))
                        {
                            tempFileName = $"{tempName}({index}){(IsOriginalFormat ? tempExtension : ".mp4")}";
                            newFullPath = Path.Combine(TargetFolderName, tempFileName);
                            ++index;
                        }
                        // Arguments: input, optional -s size, optional -b:v bitrate, the ultrafast
                        // preset, the quoted output path, and -y to overwrite without asking.
                        // Empty parameters just leave extra spaces.
                        RunProcess.RunFFmpegProcess($"-i \"{source}\" {pixelParam} {bitRateParam} -preset ultrafast \"{newFullPath}\" -y", newFullPath);
                        // Clearing the delegate after each file stops this file's handler, which
                        // holds this file's duration and base progress, from firing while the next
                        // file encodes.
                        RunProcess.Action = null;
                    }
                    else
                    {
                        // A file that cannot be probed is skipped without writing any output.
                        ++errorConvertCount;
                    }
                    ++currentIndex;
                    // Advances for skipped files too, so after the third of four files the bar
                    // reads 75 either way.
                    currentProgress = Math.Round(currentIndex / this.SourceName.Length * 100, 2);
                }
            }).ContinueWith(t =>
            {
                // IsCompleted is also true for a faulted or canceled task, so this cleanup runs
                // however the loop ended.
                if (t.IsCompleted)
                {
                    Application.Current?.Dispatcher.Invoke(() =>
                    {
                        this.IsProgressBarVisible = false;
                        this.Progress = 0;
                        // The failure tip appears when the loop threw or every file failed to
                        // probe. Otherwise a single success takes the success path.
                        if (t.Exception != null || errorConvertCount == this.SourceName.Length)
                        {
                            PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("Key159"), 2);
                        }
                        else
                        {
                            var useTime = RegistryValueHelper.GetIntKeyValue("usetime");
                            // Reads the stored count, adds one and writes it back as a string,
                            // once per batch rather than once per file.
                            RegistryValueHelper.SetKeyValue("usetime", (++useTime).ToString());
                            EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "video_cp_finish", this.RequestId, SettingService.Instance.IsVip);
                            AnalysisManager.ReportCustomEvent("video_compress_finish");
                            this.CloseAction?.Invoke();
                            // The satisfaction popup is shown until the firstScoring value parses
                            // as true. After that, only the success info window appears.
                            if (bool.TryParse(UserConfigureHelper.GetRegistryKeyValue("videoCompress_firstScoring")?.ToString(), out bool hasInformed) && hasInformed)
                            {
                                GrowSuccessInfoWindow grow = new GrowSuccessInfoWindow();
                                grow.ShowGrowSuccessInfo(LanguageHelper.GetValue("Key27"));
                                grow.Show();
                            }
                            else
                            {
                                SatisfactionPopupWindow sp = new SatisfactionPopupWindow();
                                sp.ShowSatisfactionPopup(FunctionType.VideoCompression, LanguageHelper.GetValue("Key27"), LanguageHelper.GetValue("Key164"), "type_video_cp_like", null);
                                sp.Show();
                            }
                            if (SettingService.Instance.IsOpenFolder)//如果是设置选择直接打开文件
                            {
                                // /select opens Explorer with the last output file highlighted.
                                System.Diagnostics.Process.Start($"Explorer.exe", $"/select,\"{newFullPath}\"");
                            }
                        }
                    });
                }
            });
        }

        /// <summary>
        /// 原路径
        /// </summary>
        private void OriginalPathTargetFolderName()
        {
            // Acts only when the original-path option is on and the first source entry is a
            // non-blank string. Other entries in the array are not considered.
            if (this.ExportOrginalPath
                && this.SourceName is string[] && this.SourceName.Length > 0
                && this.SourceName[0] is var path && !string.IsNullOrWhiteSpace(path))
            {
                if (File.Exists(path))
                {
                    // For a file, the output goes next to it; for example, C:\Videos\a.mp4 gives
                    // C:\Videos.
                    TargetFolderName = new FileInfo(path).DirectoryName;
                }
                else if (Directory.Exists(path))
                {
                    // For a directory, the output goes to its parent; for example, C:\Videos\Trip
                    // gives C:\Videos, and a drive root such as D:\ gives itself. If the path is
                    // neither a file nor a directory, TargetFolderName keeps its previous value.
                    TargetFolderName = new DirectoryInfo(path).Parent?.FullName ?? path;
                }

            }
        }
    }
}
