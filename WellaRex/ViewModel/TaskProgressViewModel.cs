/*
 * Runs one archive job behind a progress window and then decides which follow-up window to show.
 * Loaded picks decompression or compression from Operation. Decompression goes through the bundled
 * 7-Zip wrapper. Compression builds a 7-Zip command line and runs 7z.exe on a worker thread,
 * reading progress and errors from its output. Both paths push percentages into Progress on the UI
 * dispatcher and watch IsCancel, which CancelTask sets. A run that ends without cancelling reports
 * analytics and calls SuccessTipInfo; the windows it opens receive CloseApp as a callback.
 */
using EasyPay;
using EasyPay.Utils;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TorlaVex.Analysis;
using WellaRex.Customs;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.SevenZipWarpper;
using WellaRex.Utils;
using WellaRex;
using WellaRex.View;
using WellaRex.Views;
using WellaRex.Views.FilePreview;
using WellaRex.ZipTools;
using SevenZip;
using HandyControl.Controls;
using System.Windows.Interop;
using WellaRex.Common;
using EventBuiredReport.Model;
using WellaRex.Model;
using Application = System.Windows.Application;
using System.Text.RegularExpressions;
using EasyPay.ViewModel;
using HandyControl.Tools.Extension;
using EasyPay.WebView;
using EventBuiredReport;
using EasyPay.ABTest;
using EasyPay.Help;
using WellaRex.UpgradeVersion.Until;

namespace WellaRex.ViewModel
{
    public class TaskProgressViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Read by the decompress path; it must be set before Loaded runs when Operation is a
        /// decompress command.
        /// </summary>
        public UnzipParams UnzipParams { get; set; }
        /// <summary>
        /// Read by the compress path and by GetExportPackageFullPath; it must be set before Loaded
        /// runs when Operation is a compress command.
        /// </summary>
        public CompressParams CompressParams { get; set; }

        /// <summary>
        /// Chooses the task in Loaded, and also decides in CloseApp whether the app may shut down.
        /// </summary>
        public OperationCommand Operation { get; set; }

        /// <summary>
        /// Set only by CancelTask. The decompress wrapper polls it through a callback, and the
        /// compress output handler kills 7z.exe when it sees it. It also stops completion reporting
        /// and the success prompts.
        /// </summary>
        public bool IsCancel { get; set; }

        public bool Result { get; set; }

        private string operationType;
        public string OperationType
        {
            get { return operationType; }
            set { Set(() => OperationType, ref operationType, value); }
        }
        private int progress;
        /// <summary>
        /// Percentage from 0 to 100 taken from the archiver's output. It is only written on the UI
        /// dispatcher.
        /// </summary>
        public int Progress
        {
            get { return progress; }
            set { Set(() => Progress, ref progress, value); }
        }

        public RelayCommand CancelTaskCommand { get; set; }

        /// <summary>
        /// Event names for completion-rate reports: the Ucp name is sent after decompression and
        /// the Cp name after compression.
        /// </summary>
        private readonly string CompletionRate_EventName_Ucp = "e_file_ucp";
        private readonly string CompletionRate_EventName_Cp = "e_file_cp";

        public TaskProgressViewModel()
        {
            CancelTaskCommand = new RelayCommand(CancelTask);
        }

