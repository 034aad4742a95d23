/*
 * Compresses each selected PDF, Word or PowerPoint file into a new copy beside the original. It
 * runs from LoadCommand once FilePath and CurrentCompressionType are set. OnLoad first animates
 * Progress to 50 and then walks the files in order. When a file needs a password it shows
 * DocumentPasswordDialog and retries, and an empty answer counts that file as cancelled. At the
 * end it closes through CloseAction and then either reports the finish event and shows a popup
 * through Finish, or shows a tip with the number of files not compressed.
 */
using Aspose.Pdf;
using Aspose.Slides;
using Aspose.Words;
using EasyPay.Utils;
using EventBuiredReport;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using TorlaVex.Analysis;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.Views;
using System;
using System.IO;
using System.Threading.Tasks;

namespace WellaRex.ViewModel
{
    public class DocumentCompressViewModel : ViewModelBase, IDialogResultable<bool>
    {
        /// <summary>
        /// Progress runs from 0 to 100. The first half is a fixed lead-in and the second half is
        /// shared out by file count.
        /// </summary>
        private double progress;
        private bool waitIconVisibility = true;
        public OperationCommand Operation { get; set; }
        /// <summary>
        /// CompletionRate_EventName and RequestId are only passed through to the completion-rate
        /// report at the end.
        /// </summary>
        public string CompletionRate_EventName { get; set; }
        public string RequestId { get; set; } 
        public string[] FilePath { get; set; }
        public FunctionType CurrentCompressionType { get; set; }
        public RelayCommand LoadCommand { get; set; }
        public bool WaitIconVisibility
        {
            get { return waitIconVisibility; }
            set { Set(ref waitIconVisibility, value); }
        }

        public double Progress
        {
            get { return progress; }
            set
            {
                Set(ref progress, value);
            }
        }
        public bool Result { get; set; }
        /// <summary>
        /// Set by the host. Every completion path calls it, so if it is not set the hosting dialog
        /// stays open.
        /// </summary>
        public Action CloseAction { get; set; }
        public DocumentCompressViewModel()
        {
            LoadCommand = new RelayCommand(OnLoad);
        }

