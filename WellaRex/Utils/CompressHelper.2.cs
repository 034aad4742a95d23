/*
 * Gates and opens compression requests. TryStartCompress reports the request to analytics, then
 * decides from VIP status, trial availability and a use count stored in the registry whether the
 * user may compress, and either opens the progress window or shows the no-free-uses prompt.
 * StartCompress does no compressing itself; it only fills the progress view model with the command
 * and CompressParams and then shows that window. CompressParams carries one request's settings,
 * and its RequestId links the completion-rate events sent for that request.
 */
using Torlavex.Analysis.Models;
using Torlavex.AppBase;
using WellaRex.Common.Helper;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.UpgradeVersion.Utils;
using WellaRex.View;
using WellaRex.ViewModel;
using System;
using System.Linq;
using System.IO;
using System.Windows;

namespace WellaRex.Utils
{
    /// <summary>
    /// 压缩工具类
    /// </summary>
    public class CompressHelper
    {
        /// <summary>
        /// 尝试开始压缩
        /// </summary>
        public static void TryStartCompress(OperationCommand command,CompressParams compressParams, string eventLocation = "", Action action = default)
        {
            // compressParams must not be null, because RequestId is read below. The select step is
            // reported for every command except CompressNow, so a compress-now request records
            // only the start and usage events.
            if (command != OperationCommand.CompressNow)
            {
                EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "file_cp_select", compressParams.RequestId, SettingService.Instance.IsVip);
            }
            EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "file_cp_start", compressParams.RequestId, SettingService.Instance.IsVip);
            EventBuiredReport.SendToZenveTor.ReportUsageCount("home_file_cp", SettingService.Instance.IsVip);
            // A null format or level is sent as a null parameter value instead of throwing,
            // because of the null-conditional reads.
            AppManager.Current.Analysis.SendEvent(new CustomEventData
            {
                EventName = "compress",
                Params = new CustomEventParams
                {
                    ["event_location"] = eventLocation,
                    ["compress_format"] = compressParams.CompressFormat?.Name,
                    ["compress_level"] = compressParams.CompressLevel?.Level,
                    ["exist_password"] = !string.IsNullOrEmpty(compressParams.Password),
                },
            });
            // VIP status or an available trial skips every other check, including the password and
            // format checks.
            if (SettingService.Instance.IsVip || FeatureTrialHelp.IsCanTrial())//新增试用次数功能
            {
                // The callback runs only on this branch and the free-zip branch below, after
                // StartCompress has returned; a refused request never invokes it.
                StartCompress(command, compressParams);
                action?.Invoke();
            }
            else
            {
                //如果是无密码的zip压缩需要判断免费次数,其余情况要求开通会员
                if (string.IsNullOrEmpty(compressParams.Password)&&compressParams.CompressFormat!= null&&compressParams.CompressFormat.Name=="zip")
                {
                    // Free uses are counted from the registry value usetime, read as 0 when it is
                    // absent. With TrialCount 3, a count of 2 starts compression and a count of 3
                    // shows the prompt. The count is only read here and is never increased.
                    var countDecompress = RegistryHelper.GetValue("usetime", 0);
                    if (countDecompress < SettingService.Instance.TrialCount)
                    {
                        StartCompress(command,compressParams);
                        action?.Invoke();
                    }
                    else
                    {
                        UnzipHelper.NoFreeTimesTip("文件压缩");
                    }
                }
                else
                {
                    // A password, a format other than zip, or a null format always needs
                    // membership for users without VIP status or a trial.
                    UnzipHelper.NoFreeTimesTip("文件压缩");
                }
            }
        }

        /// <summary>
        /// 开始压缩操作
        /// </summary>
        private async static void StartCompress(OperationCommand command, CompressParams compressParams)
        {
            try
            {
                //初始化进度窗口数据
                var taskProgressView = WindowHelper.GetWindow<TaskProgressView>();
                // The as-cast gives null when the DataContext is not a TaskProgressViewModel; the
                // next line then throws and the catch below shows the error box.
                var task = taskProgressView.DataContext as TaskProgressViewModel;
                task.Operation = command;
                // Example: with sources starting with C:\a\report.docx and format zip, the title
                // is the localized prefix followed by "report.zip"...; an empty SourceName array
                // makes First throw and lands in the catch.
                task.OperationType = LanguageHelper.GetValue("CompressingFile") + " \"" + Path.GetFileNameWithoutExtension(compressParams.SourceName?.First()) + "." + compressParams.CompressFormat?.Name + "\"...";
                task.CompressParams = compressParams;
                //打开进度咯
                taskProgressView.Show();

                WindowHelper.ActiveWindow(taskProgressView);
            }
            catch (Exception ex)
            {
                // The exception text is the message body and the localized text becomes the
                // caption.
                System.Windows.MessageBox.Show(ex.Message, WellaRex.Common.Helper.LanguageHelper.GetValue("Key136"));
            }
        }

        private static readonly string CompletionRate_EventName = "e_file_cp";
    }

    /// <summary>
    /// 压缩参数
    /// </summary>
    public class CompressParams
    {
        /// <summary>
        /// 请求Id
        /// </summary>
        public string RequestId = Guid.NewGuid().ToString();
        /// <summary>
        /// The defaults are level 5 and a zip format that is not VIP-only, so new params with no
        /// password qualify for the free-zip path in TryStartCompress.
        /// </summary>
        public CompressParams()
        {
            CompressLevel = new CompressLevelModel { LevelDescribe = WellaRex.Common.Helper.LanguageHelper.GetValue("Key24"), Level = 5 };

            CompressFormat = new CompressFormatModel() { Name = "zip", IsForVIP = false };
        }

        /// <summary>
        /// 压缩源
        /// </summary>
        public string[] SourceName { get; set; }

        /// <summary>
        /// 压缩格式 eg:7z，zip，gz...
        /// </summary>
        public CompressFormatModel CompressFormat { get; set; }

        /// <summary>
        /// 压缩等级
        /// </summary>
        public CompressLevelModel CompressLevel { get; set; }

        /// <summary>
        /// 自定义分卷
        /// </summary>
        public string VolumeSizeText { get; set; }

        /// <summary>
        /// 分卷单位
        /// </summary>
        public VolumeUnitModel VolumeUnitModel { get; set; }

        /// <summary>
        /// 压缩密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 压缩后的路径（完整路径）
        /// </summary>
        public string OutPath { get; set; }

        /// <summary>
        /// 压缩后 是否显示文件
        /// </summary>
        public bool ShowInExplorer { get; set; } = true;

        /// <summary>
        /// 压缩后是否删除源文件
        /// </summary>
        public bool DeleteSourceFile { get; set; }
    }
}
