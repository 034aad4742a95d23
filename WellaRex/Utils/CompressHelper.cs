/*
 * Gates the start of compression by membership and reports analytics for each attempt.
 * TryStartCompress first sends the completion-rate and usage events, then either starts
 * compression or shows the no-free-uses tip. StartCompress configures and shows the shared task
 * progress window, which does the compression. The optional action runs only when compression
 * actually starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using EasyPay;
using EasyPay.Utils;
using TorlaVex.Analysis;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.View;
using Extension = WellaRex.Help.Extension;

namespace WellaRex.Utils
{
    public class CompressHelper
    {

        //压缩下载统计
        private static readonly string CompletionRate_EventName = "e_file_cp";

        /// <summary>
        /// 尝试开始压缩
        /// </summary>
        /// <param name="action">开始压缩后调用action</param>
        /// <param name="compressParams">参数</param>
        public static void TryStartCompress(OperationCommand command, CompressParams compressParams,
            string eventLocation = "", Action action = null)
        {
           
            // CompressNow skips the select step, so only the start event is reported for it.
            if (command != OperationCommand.CompressNow)
            {
                //选择与
                EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "file_cp_select", compressParams.RequestId, SettingService.Instance.IsVip);
            }
            //开始
            EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "file_cp_start", compressParams.RequestId, SettingService.Instance.IsVip);

            EventBuiredReport.SendToZenveTor.ReportUsageCount("home_file_cp", SettingService.Instance.IsVip);
            AnalysisManager.ReportCustomEvent("compress",new Dictionary<string, object>()
            {
                {"event_location",eventLocation},
                {"compress_format",compressParams.CompressFormat?.Name},
                {"compress_level",compressParams.CompressLevel?.Level},
                {"exist_password",!string.IsNullOrEmpty(compressParams.Password)}

            }.ToList());
            // VIP users and users with an active trial can compress any format, with or without a
            // password.
            if (SettingService.Instance.IsVip || FeatureTrialHelp.IsCanTrial())
            {
                StartCompress(command, compressParams);
                //执行，通过命令打开对话框
                action?.Invoke();
            }
            else
            {
                // Non-members may only make a zip with no password; any other format or a password
                // goes straight to the tip.
                if (string.IsNullOrEmpty(compressParams.Password) && compressParams.CompressFormat !=null && compressParams.CompressFormat.Name == "zip")
                {
                    // On ZipTools one free compression is allowed, tracked by a registry flag that
                    // is set after the first one starts.
                    if (UserAccountHelper.CurrentPlatform == EasyPay.Enums.DataServicesPlatform.ZipTools)
                    {
                        if (bool.TryParse(UserConfigureHelper.GetRegistryKeyValue("compress_userdOnce")?.ToString(), out bool dd) && dd)
                        {
                            UnzipHelper.NoFreeTimesTip("文件压缩");
                        }
                        else
                        {
                            StartCompress(command, compressParams);
                            UserConfigureHelper.SetRegistryKey("compress_userdOnce", true);
                            action?.Invoke();
                        }
                        return;

                    }
                   
                    // Other platforms compare the stored usetime count with TrialCount: for
                    // example, with TrialCount 3 a count of 2 proceeds and 3 shows the tip. This
                    // method never raises the count.
                    if (RegistryValueHelper.GetIntKeyValue("usetime") >= SettingService.Instance.TrialCount)
                    {
                        UnzipHelper.NoFreeTimesTip("文件压缩");
                    }
                    else
                    {
                        StartCompress(command, compressParams);
                        action?.Invoke();
                    }
                }
                else
                {
                    UnzipHelper.NoFreeTimesTip("文件压缩");
                }
            }
        }

        private static async void StartCompress(OperationCommand command, CompressParams compressParams)
        {
            try
            {

                // Gets the TaskProgressView window through WindowHelper and passes it the
                // operation and parameters before showing it.
                var view = WindowHelper.GetWindow<TaskProgressView>();
                var vm = view.DataContext as ViewModel.TaskProgressViewModel;
                vm.Operation = command;
                // Title from the first source name and the format, e.g. "C:\d\report.docx" with
                // zip gives the localized prefix followed by "report.zip"...
                vm.OperationType = LanguageHelper.GetValue("CompressingFile")+" \"" + System.IO.Path.GetFileNameWithoutExtension(compressParams.SourceName?.First()) +
                                         "." + compressParams.CompressFormat?.Name + "\"...";
                vm.CompressParams = compressParams;
                view.Show();
                WindowHelper.ActiveWindow(view);
            }
            catch (Exception ex)
            {
                // Any failure while preparing the window is shown as a message box: the exception
                // message is the text and the localized text is the caption.
                MessageBox.Show(ex.Message, LanguageHelper.GetValue("Key136"));
            }
        }
    }
}