        /// <summary>
        /// Operation values outside both case lists start no task, so the window just stays open.
        /// </summary>
        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);
            switch (Operation)
            {
                case OperationCommand.DesktopDeCompress:
                case OperationCommand.DeCompressTo:
                case OperationCommand.DeCompressHere:
                case OperationCommand.DeCompressToCustom:
                case OperationCommand.UnzipNow:
                case OperationCommand.ModuleDeCompressTo:
                case OperationCommand.PreviewUnzipNow:
                    DoUncompress();
                    break;
                case OperationCommand.Compress:
                case OperationCommand.CompressNow:
                case OperationCommand.ModuleCompress:
                    DoCompress();
                    break;
            }
        }

        /// <summary>
        /// 取消解压
        /// </summary>
        private void CancelTask()
        {
            // The flag is set first so the worker callbacks stop the job. The window is then
            // closed, and CloseApp decides whether the app itself exits.
            IsCancel = true;
            CloseWindowAction?.Invoke(true);
            CloseApp();
        }

        #region 解压任务
        /// <summary>
        /// This is async void, so every exception has to be caught here. If OutPath is empty or the
        /// archive file is missing, nothing runs and no message is shown.
        /// </summary>
        private async void DoUncompress()
        {
            try
            {
                if (!string.IsNullOrEmpty(UnzipParams.OutPath) && File.Exists(UnzipParams.ArchiveFile.FilePath))
                {
                    // The main window is hidden so that only the progress window stays visible
                    // during the job.
                    Application.Current?.MainWindow?.Hide();
                    OperationType = $"{LanguageHelper.GetValue("UnzippingFile")} \"{Path.GetFileName(UnzipParams.ArchiveFile.FilePath)}\"...";
                    // SourceName is used only for the error report inside OpenAsZip. The archive
                    // that is extracted comes from UnzipParams.ArchiveFile.
                    if (await OpenAsZip(UnzipParams.SourceName, UnzipParams.OutPath))
                    {
                        // The progress window closes on success whether or not the job was
                        // cancelled.
                        CloseWindowAction?.Invoke(true);
                        if (!IsCancel)
                        {
                            EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName_Ucp, "file_ucp_finish", UnzipParams.RequestId, SettingService.Instance.IsVip);
                            AnalysisManager.ReportCustomEvent("decompress_finish");
                            SuccessTipInfo(FunctionType.FileUnzip, "unzip_firstScoring", LanguageHelper.GetValue("Key28"), LanguageHelper.GetValue("Key162"), "type_file_ucp_like");
                        }
                        if (SettingService.Instance.IsOpenFolder)
                        {
                            // Builds one output path per archive item. For example, OutPath
                            // "D:\out" and item "a\b.txt" give "D:\out\a\b.txt". An archive with
                            // no items produces an empty array, and the selection step is skipped.
                            var outFilePaths = new string[UnzipParams.ArchiveFile.ArchiveItems.Count];
                            for (int i = 0; i < outFilePaths.Length; i++)
                            {
                                outFilePaths[i] = Path.Combine(UnzipParams.OutPath, UnzipParams.ArchiveFile.ArchiveItems[i].Path);
                            }
                            if (outFilePaths.Count() > 0)
                            {
                                WellaRex.Help.SelectItemsHelper.SelectFileObjects(outFilePaths);
                            }
                        }
                        try
                        {
                            // The source is deleted only after OpenAsZip returned true, and any
                            // failure to delete is ignored.
                            if (UnzipParams.DeleteSourceFile)
                            {
                                File.Delete(UnzipParams.SourceName);
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers failures outside OpenAsZip's own catch, such as a null UnzipParams, and
                // shows them as an alert.
                MessengerInstance.Send(new AlertMessage() { Title = LanguageHelper.GetValue("Key136"), Message = ex.Message });
            }
        }

        /// <summary>
        /// Returns true unless an error callback or a caught exception clears the flag. The wrapper
        /// receives three callbacks: one for progress, one for error lines, and a cancel check that
        /// returns IsCancel.
        /// </summary>
        private async Task<bool> OpenAsZip(string path, string outPath)
        {
            bool sucess = true;
            try
            {
                await SevenZipWarpper.SevenZip.TryDecompress(UnzipParams.ArchiveFile, UnzipParams.OutPath, (info) =>
                {
                    Application.Current?.Dispatcher.Invoke(() =>
                    {
                        if (info.Percent.HasValue)
                        {
                            // Output without a percent leaves the last value in place.
                            Progress = info.Percent.GetValueOrDefault();
                        }
                    });
                }, (error) =>
                {
                    // Wrong-password lines do not fail the run here. Any other error line marks
                    // failure, closes the window, and shows the message on the UI thread.
                    if (!error.StartsWith(SevenZipOutputText.WRONG_PASSWORD_WITH_ITEM) && !error.Contains(SevenZipOutputText.WRONG_PASSWORD_IN_ENCRYPTED_ITEM))
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            sucess = false;
                            CloseWindowAction?.Invoke(true);
                            PromptInfoWindow.Instance.ShowTipInfo("这个压缩文件格式未知或者数据已经被损坏：\r\n" + error, 5);
                        });
                    }
                    // Every error line is reported, including wrong-password lines.
                    AnalysisManager.ReportFormalException(new System.Exception("7z命令行解压输出错误：" + error));
                }, () => IsCancel, null);
            }
            catch (Exception ex)
            {
                TopMostTool.TopMostWindows();
                // One HResult shows the permissions tip and fails. Another shows the
                // corrupted-file tip and succeeds only when outPath already holds any file or
                // folder. Every other exception shows an alert and fails.
                if (ex.HResult == -2147024891)
                {
                    PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("InsufficientPermissions"), 2);
                    sucess = false;
                }
                else if (ex.HResult == -2146233088)
                {
                    PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("FileCorrupted"), 2);
                    sucess = false;
                    if (Directory.GetFiles(outPath).Count() > 0 || Directory.GetDirectories(outPath).Count() > 0)
                    {
                        sucess = true;
                    }
                }
                else
                {
                    MessengerInstance.Send(new AlertMessage() { Title = LanguageHelper.GetValue("Key136"), Message = ex.Message });
                    sucess = false;
                }
                // Every caught exception is reported with the archive path and its HResult,
                // whichever branch ran.
                EventBuiredReport.SendToZenveTor.ReportUnzipErrorCustomEvent(path, ex.HResult, ex.Message, SettingService.Instance.IsVip);
            }
            return sucess;
        }
        #endregion

        #region 压缩任务

        /// <summary>
        /// Builds the command, runs it, and then either handles success or, on failure, deletes the
        /// partial output after a cancel or shows the archiver's error text.
        /// </summary>
        private async void DoCompress()
        {
            try
            {
                Application.Current?.MainWindow?.Hide();
                string outFullPath = string.Empty;
                // outFullPath is filled through ref. It stays empty when there is no format or no
                // source, and the command is then empty as well.
                string machineLanguageArguments = GetCommandLineParam(ref outFullPath);
                var result = await CommandLineCompress(machineLanguageArguments, (number) =>
                {
                    Application.Current?.Dispatcher.Invoke(() =>
                    {
                        Progress = number;
                    });
                });

                if (result.Item1)
                {
                    CloseWindowAction?.Invoke(true);
                    if (SettingService.Instance.IsOpenFolder)
                    {
                        // For split archives the first volume is selected. For example, "D:\x.zip"
                        // becomes "D:\x.zip.001".
                        if (long.TryParse(CompressParams.VolumeSizeText, out long r) && r > 0)
                        {
                            outFullPath += ".001";
                        }
                        // The /select switch opens Explorer with the file highlighted.
                        Process.Start("explorer.exe", $"/select,\"{outFullPath}\"");
                    }
                    if (!IsCancel)
                    {
                        EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName_Cp, "file_cp_finish", CompressParams.RequestId, SettingService.Instance.IsVip);
                        // Records the format name, the level, and whether a password was set. The
                        // password itself is never sent.
                        var analysisParameters = new Dictionary<string, object>
                        {
                            { "compress_format",CompressParams.CompressFormat?.Name},
                            { "compress_level", CompressParams.CompressLevel?.Level },
                            { "exist_password", !string.IsNullOrEmpty(CompressParams.Password) }
                        };
                        AnalysisManager.ReportCustomEvent("compress_finish", analysisParameters.ToList());
                        SuccessTipInfo(FunctionType.FileCompression, "compress_firstScoring", LanguageHelper.GetValue("Key27"), LanguageHelper.GetValue("Key161"), "type_file_cp_like");
                    }
                }
                else
                {
                    // Without the "Everything is Ok" line this branch runs. A cancelled run
                    // removes the partly written archive. Otherwise the collected WARNING/ERROR
                    // text is shown.
                    if (IsCancel)
                    {
                        try
                        {
                            if (File.Exists(outFullPath))
                            {
                                File.Delete(outFullPath);
                            }
                        }
                        catch (Exception) { }
                    }
                    else
                    {
                        PromptInfoWindow.Instance.ShowTipInfo(result.Item2.Trim(), 2);
                    }
                }
            }
            catch (Exception ex)
            {
                // MessageBox.Show takes the text first and the caption second, so the exception
                // message appears as the text.
                System.Windows.MessageBox.Show(ex.Message, LanguageHelper.GetValue("Key136"));
            }
        }

        /// <summary>
        /// 获得压缩文件命令参数
        /// </summary>
        /// <returns></returns>
        private string GetCommandLineParam(ref string outPath)
        {
            // Needs a format and at least one source. Otherwise it returns an empty string and
            // leaves outPath unchanged.
            if (CompressParams.CompressFormat != null && CompressParams.SourceName.Count() > 0)
            {
                // The join plus the outer quotes in the command gives each path its own quotes.
                // For example, sources a and b become "a" "b".
                string inPaths = string.Join("\" \"", CompressParams.SourceName);
                outPath = GetExportPackageFullPath();
                string methodTypeStr = CompressParams.CompressFormat.Name;
                // Maps short format names to the type names the archiver accepts after -t.
                if (methodTypeStr == "bz2")
                {
                    methodTypeStr = "bzip2";
                }
                else if (methodTypeStr == "gz")
                {
                    methodTypeStr = "gzip";
                }
                // a adds to an archive, -t sets the type, and -y answers yes to every prompt.
                // -bsp1, -bse1 and -bso1 send progress, errors and messages to stdout, which is
                // the only stream parsed. -mmt12 sets the thread count.
                string command = $"a -t{methodTypeStr} \"{outPath}\" \"{inPaths}\" -y -bsp1 -bse1 -bso1 -mmt12";
                if (long.TryParse(CompressParams.VolumeSizeText, out long volumeSize) && volumeSize > 0)
                {
                    // For example, text "100" with a unit "m" appends " -v100m". Zero, negative or
                    // non-integer text adds no split.
                    command = command + $" -v{volumeSize}{CompressParams.VolumeUnitModel.VolumeUnit}";//分割 -v
                }
                if (CompressParams.CompressLevel != null)
                {
                    command = command + $" -mx{CompressParams.CompressLevel.Level}";//压缩等级 -mx
                }
                if (!string.IsNullOrEmpty(CompressParams.Password))//压缩密码
                {
                    // The password is wrapped in quotes so spaces stay inside one argument. 7-Zip
                    // reads a double quote there only as quoting, so a password holding one is
                    // left out, and CommandLineCompress writes it to 7-Zip's standard input.
                    command = command + (CompressParams.Password.Contains('"') ? " -p" : " -p\"" + CompressParams.Password + "\"");
                }
                if (CompressParams.DeleteSourceFile)
                {
                    // -sdel makes the archiver delete the source files after adding them.
                    command = command + " -sdel";
                }
                return command;
            }
            return string.Empty;
        }

        /// <summary>
        /// Runs 7z.exe on a thread-pool thread and returns (success, collected error text). Success
        /// is true only if the exact line "Everything is Ok" appears.
        /// </summary>
        private async Task<Tuple<bool, string>> CommandLineCompress(string command, Action<int> onProgress)
        {
            return await Task.Run(() =>
            {
                bool findSystemErrorMessage = false;
                bool success = false;
                string errorMessage = string.Empty;
                Regex REX_SevenZipStatus = new Regex("(?<p>[0-9]+)%");
                using (Process process = new Process())
                {
                    process.StartInfo = Create7zStartInfo(command);
                    process.OutputDataReceived += new DataReceivedEventHandler((sender, e) =>
                    {
                        // All parsing sits inside this check, so with a null onProgress no line is
                        // read and success stays false.
                        if (onProgress != null)
                        {
                            // Cancellation is checked only when an output line arrives. Kill
                            // failures, such as the process having already exited, are ignored.
                            if (IsCancel)
                            {
                                try
                                {
                                    process.Kill();
                                }
                                catch (Exception) { }
                            }
                            // Takes the first digits before a percent sign. For example, " 42% 3 +
                            // a.txt" reports 42.
                            Match match = REX_SevenZipStatus.Match(e.Data ?? "");
                            if (match != null && match.Success)
                            {
                                int value = int.Parse(match.Groups["p"].Value);
                                onProgress(value);
                            }

                            if (!string.IsNullOrEmpty(e.Data))
                            {
                                Console.WriteLine(e.Data);
                                // The line after "System ERROR:" carries the actual message, so
                                // that one line is captured and the flag is cleared.
                                if (findSystemErrorMessage)
                                {
                                    errorMessage += e.Data + Environment.NewLine;
                                    findSystemErrorMessage = false;
                                }
                                if (e.Data == "Everything is Ok")
                                {
                                    success = true;
                                }
                                else if (e.Data.StartsWith("WARNING: ") || e.Data.StartsWith("ERROR: ") || e.Data.StartsWith("ERRORS: "))
                                {
                                    errorMessage += e.Data + Environment.NewLine;//send back string to caller
                                }
                                else if (e.Data.StartsWith("System ERROR:"))
                                {
                                    findSystemErrorMessage = true;
                                }
                            }
                        }
                    });
                    process.Start();
                    // A bare -p makes 7-Zip ask for the password on standard input.
                    if (CompressParams.Password?.Contains('"') == true)
                    {
                        process.StandardInput.WriteLine(CompressParams.Password);
                    }
                    process.BeginOutputReadLine();
                    // The parameterless WaitForExit also waits until redirected output has been
                    // read to the end, so success and errorMessage are final when returned.
                    process.WaitForExit();

                    return new Tuple<bool, string>(success, errorMessage);
                }
            });

        }

        /// <summary>
        /// The exe is located relative to the application base folder. UseShellExecute must be
        /// false for the output redirection to work.
        /// </summary>
        private ProcessStartInfo Create7zStartInfo(string arguments)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo()
            {
                FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"SevenZipWarpper\x64\7z.exe"),
                WindowStyle = ProcessWindowStyle.Hidden,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                Arguments = arguments
            };

            return processStartInfo;
        }

        /// <summary>
        /// Derives the archive name from the first source. For files the extension is dropped,
        /// except that .xz, .bz2 and .gz names are kept whole: "doc.txt" gives "doc" and "x.tar.gz"
        /// stays "x.tar.gz". Folders use their own name. If the first source is neither a file nor
        /// a folder, the name is empty. Returns null when there is no first source.
        /// </summary>
        public string GetExportPackageFullPath()
        {
            string fileName = string.Empty;
            if (CompressParams.SourceName?.Length > 0 && !string.IsNullOrEmpty(CompressParams.SourceName[0]))
            {
                var sourceFirstName = CompressParams.SourceName[0];
                if (File.Exists(sourceFirstName))
                {
                    var extension = Path.GetExtension(sourceFirstName);
                    if (extension == ".xz" || extension == ".bz2" || extension == ".gz")
                    {
                        fileName = Path.GetFileName(sourceFirstName);
                    }
                    else
                    {
                        fileName = Path.GetFileNameWithoutExtension(sourceFirstName);
                    }
                }
                else if (Directory.Exists(sourceFirstName))
                {
                    fileName = new DirectoryInfo(sourceFirstName).Name;
                }
                // The combined path and the ".<format>" extension are handed to
                // DuplicateNameVerify, and its result is the output path.
                return FileInfoHelper.DuplicateNameVerify(Path.Combine(CompressParams.OutPath, fileName), $".{CompressParams.CompressFormat.Name}");
            }
            return null;
        }

        /// <summary>
        /// 满足评分条件后弹出成功信息
        /// </summary>
        private async void SuccessTipInfo(FunctionType functionType, string scoreKey, string msg, string describle, string functionName)
        {
            // Counts completed jobs in the registry and stores the current time. The counter is
            // already incremented when the store check below reads it.
            var useTime = RegistryValueHelper.GetIntKeyValue("usetime");
            RegistryValueHelper.SetKeyValue("usetime", (++useTime).ToString());
            UserConfigureHelper.SetRegistryKey("last_use_time", DateTime.Now.ToString());
            var tag = UserConfigureHelper.GetRegistryKeyValue(scoreKey);
            // A missing or unparsable flag counts as false.
            bool.TryParse(tag?.ToString(), out bool result);
            // In group B of the renewal test, LY or LYOnline users whose VIP is about to expire
            // see the renewal window, and no other prompt is shown.
            if (ABTestInfo.CurrentEvritraLYRenewTest == EvritraLYRenewTest.B)
            {
                #region VIP到期
                if (IsVipExpiresWithSevenDay(out var expiresDate))
                {
                    if (EasyPay.UserAccountHelper.CurrentPlatform == EasyPay.Enums.DataServicesPlatform.LY || EasyPay.UserAccountHelper.CurrentPlatform == EasyPay.Enums.DataServicesPlatform.LYOnline)
                    {
                        var wnd = new VipRenewalWindow(expiresDate, CloseApp);
                        wnd.Show();
                        return;
                    }
                }
                #endregion
            }
            #region 去应用商店评分
            // The store rating needs an installed store and no more than 3 completions. canAskRating adds
            // that the user is not VIP and go_store_rate is unset. The rating dialog also needs a
            // listed platform and group B of the comment experiment.
            bool isGoStore = EvritraStoreHelp.IsInstallStore() && RegistryValueHelper.GetIntKeyValue("usetime") <= 3;
            bool canAskRating = isGoStore && !SettingService.Instance.IsVip && string.IsNullOrEmpty(UserConfigureHelper.GetRegistryKeyValue("go_store_rate")?.ToString());
            if (canAskRating && (EasyPay.UserAccountHelper.CurrentPlatform == EasyPay.Enums.DataServicesPlatform.FreeUser || EasyPay.UserAccountHelper.CurrentPlatform == EasyPay.Enums.DataServicesPlatform.MobaUser || EasyPay.UserAccountHelper.CurrentPlatform == EasyPay.Enums.DataServicesPlatform.LY || EasyPay.UserAccountHelper.CurrentPlatform == EasyPay.Enums.DataServicesPlatform.LYOnline) && ABTestInfo.CurrentUseCommentExperiment == UseCommentExperiment.B)
            {
                TopMostTool.TopMostWindows();
                await Task.Delay(200);
                // The score dialog opens in the "Main" container with the VIP reward turned off.
                // The success window opened next gets no CloseApp callback.
                var dlg = Dialog.Show(new UserScoreControl(), "Main");
                dlg.Initialize<UserScoreViewModel>((x) =>
                {
                    x.IsCanReceiveVip = false;
                });
                dlg.GetResultAsync<bool>();
                var successInfoWindow = new GrowSuccessInfoWindow();
                successInfoWindow.ShowGrowSuccessInfo(msg);
                successInfoWindow.Show();
                return;
            }
            #endregion
            #region 提示无广告权益
            // When the scoreKey flag is true, only the success message is shown. Otherwise the
            // satisfaction popup opens. Both get CloseApp.
            if (result)
            {
                var successInfoWindow = new GrowSuccessInfoWindow();
                successInfoWindow.ShowGrowSuccessInfo(msg, CloseApp);
                successInfoWindow.Show();
            }
            #endregion
            #region 恰逢功能使用
            else
            {
                var window = new SatisfactionPopupWindow();
                window.ShowSatisfactionPopup(functionType, msg, describle, functionName, CloseApp);
                window.Show();
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Passed as a callback to the follow-up windows and called by CancelTask. CompressNow and
        /// UnzipNow only bring windows to the front. Other operations keep the app alive while the
        /// main window contains an UnsatisfiedView, and shut it down only when no TaskProgressView
        /// window remains.
        /// </summary>
        private void CloseApp()
        {
            //进度条界面就不关闭我的窗口了
            if (Operation == OperationCommand.CompressNow || Operation == OperationCommand.UnzipNow)
            {
                TopMostTool.TopMostWindows();
            }
            else
            {

                if (Application.Current != null)
                {
                    var mainWindow = Application.Current.MainWindow;
                    if (mainWindow != null)
                    {
                        if (EasyPay.Tool.UIChildFinder.FindVisualChild<UnsatisfiedView>(mainWindow) != null)
                        {
                            TopMostTool.TopMostWindows();
                            return;
                        }
                        if (Application.Current.Windows.OfType<TaskProgressView>().Count() == 0)
                        {
                            Application.Current?.Shutdown();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For LYOnline, a VIP LY account replaces the default user. Returns true when the user is
        /// VIP, ExpiredDate parses, the current time is within six days before expiry and not past
        /// it, and "noremind_vip_upgrade" is not true. For example, an expiry at noon on day 10
        /// gives true from noon on day 4 until just before noon on day 10.
        /// </summary>
        private bool IsVipExpiresWithSevenDay(out DateTime expirationDate)
        {
            var user = UserAccountHelper.DefaultAccount.User;
            if (UserAccountHelper.CurrentPlatform == EasyPay.Enums.DataServicesPlatform.LYOnline)
            {
                if (UserAccountHelper.DefaultAccount.LYAccount!=null && UserAccountHelper.DefaultAccount.LYAccount.IsVIP)
                {
                    user = UserAccountHelper.DefaultAccount.LYAccount;
                }
            }
            // Gives the out value a default, since the condition can stop before TryParse writes
            // it.
            expirationDate = DateTime.MinValue;
            bool.TryParse(UserConfigureHelper.GetRegistryKeyValue("noremind_vip_upgrade")?.ToString(), out bool noRemindVipUpgrade);
            if (user != null && user.IsVIP && DateTime.TryParse(user.ExpiredDate, out expirationDate) && expirationDate.AddDays(-6) <= DateTime.Now && DateTime.Now < expirationDate&& !noRemindVipUpgrade)
            {
                return true;
            }
            return false;
        }
    }
}
