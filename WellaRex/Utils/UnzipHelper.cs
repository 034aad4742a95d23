/*
 * Starts unpacking one or more archive files after reporting analytics and checking whether the
 * user may unpack. TryStartUncompress reports its events and then applies one gate. Membership or
 * an open trial passes; the store build allows one use, tracked by a registry flag; other builds
 * compare a stored use count with the trial limit. A refused request goes to NoFreeTimesTip for
 * the purchase prompt. StartUncompress loads each archive's items and password, asking the user in
 * a modal dialog, then picks the output folder from the command and hands the job to the progress
 * window.
 */
using EasyPay;
using EasyPay.Enums;
using EasyPay.Utils;
using WellaRex.Help;
using WellaRex.SevenZipWarpper;
using WellaRex.View;
using WellaRex.ViewModels;
using WellaRex.ViewModel;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


namespace WellaRex.Utils
{
    using SevenZip = WellaRex.SevenZipWarpper.SevenZip;
    public class UnzipHelper
    {
        private static readonly string CompletionRate_EventName = "e_file_ucp";

        public static void TryStartUncompress(Enums.OperationCommand command,string[] sourceName,UnzipParams unzipParams = null,string eventLocation = "",Action action = null)
        {
            if (unzipParams == null)
            {
                unzipParams = new UnzipParams();
            }

            // The "select" step is reported for every command except UnzipNow, while "start" is
            // always reported. Both fire before the permission check, so refused requests are
            // counted too.
            if (command != Enums.OperationCommand.UnzipNow)
            {
                EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "file_ucp_select", unzipParams.RequestId, WellaRex.Help.SettingService.Instance.IsVip);
            }
            EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "file_ucp_start", unzipParams.RequestId, WellaRex.Help.SettingService.Instance.IsVip);
            //使用次数统一改成引导地址
            EventBuiredReport.SendToZenveTor.ReportUsageCount("home_file_ucp", WellaRex.Help.SettingService.Instance.IsVip);
            // Only the first path's extension is reported; an empty array gives null from
            // FirstOrDefault, and Path.GetExtension(null) returns null.
            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("decompress", WellaRex.Help.SettingService.Instance.IsVip, eventLocation, Path.GetExtension(sourceName.FirstOrDefault()));

            if (WellaRex.Help.SettingService.Instance.IsVip || FeatureTrialHelp.IsCanTrial())
            {
                //vip可以无限制压缩
                StartUncompress(command, sourceName, unzipParams);
                // StartUncompress is async void and returns at its first await, so action runs
                // while the archive is still being read, not after the progress window appears.
                if (action != null)
                {
                    action();
                }
            }
            else if (UserAccountHelper.CurrentPlatform == DataServicesPlatform.MicrosoftStore)
            {
                //这里是商店版的，当天试用一次
                bool.TryParse(UserConfigureHelper.GetRegistryKeyValue(UseConfigure.UnzipUserdOnce)?.ToString(), out var once);
                // The flag is read as text; a missing or unparsable value leaves once false, so
                // the request is let through and the flag is written after it starts. This method
                // only ever sets the flag.
                if (once)
                {
                    NoFreeTimesTip("文件解压");
                }
                else
                {
                    StartUncompress(command, sourceName, unzipParams);
                    UserConfigureHelper.SetRegistryKey(UseConfigure.UnzipUserdOnce, true);
                    if (action != null)
                    {
                        action();
                    }
                }
            }
            else

