/*
 * Backs an image-compression dialog: bound properties hold the chosen resize mode, the output
 * format, the ratio or pixel size and the output folder, and the four mode flags feed
 * SelectCompressFormat. For VIP users, OnStartCompressCommand runs a background task that passes
 * each source path to CompressionImage. That method resizes the image with System.Drawing, writes
 * a copy with a "_1" suffix beside the source or into TargetFolderName, and opens Explorer on the
 * result. A continuation then hides the progress bar and, on the UI dispatcher, either shows the
 * error or closes the dialog and shows a notification. Other members build archive names, map
 * archive formats, copy sources to a temporary folder and handle archive progress events; the
 * constructor wires the commands and loads saved choices from SettingConfig.
 */
using EasyPay;
using EasyPay.Tool;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GoogleAnalysis.Shared;
using HandyControl.Controls;
using HandyControl.Data;
using HandyControl.Tools.Extension;
using WellaRex.Extensions;
using WellaRex.Models;
using WellaRex.Unrar;
using WellaRex.Utils;
using WellaRex.WPF.Models;
using NetZip.Models;
using SevenZip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace WellaRex.ViewModels
{
    /// <summary>
    /// Implements IDialogResultable&lt;string&gt; so that the dialog host can supply CloseAction,
    /// which is invoked after a successful run.
    /// </summary>
    public class CompressImageViewModel : ViewModelBase, IDialogResultable<string>
    {
        /// <summary>
        /// 源文件名称，文件名集数组
        /// </summary>
        private string[] sourceName;

        /// <summary>
        /// The array is stored before OriginalPathTargetFolderName runs, so that method sees the
        /// new first path.
        /// </summary>
        public string[] SourceName { get { return sourceName; }
            set
            {
                Set(ref sourceName, value);
                OriginalPathTargetFolderName();
            }
        }

        /// <summary>
        /// 原始文件夹是否导出
        /// </summary>
        private bool exportOrginalPath = true;

        public bool ExportOrginalPath { get { return exportOrginalPath; }
            set
            {
                // The broadcast flag makes MvvmLight also send a property-changed message;
                // switching the flag off leaves TargetFolderName as it is.
                Set(ref exportOrginalPath, value, true);
                if (value) OriginalPathTargetFolderName();
            }
        }

        /// <summary>
        /// 自定义文件夹是否导出
        /// </summary>
        private bool exportCustomPath;

        public bool ExportCustomPath { get { return exportCustomPath; }
            set
            {   
                Set(ref exportCustomPath, value,true);
            }
        }

        /// <summary>
        /// 目标文件夹地址
        /// </summary>
        private string targetFolderName;

        public string TargetFolderName
        {
            get { return targetFolderName; }
            set { Set(ref targetFolderName, value); }
        }

        /// <summary>
        /// 智能压缩
        /// </summary>
        private bool intelligenceCompress = true;

        /// <summary>
        /// Each of the four mode flags changes SelectCompressFormat only when set to true, so the
        /// flag switched on last decides the mode.
        /// </summary>
        public bool IntelligenceCompress
        {
            get { return intelligenceCompress; }
            set { Set(ref intelligenceCompress, value,true);
                if (value)
                    SelectCompressFormat = CompressFormat.IntelligenceCompress;
            }
        }

        /// <summary>
        /// 无损压缩
        /// </summary>
        private bool losslessgenceCompress;

        public bool LosslessgenceCompress
        {
            get { return losslessgenceCompress; }
            set { Set(ref losslessgenceCompress, value,true);
                if (value)
                    SelectCompressFormat = CompressFormat.LosslessgenceCompress;
            }
        }

        /// <summary>
        /// 等比压缩
        /// </summary>
        private bool equalRatioCompress;

        public bool EqualRatioCompress
        {
            get { return equalRatioCompress; }
            set { Set(ref equalRatioCompress, value,true);
                if (value)
                    SelectCompressFormat = CompressFormat.EqualRatioCompress;
            }
        }

        /// <summary>
        /// 指定像素压缩
        /// </summary>
        private bool specifyPixelsCompress;

        public bool SpecifyPixelsCompress
        {
            get { return specifyPixelsCompress; }
            set { Set(ref specifyPixelsCompress, value,true);
                if (value)
                    SelectCompressFormat = CompressFormat.SpecifyPixelsCompress;
            }
        }

        /// <summary>
        /// 是否原比压缩方式
        /// </summary>
        private bool isOriginalFormat =true;
        /// <summary>
        /// CompressionImage checks this flag first, so IsPng, IsJpeg and IsWebp only take effect
        /// while it is false.
        /// </summary>
        public bool IsOriginalFormat
        {
            get { return isOriginalFormat; }
            set { Set(ref isOriginalFormat,value,true); }
        }

        private bool isPng;
        public bool IsPng
        {
            get { return isPng; }
            set { Set(ref isPng, value,true); }
        }

        private bool isJpeg;
        public bool IsJpeg
        {
            get { return isJpeg; }
            set { Set(ref isJpeg, value,true); }
        }

        private bool isWebp;
        public bool IsWebp
        {
            get { return isWebp; }
            set { Set(ref isWebp, value,true); }
        }


        /// <summary>
        /// 比例
        /// </summary>
        private int imageCompressionRatio=50;

        /// <summary>
        /// Used only by EqualRatioCompress as a percentage of each side, for example 50 turns
        /// 1920x1080 into 960x540.
        /// </summary>
        public int ImageCompressionRatio
        {
            get { return imageCompressionRatio; }
            set { Set(ref imageCompressionRatio, value); }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        private string imageWidth="100";

        /// <summary>
        /// Parsed with int.Parse when compression starts, inside the task, so text that is not a
        /// number faults the task and the error is shown; an empty string becomes 0.
        /// </summary>
        public string ImageWidth
        {
            get { return imageWidth; }
            set { Set(ref imageWidth, value); }
        }

        /// <summary>
        /// 高度
        /// </summary>
        private string imageHeight="100";

        public string ImageHeight
        {
            get { return imageHeight; }
            set { Set(ref imageHeight, value); }
        }

        public ICommand BrowseTargetFolderCommand { get; private set; }

        public ICommand SetCompressTypeCommand { get; private set; }
        public ICommand StartCompressCommand { get; private set; }
        public ICommand BrowseSourceFileCommand { get; private set; }

        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// 是否是自定义压缩
        /// </summary>
        private bool customCompress;

        public bool CustomCompress
        {
            get { return customCompress; }
            set { Set(ref customCompress, value,true); }
        }

        /// <summary>
        /// 是否压缩完成后删除源文件
        /// </summary>
        private bool deleteSourceFile;
        public bool DeleteSourceFile
        {
            get { return deleteSourceFile; }
            set { Set(ref deleteSourceFile, value); }
        }




        /// <summary>
        /// 锁对象
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// IsEnabled starts true, and InitialConfig runs last so that the saved settings overwrite
        /// the field defaults.
        /// </summary>
        public CompressImageViewModel()
        {
            IsEnabled = true;
            StartCompressCommand = new RelayCommand(OnStartCompressCommand);
            BrowseTargetFolderCommand = new RelayCommand(OnBrowseTargetFolderCommand);
            LoadedCommand = new RelayCommand(OnLoaded);
            InitialConfig();
        }

        public void InitialConfig()
        {
            AnalysisServices.SendDataBuriedPoint("Vip页面-关闭");
            ExportCustomPath = SettingConfig.Instance.IsCompressExportCustomPath;
            // SourceName is still null at construction, so the setter's folder recalculation has
            // nothing to work from, and the next line sets the saved custom path anyway.
            ExportOrginalPath = SettingConfig.Instance.IsCompressExportOriginPath;
            TargetFolderName = SettingConfig.Instance.CompressExportCustomPath;

            if (SettingConfig.Instance.CustomCompressModel)
            {
                //自定义压缩
                CustomCompress = SettingConfig.Instance.CustomCompressModel;
                // CompressFormatModel is still null during construction, so the null-conditional
                // leaves SelectedCompressFormat null here.
                SelectedCompressFormat = CompressFormatModel?.FirstOrDefault(v => v.Name.Equals(SettingConfig.Instance.CompressFormat, StringComparison.OrdinalIgnoreCase));
                CompressionLever = SettingConfig.Instance.CompressSpeed;
            }
            else
            {
                //压缩完成后删除源文件
                DeleteSourceFile = SettingConfig.Instance.CompressCompletedDelete;
            }
        }

        /// <summary>
        /// Archive format entries, matched by Name in GetFormat and by the saved CompressFormat
        /// setting.
        /// </summary>
        public List<CompressFormatModel> CompressFormatModel { get; set; }

        /// <summary>
        /// The default enum value is IntelligenceCompress, which agrees with intelligenceCompress
        /// starting as true.
        /// </summary>
        private CompressFormat selectCompressFormat;
        public CompressFormat SelectCompressFormat
        {
            get { return selectCompressFormat; }
            set { Set(ref selectCompressFormat, value,true); }
        }


        /// <summary>
        /// GetExporZipName reads .Name from this entry without a null check, so it has to be set
        /// before that method is called.
        /// </summary>
        private CompressFormatModel selectedCompressFormat;
        public CompressFormatModel SelectedCompressFormat
        {
            get { return selectedCompressFormat; }
            set { Set(ref selectedCompressFormat, value,true); }
        }


        /// <summary>
        /// Percentage 0–100 of files processed, or the archive percentage from Sc_Compressing.
        /// </summary>
        private int progress;
        public int Progress
        {
            get { return progress; }
            set { Set(ref progress, value); }
        }


        private bool isProgressBarVisible;
        public bool IsProgressBarVisible
        {
            get { return isProgressBarVisible; }
            set { Set(ref isProgressBarVisible, value); }
        }

        private bool isEnabled;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { Set(ref isEnabled, value); }
        }

        /// <summary>
        /// Loaded from the saved CompressSpeed setting when custom compression is on.
        /// </summary>
        private int compressionLever;
        public int CompressionLever
        {
            get { return compressionLever; }
            set { Set(ref compressionLever, value); }
        }


        private void OnBrowseTargetFolderCommand()
        {
            var folderDialog = new SelectFolderDialog();
            // TargetFolderName changes only when the dialog is confirmed.
            if (folderDialog.ShowDialog())
            {
                string temp = folderDialog.Folder;
                TargetFolderName = temp;
            }
        }

        /// <summary>
        /// The checks run left to right, so User is read only after login succeeds and IsVIP only
        /// when User is not null.
        /// </summary>
        private bool IsVIP => UserAccountHelper.DefaultAccount.CurrentLoginStatus == LoginStatus.LoggedIn && UserAccountHelper.DefaultAccount.User != null && UserAccountHelper.DefaultAccount.User.IsVIP;

        private string tempDir;
        /// <summary>
        /// A non-empty App.ExeAction starts compression as soon as the view is loaded.
        /// </summary>
        public void OnLoaded()
        {
            if (!string.IsNullOrEmpty(App.ExeAction))
            {
                StartCompressCommand.Execute(null);
            }
            
        }

        private int CompressCase;
        private void OnStartCompressCommand()
        {

            // ExeAction is cleared after its analytics event so that a later start from the button
            // reports the other event.
            if (!string.IsNullOrEmpty(App.ExeAction))
            {
                AnalysisServices.SendDataBuriedPoint("图片压缩-右键压缩");
                App.ExeAction = null;
            }
            else
            {
                AnalysisServices.SendDataBuriedPoint("图片压缩-立即压缩");
            }
            // Without VIP, only the purchase view opens and no file is touched.
            if (IsVIP)
            {
                IsProgressBarVisible = true;
                // Captured by the task lambda and incremented only inside the progress update.
                var count = 0;
                Task.Factory.StartNew(() =>
                {
                    // A null sourceName throws here, which faults the task and ends in the error
                    // alert; the loop stops at the first file that throws.
                    foreach (var file in sourceName)
                    {
                        // This handle stays open while the image is processed. CompressionImage
                        // opens the file a second time for reading, which this handle's share
                        // mode allows.
                        using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            //压缩
                            CompressionImage(file, SelectCompressFormat, string.IsNullOrEmpty(ImageWidth) ? 0 : int.Parse(ImageWidth), string.IsNullOrEmpty(ImageHeight) ? 0 : int.Parse(ImageHeight), ImageCompressionRatio);
                            // The count is incremented before dividing, so the third of four files
                            // gives (3 / 4) * 100 = 75.
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() => { Progress = (int)(((double)++count / sourceName.Length) * 100); }, DispatcherPriority.Normal);
                        }
                    }
                }).ContinueWith((t) =>
                {
                    // The continuation runs whether or not the task faulted; the pause keeps the
                    // final progress visible briefly before the reset.
                    Thread.Sleep(500);
                    IsProgressBarVisible = false;
                    Progress = 0;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // On a fault only the base exception's message is shown and the dialog
                        // stays open; outputs already written for earlier files remain.
                        if (t.IsFaulted)
                        {
                            MessengerInstance.Send(new AlertMessage() { Title = "错误", Message = t.Exception.GetBaseException().Message });
                            return;
                        }
                        CloseAction?.Invoke();
                        // The notification text is looked up by resource key through
                        // LanguageHelper.GetValue, so the text follows the loaded language file.
                        WellaRex.Unrar.Notification.Show(new AppNotification(Utils.LanguageHelper.GetValue("Key27")), ShowAnimation.VerticalMove, false);
                    });
                });
            }
            else
            {
                //显示购买窗口
                UserAccountHelper.DefaultAccount.ShowPurchaseView();
            }
        }

        //压缩照片
        /// <summary>
        /// 压缩图片
        /// </summary>
        /// <param name="filePath">图片文件地址</param>
        /// <param name="compressFormat">压缩模式</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="percentage">比例（0-100）</param>
        private void CompressionImage(string filePath, CompressFormat compressFormat, int width=0, int height=0, int percentage=0)
        {
            // FileShare.ReadWrite lets this read open alongside the caller's handle on the same
            // file.
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Data that is not a readable image makes FromStream throw, and the exception ends
                // the whole batch.
                using (var image = System.Drawing.Image.FromStream(fs))
                {
                    // Quality 70 is used for every output except JPEG, which lowers it to 60.
                    long qualityPercentage = 70L;
                    Bitmap bitmap = null;
                    switch (compressFormat)
                    {
                        case CompressFormat.IntelligenceCompress:
                            // Fixed 50% of each side with integer division, for example 801x600
                            // becomes 400x300.
                            bitmap = new Bitmap(image, new System.Drawing.Size(image.Width * 50 / 100, image.Height * 50 / 100));
                            break;
                        case CompressFormat.LosslessgenceCompress:
                            // Same size as the source; only the re-encoding differs.
                            bitmap = new Bitmap(image);
                            break;
                        case CompressFormat.EqualRatioCompress:
                            // Integer math truncates, for example a width of 333 at 50% gives 166.
                            bitmap = new Bitmap(image, new System.Drawing.Size(image.Width * percentage / 100, image.Height * percentage / 100));
                            break;
                        case CompressFormat.SpecifyPixelsCompress:
                            // Exact pixel size, so the aspect ratio is not kept.
                            bitmap = new Bitmap(image, width, height);
                            break;
                    }

                    var _file = filePath;
                    if (ExportOrginalPath)
                    {
                        // For example C:\pics\a.jpg becomes C:\pics\a_1 before the extension is
                        // appended.
                        _file = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + "_1");
                    }
                    else
                    {
                        // Uses the chosen folder; a null TargetFolderName makes Path.Combine
                        // throw.
                        _file = Path.Combine(TargetFolderName, Path.GetFileNameWithoutExtension(filePath) + "_1");
                    }
                    // Checked in order: original extension, then .png, .jpeg and .webp.
                    if (IsOriginalFormat)
                    {
                        // When all four format flags are false, no extension is appended and the
                        // source's raw format is used for encoding.
                        _file += Path.GetExtension(filePath);
                    }
                    else if (IsPng)
                    {
                        _file += ".png";
                    }
                    else if (IsJpeg)
                    {
                        qualityPercentage = 60L;
                        _file += ".jpeg";
                    }
                    else if (IsWebp)
                    {
                        _file += ".webp";
                    }

                    try
                    {
                        System.Drawing.Imaging.Encoder quality = System.Drawing.Imaging.Encoder.Quality;
                        // One parameter slot, filled with the Quality setting on the next lines.
                        EncoderParameters encoderParams = new EncoderParameters(1);

                        EncoderParameter parameter = new EncoderParameter(quality, qualityPercentage);
                        encoderParams.Param[0] = parameter;
                        // The codec follows the chosen output format, or the source image's raw
                        // format when no conversion is chosen.
                        var outputFormat = IsOriginalFormat ? image.RawFormat : IsPng ? ImageFormat.Png : IsJpeg ? ImageFormat.Jpeg : image.RawFormat;
                        // WebP goes through SkiaSharp with the same quality number; File.Create
                        // replaces an existing file of that name.
                        if (IsWebp)
                        {
                            using (var output = File.Create(_file))
                            using (var webp = WellaRex.ViewModel.CompressImageViewModel.ToSkBitmap(bitmap))
                                webp.Encode(output, SkiaSharp.SKEncodedImageFormat.Webp, (int)qualityPercentage);
                        }
                        else
                        {
                            bitmap.Save(_file, GetEncoder(outputFormat), encoderParams);
                        }
                        encoderParams.Dispose();
                        parameter.Dispose();

                        // Runs once per file, so a batch opens one Explorer window for each image.
                        Process.Start("Explorer.exe", string.Format("/select,{0}", _file));
                    }
                    catch (Exception ex)
                    {
                        // A failed save is reported to analytics and passed on to the caller, and
                        // the bitmap is still disposed in finally.
                        AnalysisServices.SendExceptionTrack(ex.ToString());
                        // A bare throw keeps the original stack trace for the task's fault.
                        throw;
                    }
                    finally
                    {
                        bitmap.Dispose();
                    }
                }
            }
        }

        //流转Image图片进行渲染
        private BitmapImage InitImage(string filePath)
        {
            // The whole file is read into memory and decoded from a MemoryStream, so the file
            // handle is closed before the image is used.
            var bitImg = new BitmapImage();
            using (BinaryReader binReader = new BinaryReader(File.Open(filePath,
                                           FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                FileInfo fileInfo = new FileInfo(filePath);
                byte[] bytes = binReader.ReadBytes((int)fileInfo.Length);
                binReader.Close();
                bitImg = new BitmapImage();
                bitImg.BeginInit();
                bitImg.StreamSource = new MemoryStream(bytes);
                bitImg.EndInit();
                bitImg.CacheOption = BitmapCacheOption.OnLoad;
                binReader.Dispose();
            }
            return bitImg;
        }

        //获取图片格式
        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Returns the first codec whose FormatID equals the format's Guid, or null when none
            // matches.
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }
        //获取使用次数
        private int GetUseCount()
        {
            // A missing value or one that is not a number, such as "abc", counts as 0.
            var countStr = LocalDataFactory.GetLocalDataByCurrentEnv().GetValue("UseTime");
            if (string.IsNullOrEmpty(countStr))
            {
                return 0;
            }

            if (int.TryParse(countStr, out var value))
            {
                return value;
            }

            return 0;
        }

        //设置使用次数
        private void SetUseCount(int count)
        {
            LocalDataFactory.GetLocalDataByCurrentEnv().SetValue("UseTime", count.ToString());
        }

        /// <summary>
        /// The TryEnter and Exit pair only skips starting a task while another task holds the lock
        /// at that moment; the lock is free again before the new task takes it.
        /// </summary>
        private void DoCompress()
        {
            if (!Monitor.TryEnter(_lock))
            {
                return;
            }
            Monitor.Exit(_lock);
            new Task(() =>
            {
                lock (_lock)
                {
                    try
                    {
                        // Restored only when the dispatched work returns normally; if it throws,
                        // IsEnabled stays false and an alert is sent.
                        IsEnabled = false;
                        
                        // The text is fetched on the background thread, and only closing, the
                        // notification and the counter run on the UI thread.
                        string title = Utils.LanguageHelper.GetValue("Key27");//压缩完成！资源管理器已为您打开目标所在文件夹。
                        System.Windows.Application.Current.Dispatcher.Invoke(() => 
                        {
                            CloseAction?.Invoke();                            
                            WellaRex.Unrar.Notification.Show(new AppNotification(title), ShowAnimation.VerticalMove, false);

                            //合计使用次数
                            var count = GetUseCount();
                            // For example a stored "4" becomes "5".
                            SetUseCount(++count);

                        });
                        IsEnabled = true;
                    }
                    catch (Exception ex)
                    {
                        MessengerInstance.Send(new AlertMessage() { Title = "错误", Message = ex.Message });

                    }
                }
            }).Start();
        }


        private bool IsFileSource(string source)
        {
            // True only for a non-blank path to an existing file.
            return !(string.IsNullOrWhiteSpace(source) || !File.Exists(source));
        }

        private bool IsDirectorSource(string source)
        {
            return !(string.IsNullOrWhiteSpace(source) || !Directory.Exists(source));
        }

        /// <summary>
        /// Builds TargetFolderName\name + "." + the archive format name from the first source, for
        /// example C:\docs\report.txt with folder C:\out and format "zip" gives C:\out\report.zip,
        /// or C:\out\report(1).zip if that file exists. Replace removes every occurrence of the
        /// extension, and a first entry that is neither a file nor a folder leaves the name empty.
        /// </summary>
        public string GetExporZipName()
        {
            string filename = TargetFolderName;
            string sourcename = string.Empty;
            if (SourceName != null && SourceName.Length > 0 && !string.IsNullOrWhiteSpace(SourceName[0]))
            {
                if (IsFileSource(SourceName[0]))
                {
                    var temp = new FileInfo(SourceName[0]);
                    sourcename = temp.Name.Replace(temp.Extension, "");
                }
                if (IsDirectorSource(SourceName[0]))
                {
                    var temp = new DirectoryInfo(SourceName[0]);
                    sourcename = temp.Name;
                }
            }
            var file = DuplicateNameVerify(filename + "\\" + sourcename, "." + SelectedCompressFormat.Name);
            return file;
        }



        /// <summary>
        /// Recurses until a free name is found: if a.zip and a(1).zip exist, the result is
        /// a(2).zip. Only files are checked, not folders, and each existing file adds one level of
        /// recursion.
        /// </summary>
        public string DuplicateNameVerify(string fileName, string sufix,int? duplicationCount =null)
        {
            string result;
            if (!duplicationCount.HasValue)
            {
                result = fileName + sufix;
            }
            else
            {
                result = fileName + string.Format("({0})",duplicationCount) + sufix;
            }
            if (File.Exists(result))
            {
                int num = duplicationCount ?? 0;
                duplicationCount = num + 1;
                return DuplicateNameVerify(fileName, sufix, duplicationCount);
            }
            return result;
        }

        /// <summary>
        /// The match is case-sensitive; a null entry or an unknown name falls back to Zip.
        /// </summary>
        public OutArchiveFormat GetFormat()
        {
            OutArchiveFormat tempFormat = OutArchiveFormat.Zip;
            if (SelectedCompressFormat != null)
            {
                switch (SelectedCompressFormat.Name)
                {
                    case "zip":tempFormat = OutArchiveFormat.Zip;break;
                    case "7z": tempFormat = OutArchiveFormat.SevenZip; break;
                    case "tar": tempFormat = OutArchiveFormat.Tar; break;
                    case "gz": tempFormat = OutArchiveFormat.GZip; break;
                }
            }
            return tempFormat;
        }



        /// <summary>
        /// The temporary folder is removed first, and then each source is deleted only when
        /// DeleteSourceFile is set. A path is deleted as a file or, recursively, as a folder,
        /// depending on what exists at the time.
        /// </summary>
        private void Sc_CompressionFinished(object sender, EventArgs e)
        {
            //清空文件
            if (Directory.Exists(tempDir))
            {
                Directory.Delete(tempDir, true);
            }
            if (DeleteSourceFile)
            {
                foreach (var item in SourceName)
                {
                    if (IsFileSource(item))
                    {
                        File.Delete(item);
                    }

                    if (IsDirectorSource(item))
                    {
                        Directory.Delete(item,true);
                    }
                    
                }                
            }
            IsProgressBarVisible = false;
            ViewModelLocator.MainWindowViewModel.ClearProgress();
        }

        private void Sc_Compressing(object sender, ProgressEventArgs e)
        {
            IsProgressBarVisible = true;
            Progress = e.PercentDone;
            // The main window takes a fraction, so 45 percent becomes 0.45.
            ViewModelLocator.MainWindowViewModel.SetProgress(e.PercentDone / 100.0);
        }

        /// <summary>
        /// 复制文件源文件到临时文件夹
        /// </summary>
        public bool GetTempPath(string tempPath)
        {
            // tempPath is joined to file names by plain concatenation, so it has to end with a
            // separator, for example C:\tmp\ + a.txt.
            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }
            foreach (var item in SourceName)
            {
                //源文件
                if (IsFileSource(item))
                {
                    var sourceFile = new FileInfo(item);
                    sourceFile.CopyTo(tempPath + sourceFile.Name, true);
                }
                //源文件夹
                if (IsDirectorSource(item))
                {
                    // The folder's contents are merged straight into tempPath rather than under a
                    // subfolder named after the source.
                    CopyDirectory(item, tempPath, true);
                }
            }
            // Returns true whenever it returns: a failed file copy throws, while CopyDirectory's
            // result is not checked.
            return true;

        }

        /// <summary>
        /// Copies the files of SourcePath and then recurses into each subfolder, so src\sub\x.txt
        /// lands at dest\sub\x.txt. A source that does not exist still returns true, because
        /// success is set before the existence check.
        /// </summary>
        private bool CopyDirectory(string SourcePath, string DestinationPath, bool overwriteexisting)
        {
            bool success = false;
            try
            {
                // Trailing backslashes are added so that names can be appended by concatenation.
                SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\";
                DestinationPath = DestinationPath.EndsWith(@"\") ? DestinationPath : DestinationPath + @"\";
                success = true;
                if (Directory.Exists(SourcePath))
                {
                    if (!Directory.Exists(DestinationPath))
                    {
                        Directory.CreateDirectory(DestinationPath);
                    }

                    foreach (string fileName in Directory.GetFiles(SourcePath))
                    {
                        var sourceFile = new FileInfo(fileName);
                        sourceFile.CopyTo(DestinationPath + sourceFile.Name, overwriteexisting);
                    }

                    foreach (string drs in Directory.GetDirectories(SourcePath))
                    {
                        DirectoryInfo di = new DirectoryInfo(drs);
                        if (!CopyDirectory(drs, DestinationPath + di.Name, overwriteexisting))
                        {
                            success = false;
                        }
                    }
                }
                // The result is false when an exception is thrown while copying at this level
                // or when a subfolder copy fails.
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }


        /// <summary>
        /// For a file, the target becomes its folder (C:\pics\a.png gives C:\pics); for a folder,
        /// its parent (C:\pics\set gives C:\pics).
        /// </summary>
        private void OriginalPathTargetFolderName()
        {
            if (ExportOrginalPath && SourceName != null && SourceName.Length > 0)
            {
                var source = SourceName[0];
                if (!string.IsNullOrWhiteSpace(source))
                {
                    if (IsFileSource(source))
                    {
                        TargetFolderName = new FileInfo(source).DirectoryName;
                    }
                    if (IsDirectorSource(source))
                    {
                        TargetFolderName = new DirectoryInfo(source).Parent.FullName;
                    }
                }
            }

        }

        /// <summary>
        /// Applies the first true flag in the order intelligent, lossless, equal ratio, specified
        /// pixels; when none is true, the mode is left unchanged.
        /// </summary>
        private void CompressTypeChanged()
        {
            if (IntelligenceCompress)
            {
                SelectCompressFormat = CompressFormat.IntelligenceCompress;
                return;
            }

            if (LosslessgenceCompress)
            {
                SelectCompressFormat = CompressFormat.LosslessgenceCompress;
                return;
            }

            if (EqualRatioCompress)
            {
                SelectCompressFormat = CompressFormat.EqualRatioCompress;
                return;
            }
            if (SpecifyPixelsCompress)
            {
                SelectCompressFormat = CompressFormat.SpecifyPixelsCompress;
                return;
            }

        }

        /// <summary>
        /// Each of the four values has its own flag property and its own case in CompressionImage.
        /// </summary>
        public enum CompressFormat
        { 
            IntelligenceCompress,
            LosslessgenceCompress,
            EqualRatioCompress,
            SpecifyPixelsCompress 
        }

        #region IDialogResultable Implementation
        public string Result { get; set; }
        public Action CloseAction { get; set; }

        #endregion
    }
}
