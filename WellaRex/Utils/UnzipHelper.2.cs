/*
 * Starts archive extraction after reporting usage events and checking VIP status and the
 * free-trial limit, and shows the upsell when the limit is spent. TryStartUncompress reports,
 * gates, then hands off to StartUncompress. StartUncompress asks for passwords on the UI thread,
 * loads each archive and opens a new TaskProgressView per file with fresh UnzipParams. The
 * caller's RequestId is copied into those parameters, so every completion-rate event of one
 * request shares an id.
 */
using Torlavex.Models.App;
using WellaRex.Common;
using WellaRex.Common.Helper;
using WellaRex.Enums;
using WellaRex.Extensions;
using WellaRex.Help;
using WellaRex.Helpers;
using WellaRex.SevenZipWarpper;
using WellaRex.UpgradeVersion;
using WellaRex.UpgradeVersion.Models;
using WellaRex.UpgradeVersion.Until.Enums;
using WellaRex.UpgradeVersion.Utils;
using WellaRex.View;
using WellaRex.ViewModel;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace WellaRex.Utils
{
    /// <summary>
    /// Options for one extraction request. Each new instance gets a new GUID RequestId, and
    /// ShowInExplorer starts as true.
    /// </summary>
    public class UnzipParams
    {
        public string SourceName { get; set; }
        public ArchiveFile ArchiveFile { get; set; }
        public string Password { get; set; }
        public string OutPath { get; set; }
        public bool DeleteSourceFile { get; set; }
        public bool ShowInExplorer { get; set; } = true;
        public string RequestId = Guid.NewGuid().ToString();
    }
    public class UnzipHelper
    {
        private static readonly string CompletionRate_EventName = "e_file_ucp";
        /// <summary>
        /// The action callback runs only when extraction is started, and it runs as soon as
        /// StartUncompress reaches its first await, not when extraction ends. Example: with
        /// TrialCount 3 and a stored UseTime of 3, a non-VIP user without a trial gets the upsell;
        /// with a stored 2, extraction starts. This method reads the count but never changes it.
        /// </summary>
        public static void TryStartUncompress(OperationCommand command, string[] sourceName, UnzipParams unzipParams = null, string eventLocation = "", Action action = null)
        {
            if (unzipParams == null)
            {
                unzipParams = new UnzipParams();
            }
            //看看是不是常规文件解压
            if (command != OperationCommand.UnzipNow)
            {
                // The select event is skipped for UnzipNow, but every command still reports start,
                // usage count and the page event.
                EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "file_ucp_select", unzipParams.RequestId, SettingService.Instance.IsVip);
            }
            EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "file_ucp_start", unzipParams.RequestId, SettingService.Instance.IsVip);
            EventBuiredReport.SendToZenveTor.ReportUsageCount("home_file_ucp", SettingService.Instance.IsVip);
            // Only the first path's extension is reported; an empty array passes null to
            // Path.GetExtension.
            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("decompress", SettingService.Instance.IsVip, eventLocation, Path.GetExtension(sourceName.FirstOrDefault()));

            if (SettingService.Instance.IsVip || FeatureTrialHelp.IsCanTrial())
            {
                StartUncompress(command, sourceName, unzipParams);
                action?.Invoke();
            }
            else
            {
                int times = RegistryHelper.GetValue<int>(UseConfigure.UseTime);
                if (times >= SettingService.Instance.TrialCount)
                {
                    NoFreeTimesTip("文件解压");
                }
                else
                {
                    StartUncompress(command, sourceName, unzipParams);
                    action?.Invoke();
                }
            }
        }

        /// <summary>
        /// This is async void, so callers cannot await it or observe its exceptions. Anything
        /// thrown is shown in a message box here, and the items after the failing one are not
        /// processed.
        /// </summary>
        private static async void StartUncompress(OperationCommand command, string[] sourceName, UnzipParams unzipParams)
        {
            try
            {
                foreach (var item in sourceName)
                {
                    // SevenZip calls this with an attempt number, and any value above zero marks
                    // the dialog as a retry. The modal dialog runs on the dispatcher, and the
                    // callback returns null when there is no Application.
                    Func<int, string> getPassword = time => Application.Current?.Dispatcher.Invoke(() =>
                    {
                        var passwordDialog = new PasswordDialog();
                        passwordDialog.Owner = Application.Current.MainWindow;
                        passwordDialog.Loaded += (sender, args) => WindowHelper.ActiveWindow(passwordDialog);
                        var passwordViewModel = passwordDialog.DataContext as PasswordDialogViewModel;
                        passwordViewModel.IsShowPassword = false;
                        passwordViewModel.PasswordError = time > 0;
                        passwordViewModel.FilePath = item;
                        passwordDialog.ShowDialog();
                        return passwordViewModel.Result;
                    });
                    // Paths that do not exist are skipped without notice.
                    if (File.Exists(item))
                    {
                        // A supplied ArchiveFile is used as it is for every item. Otherwise one is
                        // built per path, with the code page stored under ArchivLanguage.
                        var archiveFile = unzipParams.ArchiveFile ?? new ArchiveFile
                        {
                            FilePath = item,
                            CodePage = RegistryHelper.GetValue<string>(UseConfigure.ArchivLanguage)
                        };
                        var result = await SevenZip.TryLoadArchiveItems(archiveFile, getPassword);
                        // The password step runs only if the item list loaded. If either step
                        // returns false, the item is skipped and no window opens.
                        if (result) result = await SevenZip.TryGetArchivePassword(archiveFile, getPassword);
                        if (result)
                        {
                            var taskProgressView = WindowHelper.GetWindow<TaskProgressView>();
                            var task = taskProgressView.DataContext as TaskProgressViewModel;
                            var outPath = unzipParams.OutPath;
                            switch (command)
                            {
                                case OperationCommand.DesktopDeCompress:
                                case OperationCommand.DeCompressTo:
                                case OperationCommand.ModuleDeCompressTo:
                                case OperationCommand.PreviewUnzipNow:
                                    // Example: C:\a\b.zip goes to the folder that
                                    // GetNewFolderFullPath builds from C:\a\b, while
                                    // DeCompressHere uses C:\a. All other commands keep the
                                    // caller's OutPath, which may be null.
                                    outPath = FileInfoHelper.GetNewFolderFullPath(Path.Combine(Path.GetDirectoryName(item), Path.GetFileNameWithoutExtension(item)));
                                    break;
                                case OperationCommand.DeCompressHere:
                                    outPath = Path.GetDirectoryName(item);
                                    break;
                            }
                            task.Operation = command;
                            task.OperationType = $"{LanguageHelper.GetValue("UnzippingFile")} \"{item}\"...";
                            // Password and SourceName are not carried over; the progress view gets
                            // only the loaded ArchiveFile and the output options.
                            task.UnzipParams = new UnzipParams
                            {
                                ArchiveFile = archiveFile,
                                OutPath = outPath,
                                DeleteSourceFile = unzipParams.DeleteSourceFile,
                                ShowInExplorer = unzipParams.ShowInExplorer,
                                RequestId = unzipParams.RequestId
                            };
                            taskProgressView.Show();
                            WindowHelper.ActiveWindow(taskProgressView);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                HandyControl.Controls.MessageBox.Show(LanguageHelper.GetValue("Key136"), e.Message);
            }
        }

        /// <summary>
        /// This is async void. The two delays let the window-raising step finish before the
        /// purchase view opens, and the warning growl appears afterwards and closes itself after
        /// WaitTime without a close button.
        /// </summary>
        public static async void NoFreeTimesTip(string eventLocation)
        {
            await Task.Delay(100);
            TopMostTool.TopMostWindows();
            await Task.Delay(200);
            UpgradeVersion.UserAccountHelper.ShowVipView(eventLocation);

            var growl = new HandyControl.Data.GrowlInfo
            {
                Message = LanguageHelper.GetValue("Key74"),
                ShowDateTime = false,
                StaysOpen = false,
                ShowCloseButton = false,
                WaitTime = 10,
                Token = "UserBuyVip",
                IsCustom = true,
            };
            HandyControl.Controls.Growl.Warning(growl);

        }
    }
}
