/*
 * Backs a dialog that compresses a batch of videos through an external encoder. Selecting source
 * files sets the default output folder and starts a new request id, and that id tags every
 * analytics event until the next selection. Starting the job first checks VIP or trial access.
 * StartVideoCompress then works on a background task: for each file it reads the video info, picks
 * a bitrate, finds a free output name and runs the encoder. Progress is marshalled back to the UI
 * thread. A continuation on the UI thread hides the progress bar, records usage, closes the
 * dialog, shows a feedback window and can reveal the output in Explorer.
 */
using EventBuiredReport;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using WellaRex.Common.Helper;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.UpgradeVersion;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.Views;
using Torlavex.AppBase;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace WellaRex.ViewModel
{
    /// <summary>
    /// 视频压缩前端视图模型
    /// </summary>
    public class CompressVideoViewModel : ViewModelBase, IDialogResultable<bool>
    {
        public enum CompressFormat
        {
            IntelligenceCompress,//智能压缩
            LosslessgenceCompress,//无损压缩
            EqualRatioCompress,//等比例压缩
            SpecifyPixelsCompress//指定像素
        }

        public bool Result { get; set; }

        public Action CloseAction { get; set; }

        public OperationCommand Operation { get; set; }

        public string RequestId { get; set; }

        private string[] sourceName;
        /// <summary>
        /// Holds the chosen source paths. The conversion loop reads this array, and the first entry
        /// decides the default output folder.
        /// </summary>
        public string[] SourceName
        {
            get { return sourceName; }
            set
            {
                // The setter stores the value first, because OriginalPathTargetFolderName reads
                // SourceName and must see the new selection. The new RequestId is created before
                // the report, so the select, start and finish events of one batch share the same
                // id.
                Set(() => SourceName, ref sourceName, value, false);
                OriginalPathTargetFolderName();
                RequestId = System.Guid.NewGuid().ToString();
                //压缩视频按钮点击，视频压缩文件上传成功(type_video_cp_select)
                SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "video_cp_select", RequestId, Help.SettingService.Instance.IsVip);
                //视频压缩功能按钮点击(home_video_cp)
                SendToZenveTor.ReportUsageCount("home_video_cp", Help.SettingService.Instance.IsVip);

            }
        }

        /// <summary>
        /// One shared event name, so the select, start and finish steps are reported as stages of
        /// the same completion-rate funnel.
        /// </summary>
        private readonly string CompletionRate_EventName = "e_video_cp";
        private bool exportOrginalPath = true;
        /// <summary>
        /// Turning this on moves TargetFolderName back to the first source's folder. Turning it off
        /// leaves whatever folder is currently set.
        /// </summary>
        public bool ExportOrginalPath
        {
            get { return exportOrginalPath; }
            set
            {
                Set(() => ExportOrginalPath, ref exportOrginalPath, value);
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
                Set(() => ExportCustomPath, ref exportCustomPath, value);
            }
        }

        private string targetFolderName;
        public string TargetFolderName
        {
            get { return targetFolderName; }
            set
            {
                Set(() => TargetFolderName, ref targetFolderName, value, false);
            }
        }

        public ICommand BrowseTargetFolderCommand { get; private set; }

        public ICommand SetCompressTypeCommand { get; private set; }

        public ICommand StartCompressCommand { get; private set; }

        public ICommand BrowseSourceFileCommand { get; private set; }

        public RelayCommand LoadedCommand { get; set; }

        /// <summary>
        /// ShrinkFirst and ClarityFirst choose the bitrate factor in StartVideoCompress.
        /// ShrinkFirst is checked first, so it wins if both are true. If neither is set, the typed
        /// BitRate is used instead.
        /// </summary>
        private bool shrinkFirst = true;
        /// <summary>
        /// 优先缩小体积
        /// </summary>
        public bool ShrinkFirst
        {
            get => shrinkFirst;
            set => Set(() => ShrinkFirst, ref shrinkFirst, value);
        }

        private bool clarityFirst;
        /// <summary>
        /// 优先清晰度
        /// </summary>
        public bool ClarityFirst
        {
            get => clarityFirst;
            set => Set(() => ClarityFirst, ref clarityFirst, value);
        }

        private bool advancedSettings;
        /// <summary>
        /// 高级设置
        /// </summary>
        public bool AdvancedSettings
        {
            get => advancedSettings;
            set => Set(() => AdvancedSettings, ref advancedSettings, value);
        }

        private string resolution;
        /// <summary>
        /// 分辨率
        /// </summary>
        public string Resolution
        {
            get => resolution;
            set => Set(() => Resolution, ref resolution, value);
        }

        private string bitRate;
        /// <summary>
        /// 比特率(kbps)
        /// </summary>
        public string BitRate
        {
            get => bitRate;
            set => Set(() => BitRate, ref bitRate, value);
        }

        private string frameRate;
        /// <summary>
        /// 帧率(fps)
        /// </summary>
        public string FrameRate
        {
            get => frameRate;
            set => Set(() => FrameRate, ref frameRate, value);
        }

        private bool isOriginalFormat = true;
        /// <summary>
        /// 原格式
        /// </summary>
        public bool IsOriginalFormat
        {
            get => isOriginalFormat;
            set => Set(() => IsOriginalFormat, ref isOriginalFormat, value);
        }

        private bool isMP4;
        /// <summary>
        /// MP4
        /// </summary>
        public bool IsMP4
        {
            get => isMP4;
            set => Set(() => IsMP4, ref isMP4, value);
        }

        private bool customCompress;
        /// <summary>
        /// 自定义压缩
        /// </summary>
        public bool CustomCompress
        {
            get => customCompress;
            set => Set(() => CustomCompress, ref customCompress, value);
        }

        private bool deleteSourceFile;
        /// <summary>
        /// 删除原文件
        /// </summary>
        public bool DeleteSourceFile
        {
            get { return deleteSourceFile; }
            set => Set(() => DeleteSourceFile, ref deleteSourceFile, value, false);
        }

        /// <summary>
        /// Only the start, browse-folder and loaded commands are wired here. IsEnabled starts true
        /// so the dialog's controls are usable.
        /// </summary>
        public CompressVideoViewModel()
        {
            IsEnabled = true;
            StartCompressCommand = new RelayCommand(OnStartCompressCommand);
            BrowseTargetFolderCommand = new RelayCommand(OnBrowseTargetFolderCommand);
            LoadedCommand = new RelayCommand(OnLoaded);
        }

        private CompressFormat selectCompressFormat;
        public CompressFormat SelectCompressFormat
        {
            get => selectCompressFormat;
            set
            {
                Set(() => SelectCompressFormat, ref selectCompressFormat, value);
            }
        }



        private CompressFormatModel selectedCompressFormat;
        public CompressFormatModel SelectedCompressFormat
        {
            get => selectedCompressFormat;
            set
            {
                Set(() => SelectedCompressFormat, ref selectedCompressFormat, value);
            }
        }

        private double progress;
        public double Progress
        {
            get => progress;
            set
            {
                Set(() => Progress, ref progress, value, false);
            }
        }

        private bool isProgressBarVisible;
        public bool IsProgressBarVisible
        {
            get => isProgressBarVisible;
            set => Set(() => IsProgressBarVisible, ref isProgressBarVisible, value, false);
        }

        private bool isEnabled;
        public bool IsEnabled
        {
            get => isEnabled;
            set => Set(() => IsEnabled, ref isEnabled, value, false);
        }

        /// <summary>
        /// 点击浏览输出目录
        /// </summary>
        private void OnBrowseTargetFolderCommand()
        {
            // If the folder dialog is cancelled, TargetFolderName keeps its previous value.
            SelectFolderDialog selectFolderDialog = new SelectFolderDialog();
            if (selectFolderDialog.ShowDialog())
            {
                var folderName = selectFolderDialog.Folder;
                TargetFolderName = folderName;
            }
        }

        /// <summary>
        /// 判断是否是VIP
        /// </summary>
        private bool IsVIP => AppManager.Current.Account.User.IsVip;


        /// <summary>
        /// When the dialog is opened with the VideoCompress operation, compression starts as soon
        /// as the view loads. It goes through the same VIP/trial gate as a button click.
        /// </summary>
        public void OnLoaded()
        {
            if (Operation == OperationCommand.VideoCompress)
            {
                StartCompressCommand.Execute(null);
            }
        }

        private void OnStartCompressCommand()
        {
            // PurchaseSource is set before the access check, so it is already in place if the VIP
            // view is shown.
            UserAccountHelper.PurchaseSource = "video_compress";
            //压缩视频按钮点击——开始压缩(type_video_cp_start)
            SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "video_cp_start", RequestId, Help.SettingService.Instance.IsVip);

            // Either a VIP account or an allowed trial starts the job. Otherwise the VIP view is
            // shown and TopMostTool.TopMostWindows is called.
            if (IsVIP || FeatureTrialHelp.IsCanTrial())
            {
                StartVideoCompress();
            }
            else
            {
                UserAccountHelper.ShowVipView("视频压缩", null);
                TopMostTool.TopMostWindows();
            }
        }

        /// <summary>
        /// 开始视频压缩
        /// </summary>
        private void StartVideoCompress()
        {
            // The bar is shown on the UI thread before the background task starts. newFullPath
            // lives outside the task, so the continuation can open the folder of the last file
            // converted.
            IsProgressBarVisible = true;
            int errorConvertCount = 0;
            string newFullPath = string.Empty;
            //启动异步线程
            Task.Factory.StartNew(() =>
            {
                string bitRateCommand = string.Empty;
                // Worked out once for the whole batch. When Resolution equals the localized Key156
                // text, no size option is passed; otherwise "-s 480x320", for example, is added.
                string pixelCommand = LanguageHelper.GetValue("Key156") == Resolution ? string.Empty : "-s " + Resolution;
                // sourceNameLength counts finished files. currentProgress is the percentage
                // reached before the current file starts.
                double sourceNameLength = 0;//用于记录当前进度
                double currentProgress = 0;//第几个文件的进度
                foreach (var item in sourceName)
                {
                    // Item1 tells whether the info could be read. Item2 is the duration, used for
                    // progress. Item3 is the source bitrate, which is scaled and passed with a "k"
                    // suffix.
                    var videoInfo = RunProcess.GetVideoInfo(item);
                    if (videoInfo.Item1)
                    {
                        if (ShrinkFirst)
                        {
                            // With a source bitrate of 2000, ShrinkFirst gives 600k at 320x240,
                            // 1000k at 480x320 and 1200k at any other resolution.
                            if (Resolution == "320x240")
                                bitRateCommand = $"-b:v {(int)(videoInfo.Item3 * 0.3)}k";
                            else if (Resolution == "480x320")
                                bitRateCommand = $"-b:v {(int)(videoInfo.Item3 * 0.5)}k";
                            else
                                bitRateCommand = $"-b:v {(int)(videoInfo.Item3 * 0.6)}k";
                        }
                        else if (ClarityFirst)
                        {
                            // Same as ShrinkFirst except at other resolutions: a source bitrate of
                            // 2000 gives 1600k instead of 1200k.
                            if (Resolution == "320x240")
                                bitRateCommand = $"-b:v {(int)(videoInfo.Item3 * 0.3)}k";
                            else if (Resolution == "480x320")
                                bitRateCommand = $"-b:v {(int)(videoInfo.Item3 * 0.5)}k";
                            else
                                bitRateCommand = $"-b:v {(int)(videoInfo.Item3 * 0.8)}k";
                        }
                        else
                            bitRateCommand = LanguageHelper.GetValue("Key156") == BitRate ? string.Empty : "-b:v " + BitRate + "k";
                        // The handler adds this file's share to the base percentage. With 4 files,
                        // on the second file (base 25) after 30 of 60 seconds: 25 + 30/60*100/4 =
                        // 37.5.
                        RunProcess.Action += (s) =>
                        {
                            // Progress is bound to the UI, so the update runs through the
                            // dispatcher. The null check skips it if the application is gone.
                            Application.Current?.Dispatcher.Invoke(() =>
                            {
                                Progress = currentProgress + Math.Round(s.TotalSeconds / videoInfo.Item2.TotalSeconds * 100 / sourceName.Length, 2);
                            }, DispatcherPriority.Normal);
                        };
                        //设置输出文件名
                        string fileName = Path.GetFileNameWithoutExtension(item);
                        var FileExtension = Path.GetExtension(item);
                        // Output is forced to .mp4 unless the original format is kept.
                        var targetExtension = IsOriginalFormat ? FileExtension : ".mp4";
                        int i = 1;
                        string nameTemplate = $"{fileName}{targetExtension}";
                        newFullPath = Path.Combine(TargetFolderName, nameTemplate);
                        // Avoids overwriting existing files: if clip.mp4 exists, the loop tries
                        // clip(1).mp4, then clip(2).mp4, and so on until a name is free.
                        while (File.Exists(newFullPath))
                        {
                            nameTemplate = $"{fileName}({i}){targetExtension}";
                            newFullPath = Path.Combine(TargetFolderName, nameTemplate);
                            i++;
                        }

                        // The command passes the quoted input, the optional size and bitrate
                        // options, the ultrafast preset and the quoted output. -y lets the encoder
                        // overwrite without prompting.
                        RunProcess.RunFFmpegProcess($"-i \"{item}\" {pixelCommand} {bitRateCommand} -preset ultrafast \"{newFullPath}\" -y", newFullPath);
                        // Clearing the handler after each file stops this file's progress callback
                        // from firing while the next file is converted.
                        RunProcess.Action = null;
                    }
                    else
                    {
                        // Files whose info can't be read are skipped and counted. The continuation
                        // compares the count with the batch size.
                        errorConvertCount++;
                    }
                    // Runs for skipped files too, so the bar still advances. With 4 files it moves
                    // to 25, 50, 75, then 100.
                    currentProgress = Math.Round((++sourceNameLength) / SourceName.Length * 100, 2);
                }
            }).ContinueWith(t =>
            {
                if (t.IsCompleted)
                {
                    // The continuation touches bound properties and creates windows, so all of it
                    // runs on the UI thread.
                    Application.Current?.Dispatcher.Invoke(() =>
                    {
                        IsProgressBarVisible = false;
                        Progress = 0;
                        // The failure tip appears when the task failed or every file was skipped.
                        // If even one file converted, the batch counts as a success.
                        if (t.Exception != null || errorConvertCount == SourceName.Length)
                        {
                            PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("Key159"));
                        }
                        else
                        {
                            // Counts successful batches in the registry. Each success adds one to
                            // the stored value.
                            var usetime = RegistryHelper.GetValue<int>("usetime");
                            RegistryHelper.SetValue("usetime",++usetime);
                            //压缩视频按钮点击——成功(type_video_cp_finish)
                            SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "video_cp_finish", RequestId, Help.SettingService.Instance.IsVip);
                            SendToZenveTor.ReportApprecommendStartEvent("video_compress_finish");
                            // The dialog closes before the feedback window is shown.
                            CloseAction?.Invoke();
                            //每日第一次压缩视频成功 评分
                            if (RegistryHelper.GetValue<bool>("videoCompress_firstScoring",false))
                            {
                                var growinfoWindow = new GrowSuccessInfoWindow();
                                growinfoWindow.ShowGrowSuccessInfo(LanguageHelper.GetValue("Key27"));
                                growinfoWindow.Show();
                            }
                            else
                            {
                                var satisfactionPopupWindow = new SatisfactionPopupWindow();
                                satisfactionPopupWindow.ShowSatisfactionPopup(FunctionType.VideoCompression, LanguageHelper.GetValue("Key27"), LanguageHelper.GetValue("Key164"), "type_video_cp_like");
                                satisfactionPopupWindow.Show();
                            }
                            //判断是否打开文件夹
                            if (SettingService.Instance.IsOpenFolder)
                            {
                                // The /select argument makes Explorer open the folder with the
                                // file newFullPath highlighted.
                                Process.Start("Explorer.exe", $"/select,\"{newFullPath}\"");
                            }
                        }
                    });
                }
            });
        }

        /// <summary>
        /// 保存在原始目录
        /// </summary>
        private void OriginalPathTargetFolderName()
        {
            // Only the first source path counts, and nothing changes for a null or empty
            // selection. A file gives its own directory, so videos\a.mp4 gives videos. A directory
            // gives its parent, and a drive root gives itself. A path that no longer exists leaves
            // the folder unchanged.
            if (ExportOrginalPath && SourceName != null && SourceName.Length > 0)
            {
                string fullPath = SourceName[0];
                if (!string.IsNullOrWhiteSpace(fullPath))
                {
                    if (File.Exists(fullPath))
                    {
                        TargetFolderName = new FileInfo(fullPath).DirectoryName;
                    }
                    else if (Directory.Exists(fullPath))
                    {
                        TargetFolderName = new DirectoryInfo(fullPath).Parent?.FullName ?? fullPath;
                    }
                }
            }
        }
    }
}