            {
                // UseTime is only read here, and a missing or non-numeric value counts as 0. With
                // TrialCount 3, a stored 3 is refused and a stored 2 passes.
                if (RegistryValueHelper.GetIntKeyValue(UseConfigure.UseTime) >= WellaRex.Help.SettingService.Instance.TrialCount)
                {
                    NoFreeTimesTip("文件解压");
                }
                else
                {
                    //免费情况下，解压可正常使用，
                    StartUncompress(command, sourceName, unzipParams);
                    if (action != null)
                    {
                        action();
                    }
                }
            }
        }

        /// <summary>
        /// Because this is async void, callers can neither await it nor see its exceptions. Errors
        /// are caught here and shown in a message box, and the first failure ends the loop for the
        /// remaining paths.
        /// </summary>
        private static async void StartUncompress(Enums.OperationCommand command, string[] sourceName, UnzipParams unzipParams)
        {
            try
            {
                foreach (var item in sourceName)
                {
                    if (File.Exists(item))
                    {
                        // A preloaded ArchiveFile in unzipParams is used for every path in
                        // sourceName. Otherwise each existing file gets a new ArchiveFile with the
                        // code page stored in the registry.
                        ArchiveFile archiveFile = unzipParams.ArchiveFile ?? new ArchiveFile() { FilePath = item, CodePage = UserConfigureHelper.GetRegistryKeyValue(UseConfigure.ArchivLanguage)?.ToString() };

                        bool isSuccess = await SevenZip.TryLoadArchiveItems(archiveFile, GetTaskPassword);

                        // Password callback handed to SevenZip; time is the attempt number, and
                        // any value above 0 marks the previous password as wrong. It goes through
                        // Dispatcher.Invoke so the dialog is built on the UI thread whatever
                        // thread calls it. It returns null when there is no current Application.
                        string GetTaskPassword(int time)
                        {
                            return Application.Current?.Dispatcher.Invoke(() =>
                            {
                                PasswordDialog passwordDialog = new PasswordDialog();
                                passwordDialog.Owner = Application.Current.MainWindow;
                                passwordDialog.Loaded += (sender, e) =>
                                {
                                    WindowHelper.ActiveWindow(passwordDialog);
                                };
                                var passwordCtx = passwordDialog.DataContext as PasswordDialogViewModel;
                                bool showPassWord = time > 0;
                                // Only the MicrosoftStoreWithOpenApi platform reveals the typed
                                // password after a wrong attempt; every other platform keeps it
                                // hidden.
                                if (UserAccountHelper.CurrentPlatform == DataServicesPlatform.MicrosoftStoreWithOpenApi)
                                {
                                    passwordCtx.IsShowPassword = showPassWord;
                                }
                                else
                                {
                                    passwordCtx.IsShowPassword = false;
                                }
                                passwordCtx.PasswordError = showPassWord;
                                passwordCtx.FilePath = item;
                                //父级窗体为当前应用主窗体
                                passwordDialog.ShowDialog();

                                return passwordCtx.Result;
                            });
                        }

                        if (isSuccess)
                        {
                            // The password step runs only after the item list loaded, and the
                            // progress window opens only if both steps succeed.
                            isSuccess = await SevenZip.TryGetArchivePassword(archiveFile, GetTaskPassword);
                        }
                        if (isSuccess)
                        {
                            TaskProgressView progressBar = WindowHelper.GetWindow<TaskProgressView>();
                            var taskCtx = progressBar.DataContext as TaskProgressViewModel;
                            string outPath = unzipParams.OutPath;
                            // The four commands listed first unpack into a new folder beside the
                            // archive, named after it, with "(n)" added if the name is taken. For
                            // example, D:\a\b.zip goes to D:\a\b, or to D:\a\b(1) when D:\a\b
                            // exists. DeCompressHere uses the archive's own folder, and any other
                            // command keeps unzipParams.OutPath.
                            switch (command)
                            {
                                case Enums.OperationCommand.DesktopDeCompress:
                                case Enums.OperationCommand.DeCompressTo:
                                case Enums.OperationCommand.ModuleDeCompressTo:
                                case Enums.OperationCommand.PreviewUnzipNow:
                                    outPath = FileInfoHelper.GetNewFolderFullPath(Path.Combine(Path.GetDirectoryName(item), Path.GetFileNameWithoutExtension(item)));
                                    break;
                                case Enums.OperationCommand.DeCompressHere:
                                    outPath = Path.GetDirectoryName(item);
                                    break;
                            }

                            taskCtx.Operation = command;
                            taskCtx.OperationType = $"{LanguageHelper.GetValue("UnzippingFile")} \"{item}\"...";

                            // The progress window gets its own UnzipParams holding this archive's
                            // path and the resolved output path, leaving the caller's object
                            // unchanged. RequestId is copied so later reports match this request.
                            taskCtx.UnzipParams = new UnzipParams
                            {
                                SourceName = item,
                                ArchiveFile = archiveFile,
                                OutPath = outPath,
                                DeleteSourceFile = unzipParams.DeleteSourceFile,
                                ShowInExplorer = unzipParams.ShowInExplorer,
                                RequestId = unzipParams.RequestId
                            };
                            progressBar.Show();
                            WindowHelper.ActiveWindow(progressBar);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandyControl.Controls.MessageBox.Show(LanguageHelper.GetValue("Key136"), ex.Message);
            }
        }
        /// <summary>
        /// Waits 100 ms, raises the main window, waits 200 ms more, then records eventLocation as
        /// the purchase source and opens the purchase view. The warning is sent under the
        /// "UserBuyVip" token, so it appears only in a growl container registered with that token.
        /// </summary>
        public static async void NoFreeTimesTip(string eventLocation)
        {
            //购买次数弹窗
            await Task.Delay(100);
            TopMostTool.TopMostWindows();
            await Task.Delay(200);
            UserAccountHelper.PurchaseSource = eventLocation;

            UserAccountHelper.DefaultAccount.ShowPurchaseView(false, eventLocation);
            HandyControl.Controls.Growl.Warning(new HandyControl.Data.GrowlInfo
            {
                Message = LanguageHelper.GetValue("Key74"),
                ShowDateTime = false,
                StaysOpen = false,
                ShowCloseButton = false,
                WaitTime = 10,
                Token = "UserBuyVip",
                IsCustom = true,
            });

        }
       

    }
}
