/*
 * Runs one extract or compress job when its progress window loads, picking the path from the
 * Operation value that the caller sets along with UnzipParams or CompressParams. Extraction goes
 * through the SevenZip wrapper with callbacks that push percentages onto the UI thread.
 * Compression builds a command line for the bundled 7z.exe and parses its standard output for
 * percentages, errors and the final success line. Both paths share IsCancel: the cancel command
 * sets it, closes the window and calls CloseApp, and the running job checks it to stop. On success
 * the window closes, the output is selected when the open-folder setting is on, usage events are
 * reported, and SuccessTipInfo counts the use and shows a rating dialog or a success popup; some
 * popups end by calling CloseApp, which shuts down once no progress windows remain.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Data;
using HandyControl.Tools;
using HandyControl.Tools.Extension;
using WellaRex.Common;
using WellaRex.Common.Helper;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.SevenZipWarpper;
using WellaRex.UpgradeVersion.Tool;
using WellaRex.UpgradeVersion.Until;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.Views;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

namespace WellaRex.ViewModel
{
    /// <summary>
    /// 进度窗口的视图模型
    /// </summary>
    public class TaskProgressViewModel : WindowViewModelBase
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        private string operationType;

        /// <summary>
        /// 进度
        /// </summary>
        private int progress;

        /// <summary>
        /// 解压缩参数
        /// </summary>
        public UnzipParams UnzipParams { get; set; }

        /// <summary>
        /// 压缩参数
        /// </summary>
        public CompressParams CompressParams { get; set; }

        /// <summary>
        /// 操作命令
        /// </summary>
        public OperationCommand Operation { get; set; }

        /// <summary>
        /// 用户是否取消此次操作命令
        /// </summary>
        public bool IsCancel { get; set; }

        /// <summary>
        /// 操作执行的结果
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public string OperationType
        {
            get { return operationType; }
            set { Set(ref operationType, value); }
        }

        /// <summary>
        /// 进度
        /// </summary>
        public int Progress
        {
            get { return progress; }
            // Both job paths set this only through Dispatcher.Invoke, so the change notification
            // is raised on the UI thread even though the percentages come from background work.
            set { Set(ref progress, value); }
        }

        /// <summary>
        /// 取消正在执行的操作命令
        /// </summary>
        public RelayCommand CancelTaskCommand { get; set; }

        #region 4.26 - 埋点上报消息

        /// <summary>
        /// 文件解压完成率
        /// </summary>
        private readonly string CompletionRate_EventName_Ucp = "e_file_ucp";

        /// <summary>
        /// 文件压缩完成率
        /// </summary>
        private readonly string CompletionRate_EventName_Cp = "e_file_cp";

        #endregion

        /// <summary>
        /// 初始化命令
        /// </summary>
        public TaskProgressViewModel()
        {
            // 初始化取消任务命令
            CancelTaskCommand = new RelayCommand(CancelTask);

        }

        /// <summary>
        /// 窗口加载完成执行相应的操作命令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);
            // Operation is set by the caller before the window loads. A value not listed here
            // starts no job and leaves the window open.
            switch (Operation)
            {
                // 解压文件命令
                case OperationCommand.DesktopDeCompress:
                case OperationCommand.DeCompressTo:
                case OperationCommand.DeCompressHere:
                case OperationCommand.DeCompressToCustom:
                case OperationCommand.UnzipNow:
                case OperationCommand.ModuleDeCompressTo:
                case OperationCommand.PreviewUnzipNow:
                    DoUncompress();
                    break;

                // 压缩文件命令
                case OperationCommand.Compress:
                case OperationCommand.CompressNow:
                case OperationCommand.ModuleCompress:
                    DoCompress();
                    break;
            }
        }

        /// <summary>
        /// 取消正在执行的任务 - 用户主动取消操作
        /// </summary>
        private void CancelTask()
        {
            // The flag is set before anything closes so the running job sees it. Extraction polls
            // it through the delegate given to TryDecompress, and compression checks it on each
            // output line and kills 7z. The completion code also reads it to skip reports and the
            // rating flow.
            IsCancel = true;
            CloseWindowAction?.Invoke(true);

            // 如果是直接取消压缩文件的进度窗体，退出压缩程序
            CloseApp();
        }

        #region 解压文件程序逻辑

        /// <summary>
        /// 执行解压操作命令
        /// </summary>
        private async void DoUncompress()
        {
            try
            {
                // Without an output path or an existing archive the method returns silently,
                // before the main window is hidden or any label is set.
                if (string.IsNullOrEmpty(UnzipParams.OutPath)) return;
                if (File.Exists(UnzipParams.ArchiveFile.FilePath) == false) { return; }
                if (Application.Current?.MainWindow!=null)
                {
                    Application.Current?.MainWindow.Hide();
                }
                // For an archive named a.zip the label becomes the localized prefix, a space, and
                // "a.zip" followed by three dots.
                OperationType = LanguageHelper.GetValue("UnzippingFile") + " \"" + Path.GetFileName(UnzipParams.ArchiveFile.FilePath) + "\"...";
                // 解压缩文件代码逻辑
                bool sucuess = await OpenAsZip(UnzipParams.SourceName, UnzipParams.OutPath);
                if (sucuess)
                {
                    CloseWindowAction?.Invoke(true);

                    // After a cancel, the window is already closed and the reports and rating flow
                    // are skipped. The folder selection and source deletion below do not check the
                    // flag.
                    if (IsCancel == false)
                    {                        

                        // 4.26 - 发送压缩文件完成进度数据   
                        EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName_Ucp, "file_ucp_finish", UnzipParams.RequestId, SettingService.Instance.IsVip);

                        // 4.26 - 上报解压总量埋点
                        EventBuiredReport.SendToZenveTor.ReportUsageCount("decompress_finish");
                        // SuccessTipInfo is async void, so it runs on without being awaited and
                        // its exceptions do not reach the catch below.
                        SuccessTipInfo(FunctionType.FileUnzip, "unzip_firstScoring", LanguageHelper.GetValue("Key28"), LanguageHelper.GetValue("Key162"), "type_file_ucp_like");
                    }

                    if (SettingService.Instance.IsOpenFolder == true)
                    {
                        // One absolute path is built per archive entry by joining OutPath with the
                        // entry's relative Path. For OutPath C:\out and entry docs\a.txt this
                        // gives C:\out\docs\a.txt.
                        string[] pathArray = new string[UnzipParams.ArchiveFile.ArchiveItems.Count];
                        for (int i = 0; i < pathArray.Length; i++)
                        {
                            pathArray[i] = Path.Combine(UnzipParams.OutPath, UnzipParams.ArchiveFile.ArchiveItems[i].Path);
                        }
                        if (pathArray.Count() > 0)
                        {
                            SelectItemsHelper.SelectFileObjects(pathArray);

                        }
                    }

                    // 如果是从预览压缩包窗体触发的解压，需要删除源压缩包文件
                    try
                    {
                        // Any failure deleting the source is swallowed, so a locked archive does
                        // not turn a finished extraction into an error alert.
                        if (UnzipParams.DeleteSourceFile)
                        {
                            File.Delete(UnzipParams.SourceName);
                        }
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception ex)
            {
                // Failures outside OpenAsZip end here as an alert sent through the messenger. This
                // includes a null UnzipParams or ArchiveFile.
                MessengerInstance.Send(new AlertMessage { Title = LanguageHelper.GetValue("Key136"), Message = ex.Message });
            }
        }

        /// <summary>
        /// 解压缩文件代码逻辑
        /// </summary>
        /// <param name="path"></param>
        private async Task<bool> OpenAsZip(string path , string outPath)
        {
            // Starts as true; only the error callback and the exception branches below change it.
            bool sucess = true;
            try
            {
                await SevenZip.TryDecompress(UnzipParams.ArchiveFile, UnzipParams.OutPath, info =>
                {
                    // Invoke moves the progress update onto the UI thread and blocks the callback
                    // until it is applied.
                    Application.Current?.Dispatcher.Invoke(() =>
                    {
                        // Percent is matched only when it holds an int, so progress reports
                        // without a percentage leave the bar unchanged.
                        if (info.Percent is int value) Progress = value;
                    });
                }, error =>
                {
                    // Errors with this prefix are ignored here, so they neither mark failure nor
                    // close the window.
                    if (error.StartsWith("ERROR: Wrong password : "))
                        return;

                    // Any other error marks failure, closes the progress window and shows the
                    // error text in a tip. Because sucess is captured by the lambda, the value
                    // returned below reflects this.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        sucess = false;
                        CloseWindowAction?.Invoke(true);
                        PromptInfoWindow.Instance.ShowTipInfo($"这个压缩文件格式未知或者数据已经被损坏：\r\n{error}");
                    });
                }, () => IsCancel);
            }
            catch (Exception ex)
            {
                // Windows are raised to the top first so that the tip shown by each branch is
                // visible.
                TopMostTool.TopMostWindows();
                // 当文件夹解压到的目标文件夹没有权限时，会返回拒绝访问
                if(ex.HResult == -2147024891)
                {
                    PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("InsufficientPermissions"), 2);
                    sucess = false;
                }
                // 解压损坏的压缩文件时，在C#程序中会返回Cannot access closed file
                else if(ex.HResult == -2146233088)
                {
                    PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("FileCorrupted"), 2);
                    sucess = false;
                    // In this branch the result is set to true when outPath holds at least one
                    // file or folder, so partial output is still selected and reported. If outPath
                    // does not exist, GetFiles throws out of this catch into the alert in
                    // DoUncompress.
                    if (Directory.GetFiles(outPath).Count() > 0 || Directory.GetDirectories(outPath).Count() > 0)
                    {
                        sucess = true; 
                    }
                }
                else
                {
                    // Any other exception is shown as an alert and treated as failure. Every
                    // branch then falls through to the error report below.
                    MessengerInstance.Send(new AlertMessage { Title = LanguageHelper.GetValue("Key136"), Message = ex.Message });
                    sucess = false;
                }

                // 4.28 - 上报出错的埋点
                EventBuiredReport.SendToZenveTor.ReportUnzipErrorCustomEvent(path, ex.HResult, ex.Message, SettingService.Instance.IsVip);
            }

            return sucess;
        }

        #endregion

        #region 压缩文件程序逻辑

        /// <summary>
        /// 执行压缩操作命令
        /// </summary>
        private async void DoCompress()
        {
            try
            {                
                if (Application.Current?.MainWindow != null)
                {
                    // The main window is hidden so only the progress window is visible while 7z
                    // runs.
                    Application.Current.MainWindow.Hide();
                }

                // 压缩文件操作命令
                string outFullPath = string.Empty;
                // The output path comes back through the ref argument. With no format or no
                // sources the command is empty and outFullPath stays empty.
                string command = GetCommandLineParam(ref outFullPath);
                // Progress numbers arrive on a pool thread from the 7z output handler and are
                // pushed to the UI thread.
                Tuple<bool, string> result = await CommandLineCompress(command, number =>
                {
                    Application.Current?.Dispatcher.Invoke(() =>
                    {
                        Progress = number;
                    });
                });
                // Item1 is true only when 7z printed the exact line Everything is Ok, so a killed
                // process always lands in the else branch.
                if (result.Item1)
                {
                    CloseWindowAction?.Invoke(true);
                    if (SettingService.Instance.IsOpenFolder)
                    {
                        // 如果是分卷选其中一个文件，那么要在文件名加上
                        if (long.TryParse(CompressParams.VolumeSizeText, out long result1) && result1 > 0)
                        {
                            // When the volume size text parses as a whole number above zero, the first volume's
                            // name is selected instead; for example C:\out\a.7z becomes
                            // C:\out\a.7z.001.
                            outFullPath += ".001";
                        }
                        // The /select switch makes Explorer open the containing folder with the
                        // archive highlighted.
                        Process.Start("explorer.exe", string.Format("/select,\"{0}\"", outFullPath));

                    }

                    if (IsCancel == false)
                    {
                        // 4.26 - 发送压缩文件完成进度数据   
                        EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName_Cp, "file_cp_finish", CompressParams.RequestId, SettingService.Instance.IsVip);

                        // 上报压缩完成事件
                        Torlavex.AppBase.AppManager.Current.Analysis.SendEvent(new Torlavex.Analysis.Models.CustomEventData
                        {
                            EventName = "compress_finish",
                            Params = new Torlavex.Analysis.Models.CustomEventParams
                            {
                                ["compress_format"] = CompressParams.CompressFormat?.Name,
                                ["compress_level"] = CompressParams.CompressLevel?.Level,
                                ["exist_password"] = !string.IsNullOrEmpty(CompressParams.Password),
                            }
                        });

                        // Compression passes its own scoring key and localized messages into the
                        // shared success flow.
                        SuccessTipInfo(FunctionType.FileCompression, "compress_firstScoring", LanguageHelper.GetValue("Key27"), LanguageHelper.GetValue("Key161"), "type_file_cp_like");
                    }
                }
                else
                {
                    // 用户如果取消了压缩操作，需要删除掉已经存在的压缩包
                    if (IsCancel)
                    {
                        try
                        {
                            // The partial archive is removed on cancel, and delete errors are
                            // ignored. CancelTask has already closed the window.
                            if (File.Exists(outFullPath)) File.Delete(outFullPath);
                        }
                        catch (Exception) { }
                    }
                    else
                    {
                        CloseWindowAction?.Invoke(true);
                        // Item2 holds the collected WARNING and ERROR lines and the lines
                        // following System ERROR, each ending in a newline; Trim drops the last
                        // one.
                        PromptInfoWindow.Instance.ShowTipInfo(result.Item2.Trim(), 2);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, LanguageHelper.GetValue("Key136"));
            }
        }

        /// <summary>
        /// 输出压缩操作的命令行参数
        /// </summary>
        /// <returns></returns>
        private string GetCommandLineParam(ref string outPath)
        {
            // Both a format and at least one source are required. Otherwise an empty command is
            // returned and outPath is left untouched.
            if (CompressParams.CompressFormat != null && CompressParams.SourceName.Count() > 0)
            {
                // Joining with quote-space-quote and then wrapping the result in quotes quotes
                // each source separately; sources C:\x and C:\y become "C:\x" "C:\y".
                string sourceName = string.Join("\" \"", CompressParams.SourceName);

                outPath = GetExportPackageFullPath();
                string format = CompressParams.CompressFormat.Name;
                // The short names bz2 and gz are mapped to the type names 7z expects for -t; every
                // other name passes unchanged.
                if (format == "bz2") format = "bzip2";
                else if (format == "gz") format = "gzip";
                // The command is built from these switches. a adds to an archive of the given
                // type, and -y answers yes to prompts. -bsp1, -bse1 and -bso1 send progress, error
                // and normal output all to stdout, so the single output handler sees them. -mmt12
                // sets the thread count.
                string command = $"a -t{format} \"{outPath}\" \"{sourceName}\" -y -bsp1 -bse1 -bso1 -mmt12";

                // 如果设置了使用分卷，那么添加对应的分页参数
                if (long.TryParse(CompressParams.VolumeSizeText, out long result1) && result1 > 0)
                {
                    // Only a whole number above zero adds the volume switch. For text 100 it
                    // appends -v100 followed by the selected unit string.
                    command += $" -v{result1}{CompressParams.VolumeUnitModel.VolumeUnit}";
                }

                // 设置压缩级别
                if (CompressParams.CompressLevel != null)
                {
                    command += $" -mx{CompressParams.CompressLevel.Level}";
                }

                // 设置密码
                if (!string.IsNullOrEmpty(CompressParams.Password))
                {
                    // The password is wrapped in double quotes so that spaces in it stay inside
                    // one argument. 7-Zip reads a double quote there only as quoting, so a
                    // password holding one is left out and written to 7-Zip's standard input.
                    command += CompressParams.Password.Contains('"') ? " -p" : " -p\"" + CompressParams.Password + "\"";
                }

                // 压缩文件完成后要删除源文件
                if (CompressParams.DeleteSourceFile)
                {
                    // -sdel tells 7z to delete the source files once they are added.
                    command += " -sdel";
                }

                return command;
            }
            else return string.Empty;
        }

        /// <summary>
        /// 获取压缩操作的代码逻辑
        /// </summary>
        /// <param name="command"></param>
        /// <param name="onProgress"></param>
        /// <returns></returns>
        private async Task<Tuple<bool, string>> CommandLineCompress(string command, Action<int> onProgress)
        {
            // The whole process runs on a pool thread so the UI thread stays free. The result
            // pairs the success flag with the collected error text.
            return await Task.Run(() =>
            {
                // This flag carries state between lines: a System ERROR line arms it, and the next
                // non-empty line is taken as the error message.
                bool findSystemErrorMessage = false;
                bool success = false;
                string errorMessage = string.Empty;
                // Captures the digits before a percent sign; a progress line such as 42% 3 +
                // file.txt yields 42.
                Regex REX_SevenZipStatus = new Regex($"(?<p>[0-9]+)%");
                using (Process process = new Process())
                {
                    process.StartInfo = Create7zStartInfo(command);
                    process.OutputDataReceived += (sender, e) =>
                    {
                        Console.WriteLine("7z输出信息:" + e.Data);
                        // All parsing sits inside this check, so without a progress callback
                        // success stays false. DoCompress always supplies one.
                        if (onProgress != null)
                        {
                            // 如果用户点击了取消按钮，那么取消操作
                            if (IsCancel)
                            {
                                try
                                {
                                    process.Kill();
                                }
                                catch (Exception) { }
                            }
                            // e.Data is null when the stream closes, so an empty string is matched
                            // instead.
                            Match match = REX_SevenZipStatus.Match(e.Data ?? "");
                            if (match != null && match.Success)
                            {
                                int p = int.Parse(match.Groups["p"].Value);
                                onProgress(p);
                            }
                            if (!string.IsNullOrEmpty(e.Data))
                            {
                                Console.WriteLine(e.Data);
                                // This check comes before the one that arms the flag, so the line
                                // after System ERROR is captured rather than the marker line
                                // itself.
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
                                    errorMessage += e.Data + Environment.NewLine;
                                }
                                else if (e.Data.StartsWith("System ERROR:"))
                                {
                                    findSystemErrorMessage = true;
                                }
                            }
                        }
                    };
                    process.Start();
                    // A bare -p makes 7-Zip ask for the password on standard input.
                    if (CompressParams.Password?.Contains('"') == true)
                    {
                        process.StandardInput.WriteLine(CompressParams.Password);
                    }
                    process.BeginOutputReadLine();
                    // The parameterless WaitForExit also waits until redirected output is fully
                    // handled, so success and errorMessage are final when returned.
                    process.WaitForExit();
                    return new Tuple<bool, string>(success, errorMessage);
                }
            });
        }

        /// <summary>
        /// 7z进程的启动信息
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        private ProcessStartInfo Create7zStartInfo(string arguments)
        {
            // The executable is resolved under the application's base directory. UseShellExecute
            // must be false for output redirection, and the window is hidden.
            return new ProcessStartInfo
            {
                FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SevenZipWarpper\\x64\\7z.exe"),
                WindowStyle = ProcessWindowStyle.Hidden,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                Arguments = arguments
            };
        }

        /// <summary>
        /// 获取压缩操作输出的压缩包完整路径
        /// </summary>
        /// <returns></returns>
        public string GetExportPackageFullPath()
        {
            // The archive name comes from the first source only. A file keeps its name without
            // extension, except .xz, .bz2 and .gz files, which keep the full name so the new
            // extension is added after it; a folder uses its own name. For source
            // C:\in\report.docx and format 7z, OutPath\report and .7z are passed to
            // DuplicateNameVerify. If the first source does not exist, the name stays empty.
            string fileName = string.Empty;
            if (CompressParams.SourceName != null && CompressParams.SourceName.Length > 0
                && !string.IsNullOrEmpty(CompressParams.SourceName[0]))
            {
                string path = CompressParams.SourceName[0];
                if (File.Exists(path))
                {
                    string extension = Path.GetExtension(path);
                    if (extension == ".xz" || extension == ".bz2" || extension == ".gz")
                    {
                        fileName = Path.GetFileName(path);
                    }
                    else
                    {
                        fileName = Path.GetFileNameWithoutExtension(path);
                    }
                }
                else if (Directory.Exists(path))
                {
                    fileName = new DirectoryInfo(path).Name;
                }
                string newFullPath = FileInfoHelper.DuplicateNameVerify(Path.Combine(CompressParams.OutPath, fileName), "." + CompressParams.CompressFormat.Name);
                return newFullPath;
            }
            else return null;
        }

        #endregion

        /// <summary>
        /// 压缩和解压文件成功的提示信息
        /// </summary>
        /// <param name="scoreKey">这三个参数是自定义的评分标准的表达方式</param>
        /// <param name="msg"></param>
        /// <param name="describle"></param>
        private async void SuccessTipInfo(FunctionType functionType, string scoreKey, string msg, string describle,string functionName)
        {
            // Every successful job increments the stored usetime counter and records the current
            // time as a string.
            int count = RegistryHelper.GetValue<int>("usetime");
            RegistryHelper.SetValue("usetime", ++count);

            RegistryHelper.SetValue("last_use_time", DateTime.Now.ToString());

            // 如果是官方渠道、不是VIP并且用户还没有去应用商店评分，弹出用户评分窗口
            if (AppInfo.Current.Platform == Torlavex.Models.App.PublishPlatform.Official && !SettingService.Instance.IsVip && string.IsNullOrEmpty(RegistryHelper.GetValue<string>("go_mirc_store_rate", null)))
            {
                // This branch is reached only for the official platform and non-VIP users with no
                // go_mirc_store_rate value stored. Windows are raised and a 200 ms pause comes
                // before the rating dialog.
                TopMostTool.TopMostWindows();
                await Task.Delay(200);
                // 弹出用户评分对话框
                Dialog.Show(new UserScoreControl(), "Main").Initialize<UserScoreViewModel>(x => x.IsCanReceiveVip = false).GetResultAsync<bool>();
                // GetResultAsync is not awaited, so the popup below opens at once alongside the
                // rating dialog. The stored scoreKey flag picks the growth popup when false and
                // the satisfaction popup when true. No CloseApp callback is passed in this branch.
                if (!RegistryHelper.GetValue<bool>(scoreKey))
                {
                    GrowSuccessInfoWindow growSuccessInfo = new GrowSuccessInfoWindow();
                    growSuccessInfo.ShowGrowSuccessInfo(msg);
                    growSuccessInfo.Show();
                }
                else
                {
                    SatisfactionPopupWindow satisfaction = new SatisfactionPopupWindow();
                    satisfaction.ShowSatisfactionPopup(functionType, msg, describle,functionName);
                    satisfaction.Show();
                }
            }
            else
            {
                if (!RegistryHelper.GetValue<bool>(scoreKey))
                {
                    GrowSuccessInfoWindow growSuccessInfo = new GrowSuccessInfoWindow();
                    // Here both popups receive CloseApp as their callback, so the flow can end by
                    // closing the application.
                    growSuccessInfo.ShowGrowSuccessInfo(msg, CloseApp);
                    growSuccessInfo.Show();
                }
                else
                {
                    SatisfactionPopupWindow satisfaction = new SatisfactionPopupWindow();
                    satisfaction.ShowSatisfactionPopup(functionType, msg, describle, functionName, CloseApp);
                    satisfaction.Show();
                }
            }
        }

        /// <summary>
        /// 关闭程序
        /// </summary>
        private void CloseApp()
        {
            #region 操作命令来源于模块

            // Jobs started as CompressNow or UnzipNow only raise windows to the top; the
            // application is never shut down for them.
            if (Operation == OperationCommand.CompressNow || Operation == OperationCommand.UnzipNow)
            {
                // 置顶TorlaVex压缩窗体
                TopMostTool.TopMostWindows();
            }

            #endregion
            else
            {
                #region  操作命令来源于用户交互(桌面右键选择操作命令 - 压缩和解压文件-)
                
                if(Application.Current != null)
                {
                    System.Windows.Window mainwindow = Application.Current.MainWindow;
                    if (mainwindow != null)
                    {
                        // An UnsatisfiedView inside the main window keeps the application running
                        // and is brought to the front.
                        var view = UIChildFinder.FindVisualChild<UnsatisfiedView>(mainwindow);
                        if (view != null)
                        {
                            TopMostTool.TopMostWindows();
                        }
                        else
                        {
                            // Shutdown happens only when no TaskProgressView windows are open, so
                            // another running job keeps the process alive.
                            var windowCount = Application.Current.Windows.OfType<TaskProgressView>().Count();
                            // 压缩和解压整个流程结束，释放当前进程
                            if (windowCount == 0)
                            {
                                Application.Current?.Shutdown();
                            }
                        }
                    }
                }
                
                #endregion
            }
        }
    }
}