        /// <summary>
        /// Files are handled strictly one after another. Each load and compress call runs
        /// synchronously between the awaits, and only the password prompt and the delays yield.
        /// </summary>
        private async void OnLoad()
        {
            int successCount = 0;
            int cancelCount = 0;
            // Five steps of 10 every 200 ms bring Progress from 0 to 50 in about a second before
            // any file is opened. This assumes Progress starts at 0.
            for (int i = 0; i < 5; i++)
            {
                await Task.Delay(200);
                Progress += 10;
            }
            // index is 1-based and only advances when a file gets through compression, so after
            // the last of N files Progress is 50 + N/N*50 = 100.
            int index = 1;
            // Shared by all files. A password entered for one file is tried first on every later
            // file, and it changes only when another prompt is answered.
            string password = string.Empty;
            switch (CurrentCompressionType)
            {
                case FunctionType.PdfCompress:
                        foreach (var item in this.FilePath)
                        {
                            // Retries the same file until it loads or the user cancels. Success,
                            // cancel and any other failure break out, while a password exception
                            // loops back with the newly entered password.
                            while (true)
                            {
                                Aspose.Pdf.Document documentpdf = null;
                                try
                                {
                                    // The first attempt passes the empty password, so an
                                    // unprotected PDF opens and a protected one throws
                                    // InvalidPasswordException.
                                    documentpdf = new Aspose.Pdf.Document(item, password);
                                    string outputDirectoryPdf = Path.GetDirectoryName(item);
                                    // Output is written next to the source as name_timestamp.ext,
                                    // with a 17-digit timestamp down to milliseconds. For example,
                                    // report.pdf becomes report_ plus the timestamp plus .pdf, so
                                    // the original is left in place.
                                    string outputFileNamePdf = Path.GetFileNameWithoutExtension(item) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(item);
                                    string filePathPdf = Path.Combine(outputDirectoryPdf, outputFileNamePdf);
                                    bool isSuccessCompress = DocumentCompress.PdfCompress.XConvert(documentpdf, filePathPdf, 30);
                                    if (isSuccessCompress) successCount++;
                                    // With 3 files, Progress is 50 + round(1/3*50) = 67 after the
                                    // first, 83 after the second and 100 after the third. A
                                    // cancelled file does not move it.
                                    this.Progress = 50 + Math.Round((double)index / FilePath.Length * 50, 0);
                                    index++;
                                    break;
                                }
                                catch (Aspose.Pdf.InvalidPasswordException ex)
                                {
                                    TopMostTool.TopMostWindows();
                                    // Awaits the dialog in the "Main" container. Its result is the
                                    // entered password, or null when the user cancels.
                                    password = await Dialog.Show<DocumentPasswordDialog>("Main")
                                    .Initialize<DocumentPasswordDialogViewModel>(v =>
                            {
                                        v.FileName = Path.GetFileName(item);
                                    })
                                    .GetResultAsync();
                                    // A null or empty answer ends the retry loop for this file
                                    // only. It is added to cancelCount and the foreach moves on to
                                    // the next file.
                                    if (string.IsNullOrEmpty(password))
                                    {
                                        cancelCount++;
                                        break;
                                    }
                                }
                                catch (Exception)
                                {
                                    break;
                                }
                                finally
                                {
                                    // Runs after success, after a password failure and after
                                    // cancel alike, so each attempt releases its document before a
                                    // retry opens a new one.
                                    documentpdf?.FreeMemory();
                                    documentpdf?.Dispose();
                                }
                            }
                        }
                    break;
                case FunctionType.WordCompress:
                    foreach (var item in this.FilePath)
                    {
                        while (true)
                        {
                            Aspose.Words.Document documentWord = null;
                            try
                            {
                                // Word files use the plain constructor until a password exists,
                                // and after that LoadOptions carrying it.
                                if (string.IsNullOrEmpty(password))
                                {
                                    documentWord = new Aspose.Words.Document(item);
                                }
                                else
                                {
                                    documentWord = new Aspose.Words.Document(item, new Aspose.Words.LoadOptions(password));
                                }
                                string outputDirectoryWord = Path.GetDirectoryName(item);
                                string outputFileNameWord = Path.GetFileNameWithoutExtension(item) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(item);
                                string filePathWord = Path.Combine(outputDirectoryWord, outputFileNameWord);
                                bool isSuccessCompressWord = DocumentCompress.WordCompress.XConvert(documentWord, filePathWord, 96, 30);
                                if (isSuccessCompressWord) successCount++;
                                this.Progress = 50 + Math.Round((double)index / FilePath.Length * 50, 0); index++;
                                break;
                            }
                            catch (Aspose.Words.IncorrectPasswordException ex)
                            {
                                TopMostTool.TopMostWindows();
                                password = await Dialog.Show<DocumentPasswordDialog>("Main")
                                .Initialize<DocumentPasswordDialogViewModel>(v =>
                        {
                                    v.FileName = Path.GetFileName(item);
                                })
                                 .GetResultAsync();
                                if (string.IsNullOrEmpty(password))
                                {
                                    cancelCount++;
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                break;
                            }
                        }
                    }
                    break;
                case FunctionType.PptCompress:
                    foreach (var item in this.FilePath)
                    {
                        while (true)
                        {
                            Presentation presentation = null;
                            try
                            {
                                // The same pattern as Word: a plain load first, and LoadOptions
                                // with Password once one has been entered.
                                if (string.IsNullOrEmpty(password))
                                {
                                    presentation = new Presentation(item); 
                                }
                                else
                                {
                                    presentation = new Presentation(item, new Aspose.Slides.LoadOptions { Password = password });  
                                }
                                string outputDirectoryPresentation = Path.GetDirectoryName(item);
                                string outputFileNamePresentation = Path.GetFileNameWithoutExtension(item) + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(item);
                                string filePathPresentation = Path.Combine(outputDirectoryPresentation, outputFileNamePresentation);
                                bool isSuccessCompressPresentation = DocumentCompress.SlideCompress.XConvert(presentation, filePathPresentation, 96, 80);
                                if (isSuccessCompressPresentation) successCount++;
                                this.Progress = 50 + Math.Round((double)index / FilePath.Length * 50, 0); index++;
                                break;
                            }
                            catch (Aspose.Slides.InvalidPasswordException ex)
                            {
                                TopMostTool.TopMostWindows();
                                password = await Dialog.Show<DocumentPasswordDialog>("Main")
                               .Initialize<DocumentPasswordDialogViewModel>(v => 
                                {
                                    v.FileName = Path.GetFileName(item);
                                })
                                .GetResultAsync();
                                if (string.IsNullOrEmpty(password))
                                {
                                    cancelCount++;
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                                break;
                            }
                            finally
                            {
                                // Disposes the presentation on every path, including before a
                                // password retry.
                                presentation?.Dispose();
                            }
                        }
                    }
                    break;
            }
            // The result handling is dispatched to the application's dispatcher. When
            // Application.Current is null none of it runs, including CloseAction.
            System.Windows.Application.Current?.Dispatcher.Invoke(async () =>
                 {
                     // If every file was cancelled the dialog only closes. Otherwise success is
                     // measured against the files that were not cancelled.
                     if (FilePath.Length != cancelCount)
                     {
                         // For example, 4 files with 1 cancelled need 3 successes to take this
                         // branch. Any XConvert call returning false sends the run to the else
                         // branch.
                         if (successCount == FilePath.Length - cancelCount)
                         {
                             this.Progress = 100;
                             // Holds the bar at 100 for a second before closing and showing the
                             // popup.
                             await Task.Delay(1000);
                             CloseAction?.Invoke();
                             switch (CurrentCompressionType)
                             {
                                 case FunctionType.PdfCompress:
                                     SendToZenveTor.ReportCompletionRate(this.CompletionRate_EventName, "pdf_cp_finish", this.RequestId, SettingService.Instance.IsVip);
                                     AnalysisManager.ReportCustomEvent("pdf_compress_finish");
                                     // A missing registry value yields null, which Finish treats
                                     // the same as false.
                                     Finish(UserConfigureHelper.GetRegistryKeyValue("pdfCompress_firstScoring")?.ToString(), "type_pdf_cp_like", "Pdf压缩");
                                     break;
                                 case FunctionType.WordCompress:
                                     SendToZenveTor.ReportCompletionRate(this.CompletionRate_EventName, "word_cp_finish", this.RequestId, SettingService.Instance.IsVip);
                                     AnalysisManager.ReportCustomEvent("word_compress_finish");
                                     Finish(UserConfigureHelper.GetRegistryKeyValue("wordCompress_firstScoring")?.ToString(), "type_word_cp_like", "Word压缩");
                                     break;
                                 case FunctionType.PptCompress:
                                     SendToZenveTor.ReportCompletionRate(this.CompletionRate_EventName, "ppt_cp_finish", this.RequestId, SettingService.Instance.IsVip);
                                     AnalysisManager.ReportCustomEvent("ppt_compress_finish");
                                     Finish(UserConfigureHelper.GetRegistryKeyValue("pptCompress_firstScoring")?.ToString(), "type_ppt_cp_like", "Ppt压缩");
                                     break;
                             }
                         }
                         else
                         {
                             // The count shown includes cancelled files. For example, 4 files with
                             // 1 cancelled and 2 successes shows 4 - 2 = 2.
                             if ((FilePath.Length - successCount) > 0)
                             {
                                 CloseAction?.Invoke();
                                 PromptInfoWindow.Instance.ShowTipInfo(String.Format(LanguageHelper.GetValue("Key183"), FilePath.Length - successCount));
                             }
                         }
                     }
                     else
                     {
                         CloseAction?.Invoke();
                     }
                 });

        }
        /// <summary>
        /// 成功后的弹窗信息
        /// </summary>
        private void Finish(string flag, string functionName, string decrible)
        {
            // Only a flag that parses as true, case-insensitively, shows GrowSuccessInfoWindow.
            // Null, empty or any other text shows the satisfaction popup, which is given the
            // compression type and functionName.
            if ((bool.TryParse(flag, out bool x) && x))
            {
                GrowSuccessInfoWindow growSuccessInfoWindow = new GrowSuccessInfoWindow();
                growSuccessInfoWindow.ShowGrowSuccessInfo(LanguageHelper.GetValue("Key27"));
                growSuccessInfoWindow.Show();
            }
            else
            {
                SatisfactionPopupWindow satisfactionPopup = new SatisfactionPopupWindow();
                satisfactionPopup.ShowSatisfactionPopup(this.CurrentCompressionType, LanguageHelper.GetValue("Key27"), LanguageHelper.GetValue("Key181"), functionName);
                satisfactionPopup.Show();
            }
        }
    }
}
