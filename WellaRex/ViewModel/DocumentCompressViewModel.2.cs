/*
 * Compresses each path in FilePath into a sibling copy named with a millisecond timestamp, then
 * reports the outcome. CurrentCompressionType picks the PDF, Word, Slides or mixed branch. The
 * caller sets FilePath, CurrentCompressionType, CompletionRate_EventName, RequestId and
 * CloseAction before LoadCommand fires OnLoad. OnLoad moves Progress from 0 to 50 on a timer, then
 * adds each finished file's share of the other 50. A protected file is retried after
 * DocumentPasswordDialogViewModel returns a password, and an empty answer counts the file as
 * cancelled. The success and cancel counts then decide whether to close quietly, show a failure
 * tip, or report analytics and open a rating window through Finish.
 */
using Aspose.Pdf;
using Aspose.Words;
using Aspose.Words.Saving;
using Aspose.Slides;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Data;
using HandyControl.Tools.Extension;
using WellaRex.Common.Helper;
using WellaRex.DocumentCompress;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.Views;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace WellaRex.ViewModel
{
    /// <summary>
    /// 文档压缩视图模型
    /// </summary>
    public class DocumentCompressViewModel : ViewModelBase, IDialogResultable<Boolean>
    {
        public bool Result { get; set; }
        /// <summary>
        /// Closes the hosting window. OnLoad calls it on every outcome before any follow-up window
        /// appears, and when it is null every close does nothing.
        /// </summary>
        public Action CloseAction { get; set; } = null;

        private bool waitIconVisibility = true;

        /// <summary>
        /// Percentage for the progress display. The warm-up loop in OnLoad supplies 0 to 50, and
        /// finished files supply 50 to 100.
        /// </summary>
        private double progress;

        public DocumentCompressViewModel() 
        {


        }

        #region 操作类型区分
        public OperationCommand Operation { get; set; }

        /// <summary>
        /// Event name passed to ReportCompletionRate together with RequestId, only when every file
        /// that was not cancelled succeeded.
        /// </summary>
        public string CompletionRate_EventName { get; set; }
        public string RequestId { get; set; }
        /// <summary>
        /// Files to compress, processed in order. Its Length is the divisor for Progress and is
        /// compared with both counters afterwards, so it must be non-null before OnLoad runs.
        /// </summary>
        public string[] FilePath { get; set; }
        /// <summary>
        /// Selects both the loading branch in OnLoad and the analytics event names and registry key
        /// used after the batch. A value outside the four handled cases loads no file.
        /// </summary>
        public FunctionType CurrentCompressionType { get; set; }
        #endregion
        #region Load
        /// <summary>
        /// Returns a new RelayCommand on every read of the property.
        /// </summary>
        public RelayCommand LoadCommand => new RelayCommand(OnLoad);
        public bool WaitIconVisibility
        {
            get => waitIconVisibility;
            set
            {
                Set(() => WaitIconVisibility, ref waitIconVisibility, value);
            }
        }

        public double Progress {
            get => progress;
            set
            {
                Set(() => Progress, ref progress, value);
            }
        }
        /// <summary>
        /// 加载
        /// </summary>
        private async void OnLoad()
        {
            // successCount counts files whose XConvert returned true, and cancelCount counts files
            // whose password prompt was dismissed. A file whose XConvert returns false, or whose
            // load or compression throws, is counted in neither.
            int successCount = 0;
            int cancelCount = 0;
            // Five steps of 200 ms each add 10, so Progress reaches 50 after one second, before
            // any file is opened.
            for (int i = 0; i < 5; i++)
            {
                await Task.Delay(200);
                Progress += 10d;
            }
            //文档序数
            int index = 1;
            // Shared by the whole batch. Once a password is entered it is reused for every later
            // file, and a file that rejects it prompts again.
            string password = string.Empty;
            switch (CurrentCompressionType)
            {
                case FunctionType.PdfCompress:
                    foreach (var item in FilePath)
                    {
                        // Each file loops until it is compressed, fails or its prompt is
                        // cancelled. A wrong password throws, the user is prompted, and the loop
                        // retries with the new value.
                        while (true)
                        {
                            Aspose.Pdf.Document pdfDocument = null;
                            try
                            {
                                // Throws Aspose.Pdf.InvalidPasswordException when the password
                                // does not open the file, which sends control to the prompt in the
                                // catch below.
                                pdfDocument = new Aspose.Pdf.Document(item, password);
                                // The copy sits beside the source under the original name plus an
                                // underscore and a 17-digit yyyyMMddHHmmssfff stamp, with the
                                // original extension kept, so each run writes a new file.
                                var dstFileName = Path.Combine(Path.GetDirectoryName(item), Path.GetFileNameWithoutExtension(item) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(item));
                                // The numeric argument is passed to PdfCompress unchanged. Only a
                                // true return counts as success.
                                var flag = PdfCompress.XConvert(pdfDocument, dstFileName, 30);
                                if (flag)
                                {
                                    successCount += 1;
                                }
                                // With 3 files, the bar reads 50 + round(1/3*50) = 67 after the
                                // first, 83 after the second and 100 after the third.
                                Progress = 50 + Math.Round((double)index / FilePath.Length * 50, 0);
                                index += 1;
                                break;
                            }
                            catch (Aspose.Pdf.InvalidPasswordException ex)
                            {
                                //弹框输入密码
                                TopMostTool.TopMostWindows();
                                // After TopMostTool.TopMostWindows runs, the password dialog opens
                                // in the dialog host named "Main" with the file name filled in,
                                // and its Result string is awaited.
                                password = await Dialog.Show<DocumentPasswordDialog>("Main").Initialize<DocumentPasswordDialogViewModel>(v =>
                                {
                                    v.FileName = Path.GetFileName(item);
                                }).GetResultAsync<string>();
                                // Cancel sets Result to null. A null or empty answer ends this
                                // file's loop and counts it as cancelled, without advancing index
                                // or Progress.
                                if (string.IsNullOrEmpty(password))
                                {
                                    cancelCount += 1;
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                Progress = 50 + Math.Round((double)index / FilePath.Length * 50, 0);
                                index += 1;
                                break;
                            }
                            finally
                            {
                                // Runs after success and after every failed attempt, so each
                                // attempt frees and disposes its document before the next load.
                                pdfDocument?.FreeMemory();
                                pdfDocument?.Dispose();
                            }
                        }
                    }
                    break;
                case FunctionType.WordCompress:
                    foreach (var item in FilePath)
                    {
                        while (true)
                        {
                            Aspose.Words.Document wordDocument = null;
                            try
                            {
                                // A password goes in only through LoadOptions here, so the plain
                                // constructor is used while no password has been entered.
                                if (string.IsNullOrEmpty(password))
                                {
                                    wordDocument = new Aspose.Words.Document(item);
                                }
                                else
                                {
                                    wordDocument = new Aspose.Words.Document(item, new Aspose.Words.LoadOptions(password));
                                }
                               
                                var dstFileName = Path.Combine(Path.GetDirectoryName(item), Path.GetFileNameWithoutExtension(item) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(item));
                                // The two numeric settings are passed to WordCompress unchanged. A
                                // false return leaves the file out of both counters, and it later
                                // shows up in the failure tip's count.
                                var flag = WordCompress.XConvert(wordDocument, dstFileName,96, 30);
                                if (flag)
                                {
                                    successCount += 1;
                                }
                                Progress = 50 + Math.Round((double)index / FilePath.Length * 50, 0);
                                index += 1;
                                break;
                            }
                            catch (IncorrectPasswordException ex)
                            {
                                //弹框输入密码
                                TopMostTool.TopMostWindows();
                                password = await Dialog.Show<DocumentPasswordDialog>("Main").Initialize<DocumentPasswordDialogViewModel>(v =>
                                {
                                    v.FileName = Path.GetFileName(item);
                                }).GetResultAsync<string>();
                                if (string.IsNullOrEmpty(password))
                                {
                                    cancelCount += 1;
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                Progress = 50 + Math.Round((double)index / FilePath.Length * 50, 0);
                                index += 1;
                                break;
                            }
                            wordDocument = null;
                           
                        }

                    }
                    break;
                case FunctionType.PptCompress:

                    foreach (var item in FilePath)
                    {
                        while (true)
                        {
                            Presentation Presentation = null;
                            try
                            {
                                if (string.IsNullOrEmpty(password))
                                {
                                    Presentation = new Presentation(item);
                                }
                                else
                                    Presentation = new Presentation(item, new Aspose.Slides.LoadOptions { Password = password });
                                var dstFileName = Path.Combine(Path.GetDirectoryName(item), Path.GetFileNameWithoutExtension(item) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(item));
                                var flag = SlideCompress.XConvert(Presentation, dstFileName,96, 80);
                                if (flag)
                                {
                                    successCount += 1;
                                }
                                Progress = 50 + Math.Round((double)index / FilePath.Length * 50, 0);
                                index += 1;
                                break;
                            }
                            catch (Aspose.Slides.InvalidPasswordException ex)
                            {
                                //弹框输入密码
                                TopMostTool.TopMostWindows();
                                password = await Dialog.Show<DocumentPasswordDialog>("Main").Initialize<DocumentPasswordDialogViewModel>(v =>
                                {
                                    v.FileName = Path.GetFileName(item);
                                }).GetResultAsync<string>();
                                if (string.IsNullOrEmpty(password))
                                {
                                    cancelCount += 1;
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                Progress = 50 + Math.Round((double)index / FilePath.Length * 50, 0);
                                index += 1;
                                break;
                            }
                            finally
                            {
                                // Disposes the presentation after every attempt, including
                                // attempts that ended in a password prompt.
                                Presentation?.Dispose();
                            }
                        }
                    }
                    break;
                case FunctionType.FileWordPptCompress:
                    foreach (var item in FilePath)
                    {
                        while (true)
                        {
                            // Routes each path by extension: Word formats go through Aspose.Words
                            // and every other path through Aspose.Slides, with the same retry and
                            // cancel rules as the single-type branches.
                            if (IsCheckWord(item))
                            {
                                Aspose.Words.Document wordDocument = null;
                                try
                                {
                                    if (string.IsNullOrEmpty(password))
                                    {
                                        wordDocument = new Aspose.Words.Document(item);
                                    }
                                    else
                                    {
                                        wordDocument = new Aspose.Words.Document(item, new Aspose.Words.LoadOptions(password));
                                    }

                                    var dstFileName = Path.Combine(Path.GetDirectoryName(item), Path.GetFileNameWithoutExtension(item) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(item));
                                    var flag = WordCompress.XConvert(wordDocument, dstFileName,96, 30);
                                    if (flag)
                                    {
                                        successCount += 1;
                                    }
                                    Progress = 50 + Math.Round((double)index / FilePath.Length * 50, 0);
                                    index += 1;
                                    break;
                                }
                                catch (IncorrectPasswordException ex)
                                {
                                    //弹框输入密码
                                    TopMostTool.TopMostWindows();
                                    password = await Dialog.Show<DocumentPasswordDialog>("Main").Initialize<DocumentPasswordDialogViewModel>(v =>
                                    {
                                        v.FileName = Path.GetFileName(item);
                                    }).GetResultAsync<string>();
                                    if (string.IsNullOrEmpty(password))
                                    {
                                        cancelCount += 1;
                                        break;
                                    }
                                }
                                catch (Exception)
                                {
                                    Progress = 50 + Math.Round((double)index / FilePath.Length * 50, 0);
                                    index += 1;
                                    break;
                                }
                                wordDocument = null;
                            }
                            else
                            {
                                Presentation Presentation = null;
                                try
                                {
                                    if (string.IsNullOrEmpty(password))
                                    {
                                        Presentation = new Presentation(item);
                                    }
                                    else
                                        Presentation = new Presentation(item, new Aspose.Slides.LoadOptions { Password = password });
                                    var dstFileName = Path.Combine(Path.GetDirectoryName(item), Path.GetFileNameWithoutExtension(item) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(item));
                                    var flag = SlideCompress.XConvert(Presentation, dstFileName,96, 80);
                                    if (flag)
                                    {
                                        successCount += 1;
                                    }
                                    Progress = 50 + Math.Round((double)index / FilePath.Length * 50, 0);
                                    index += 1;
                                    break;
                                }
                                catch (Aspose.Slides.InvalidPasswordException ex)
                                {
                                    //弹框输入密码
                                    TopMostTool.TopMostWindows();
                                    password = await Dialog.Show<DocumentPasswordDialog>("Main").Initialize<DocumentPasswordDialogViewModel>(v =>
                                    {
                                        v.FileName = Path.GetFileName(item);
                                    }).GetResultAsync<string>();
                                    if (string.IsNullOrEmpty(password))
                                    {
                                        cancelCount += 1;
                                        break;
                                    }
                                }
                                catch (Exception)
                                {
                                    Progress = 50 + Math.Round((double)index / FilePath.Length * 50, 0);
                                    index += 1;
                                    break;
                                }
                                finally
                                {
                                    Presentation?.Dispose();
                                }
                            }
                        }
                    }
                    break;

            }
            // Outcome handling runs through the application dispatcher. When Application.Current
            // is null, nothing is closed, reported or shown.
            Application.Current?.Dispatcher.Invoke(async () =>
            {
                // When every file was cancelled, control goes straight to the final else, which
                // only closes.
                if (FilePath.Length != cancelCount)
                {
                    // True when every file that was not cancelled compressed. With 4 files and 1
                    // cancelled, successCount must be 3. With 2, the else branch runs and its tip
                    // reports 4 - 2 = 2, which includes the cancelled file.
                    if (successCount == FilePath.Length - cancelCount)
                    {
                        //显示成功弹框
                        Progress = 100;
                        // Keeps the full bar visible for one second before the window closes and
                        // the rating prompt opens.
                        await Task.Delay(1000);
                        CloseAction?.Invoke();

                        // Each type reports its own completion and usage events and reads its own
                        // registry flag, which Finish uses to pick the follow-up window.
                        switch (CurrentCompressionType)
                        {
                            case FunctionType.PdfCompress: //PDF压缩
                                // ReportCompletionRate also receives
                                // SettingService.Instance.IsVip, read at the moment of reporting.
                                EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "pdf_cp_finish", RequestId, SettingService.Instance.IsVip);
                                EventBuiredReport.SendToZenveTor.ReportUsageCount("pdf_compress_finish");
                                Finish(RegistryHelper.GetValue<bool>("pdfCompress_firstScoring", false), "type_pdf_cp_like");
                                break;
                            case FunctionType.WordCompress: //Word压缩
                                EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "word_cp_finish", RequestId, SettingService.Instance.IsVip);
                                EventBuiredReport.SendToZenveTor.ReportUsageCount("word_compress_finish");
                                Finish(RegistryHelper.GetValue<bool>("wordCompress_firstScoring", false), "type_word_cp_like");
                                break;
                            case FunctionType.PptCompress: //Ppt压缩
                                EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "ppt_cp_finish", RequestId, SettingService.Instance.IsVip);
                                EventBuiredReport.SendToZenveTor.ReportUsageCount("ppt_compress_finish");
                                Finish(RegistryHelper.GetValue<bool>("pptCompress_firstScoring", false), "type_ppt_cp_like");
                                break;
                            case FunctionType.FileWordPptCompress: //文档压缩（PDF/word/Ppt）
                                EventBuiredReport.SendToZenveTor.ReportCompletionRate(CompletionRate_EventName, "fileWordPpt_cp_finish", RequestId, SettingService.Instance.IsVip);
                                EventBuiredReport.SendToZenveTor.ReportUsageCount("FileWordPpt_compress_finish");
                                Finish(RegistryHelper.GetValue<bool>("fileWordPptCompress_firstScoring", false), "type_fileWordPpt_cp_like");
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Each file is counted at most once, so in this branch successCount is
                        // below FilePath.Length and the condition holds. The Key183 text is
                        // formatted with the number of files not compressed.
                        if ((FilePath.Length - successCount) > 0)
                        {
                            CloseAction?.Invoke();
                            PromptInfoWindow.Instance.ShowTipInfo(string.Format(LanguageHelper.GetValue("Key183"), FilePath.Length - successCount), 2);
                        }
                    }
                }
                else
                {
                    //取消压缩，直接关闭
                    CloseAction?.Invoke();
                }

            }, DispatcherPriority.Normal);


        }

        /// <summary>
        /// word文档
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool IsCheckWord(string path)
        {
            // Lower-cases the extension so ".DOCX" and ".docx" test alike, then checks membership
            // in FileFomatHelper.SupportDocFormat.
            var extension = Path.GetExtension(path).ToLower();
            if (FileFomatHelper.SupportDocFormat.Contains(extension))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ppt文档
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool IsCheckPpt(string path)
        {
            // Same test as IsCheckWord, run against FileFomatHelper.SupportPptFormat.
            var extension = Path.GetExtension(path).ToLower();
            if (FileFomatHelper.SupportPptFormat.Contains(extension))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// flag is the per-type registry value read by the caller, and functionName is the event
        /// label handed to the satisfaction popup.
        /// </summary>
        private void Finish(bool flag,string functionName)
        {

            // True shows GrowSuccessInfoWindow with the Key27 text. False shows
            // SatisfactionPopupWindow with the current compression type, the Key27 and Key181
            // texts and functionName. Both windows open modelessly through Show.
            if (flag)
            {
                //弹出成功申请五星好评窗口
                var view = new GrowSuccessInfoWindow();
                view.ShowGrowSuccessInfo(LanguageHelper.GetValue("Key27"));
                view.Show();
            }
            else
            {
                //弹出满意度评分弹窗
                var view = new SatisfactionPopupWindow();
                view.ShowSatisfactionPopup(CurrentCompressionType, LanguageHelper.GetValue("Key27"), LanguageHelper.GetValue("Key181"), functionName);
                view.Show();
            }
        }
        #endregion
    }
}
