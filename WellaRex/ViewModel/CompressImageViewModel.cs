/*
 * Compresses a batch of user-picked images and writes each result next to its source or into a
 * chosen folder, named after the source plus "_1". Files enter ImageCompressInfos through
 * AddImage, and the mode and format booleans set what StartImageCompress does. After checks,
 * StartImageCompress runs a thread-pool task over the uncompressed items. Each item goes either to
 * CompressionImage, which resizes and re-encodes it, or to ZipImage, which searches encoder
 * quality toward a byte target, and the item is then marked done and Progress moves. A
 * continuation hides the bar, and when any item was processed it reports the finish, counts
 * usage, closes the window and shows a feedback window. ImageCompressInfos must be assigned before
 * any command runs, since AddImage, RemoveImage and the start check all use it directly.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using Torlavex.AppBase;
using WellaRex.Common.Helper;
using WellaRex.Enums;
using WellaRex.FileAssociation;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.UpgradeVersion;
using WellaRex.Utils;
using WellaRex.Views;
using Torlavex.AppBase.Account;
using HandyControl.Tools.Extension;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SkiaSharp;
using static EventBuiredReport.SendToZenveTor;
using System.Windows;
using WellaRex.View;

namespace WellaRex.ViewModel
{
	/// <summary>
	/// Result and CloseAction come from the dialog contract, and CloseAction is the only way the
	/// shown code closes its window.
	/// </summary>
	public class CompressImageViewModel : ViewModelBase, IDialogResultable<bool>
	{
		#region 枚举
		/// <summary>
		/// Each of the first four values picks a branch in CompressionImage.
		/// SpecifyFileSizeCompress never reaches that method, because the worker sends size mode to
		/// ZipImage instead.
		/// </summary>
		public enum CompressFormat
        {
			IntelligenceCompress,
			LosslessgenceCompress,
			EqualRatioCompress,
			SpecifyPixelsCompress,
			SpecifyFileSizeCompress
        }
		#endregion

		#region 属性

		/// <summary>
		/// 图片压缩完成率
		/// </summary>
		private readonly string CompletionRate_EventName = "e_img_cp";

		private object _lock = new object();

        #region 待压缩Image集合

        /// <summary>
        /// One row of the list. Only CompressedFileSize and IsCompressed raise change
        /// notifications, while the original size and pixel values are read again from disk on
        /// every get.
        /// </summary>
        public class ImageCompressInfo : INotifyPropertyChanged
        {

            public string FilePath { get; set; }

            public string FileName { get=>Path.GetFileName(FilePath); }

            /// <summary>
            /// Integer division truncates, so a 1,500-byte file shows "1KB" and anything under
            /// 1,024 bytes shows "0KB". A missing file shows "-".
            /// </summary>
            public string OriginFileSize { 
                get {
                    FileInfo info = new FileInfo(FilePath);
                    if (info.Exists)
                        return (info.Length / 1024).ToString() + "KB";
                    else
                        return "-";
                }
            }
            private string compressedFileSize = "-";
            public string CompressedFileSize { 
                get =>compressedFileSize;
                set {
                    compressedFileSize = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CompressedFileSize)));
                }
            }

            /// <summary>
            /// The whole image is decoded on every read, and the using block disposes it so the
            /// file is released. A 1920 by 1080 image gives "1920x1080".
            /// </summary>
            public string OriginPixelSize { 
                get
                {
                    if (File.Exists(FilePath))
                    {
                        using (var img = Image.FromFile(FilePath))
                        {
                            return string.Format("{0}x{1}", img.Width, img.Height);
                        }
                    }

                    return "-";
                }
            }

            private bool isCompressed;
            public bool IsCompressed { 
                get => isCompressed;
                set {
                    isCompressed = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsCompressed)));
                }
            }


            public event PropertyChangedEventHandler PropertyChanged;
        }
        #endregion

        /// <summary>
        /// Defaults to writing outputs beside the sources. Turning it on refreshes TargetFolderName
        /// from the first listed file.
        /// </summary>
        private bool exportOrginalPath = true;
		public bool ExportOrginalPath
		{
			get => exportOrginalPath;
			set
			{
				Set(ref exportOrginalPath, value, true);
				if (value)
				{
					OriginalPathTargetFolderName();
				}
			}
		}

		private bool exportCustomPath = false;

		public bool ExportCustomPath
		{
			get => exportCustomPath;
			set
			{
				Set(ref exportCustomPath, value, true);
			}
		}

		/// <summary>
		/// Output folder used when ExportOrginalPath is false. At the start of each such run it is
		/// stored in the registry when it exists, and the constructor restores it from there.
		/// </summary>
		private string targetFolderName;

		public string TargetFolderName
		{
			get => targetFolderName;
			set
			{
				Set(ref targetFolderName, value);
			}
		}

		public ICommand BrowseTargetFolderCommand { get; private set; }

		public ICommand SetCompressTypeCommand { get; private set; }

		public ICommand StartCompressCommand { get; private set; }

		public ICommand BrowseSourceFileCommand { get; private set; }

		public RelayCommand LoadedCommand { get; set; }

		public RelayCommand AddImageCommand { get; set; }

		public RelayCommand ClearListCommand { get; set; }

		public RelayCommand<ImageCompressInfo> RemoveImageCommand { get; set; }

        /// <summary>
        /// When true, the finish step calls CloseAction after a batch that processed any item.
        /// </summary>
        private bool autoClose = true;
        public bool AutoClose { 
			get => autoClose;
			set=> autoClose = value; }

		/// <summary>
		/// Defaults to true, which matches SelectCompressFormat's default of IntelligenceCompress,
		/// the first enum value. Like the other mode setters, it only pushes a mode when set to
		/// true, so clearing one flag leaves SelectCompressFormat unchanged until another flag is
		/// set.
		/// </summary>
		private bool intelligenceCompress = true;
		public bool IntelligenceCompress 
		{ 
			get => intelligenceCompress;
			set
			{
				Set(ref intelligenceCompress, value, true);
				if (value)
				{
                    SelectCompressFormat = CompressFormat.IntelligenceCompress;
                }
			}
		}

		private bool losslessgenceCompress;
		public bool LosslessgenceCompress
		{
			get => losslessgenceCompress;
			set
			{
				Set(ref losslessgenceCompress, value, true);
				if (value)
				{
					SelectCompressFormat = CompressFormat.LosslessgenceCompress;
				}
			}
		}

		private bool equalRatioCompress;
		
		public bool EqualRatioCompress
		{
			get => equalRatioCompress;
			set
			{
				Set(ref equalRatioCompress, value, true);
				if (value)
				{
					SelectCompressFormat = CompressFormat.EqualRatioCompress;
				}
			}
		}

		private bool specifyPixelsCompress;
		public bool SpecifyPixelsCompress
		{
			get => specifyPixelsCompress;
			set
			{
				Set(ref specifyPixelsCompress, value, true);
				if (value)
				{
					SelectCompressFormat = CompressFormat.SpecifyPixelsCompress;
				}
			}
		}

        /// <summary>
        /// The worker branches on this flag rather than on SelectCompressFormat, so this flag alone
        /// sends every item to ZipImage.
        /// </summary>
        private bool specifyFileSizeCompress;
        public bool SpecifyFileSizeCompress {
            get => specifyFileSizeCompress;
            set
            {
                Set(ref specifyFileSizeCompress, value);
                if (value) SelectCompressFormat = CompressFormat.SpecifyFileSizeCompress;
            }
        }

        /// <summary>
        /// Kept as text and parsed per item with int.TryParse. When parsing fails, fileLen stays 0
        /// and the item is still marked compressed with "0KB".
        /// </summary>
        private string specifyFileSize;
        public string SpecifyFileSize {
            get => specifyFileSize;
            set => Set(ref specifyFileSize, value);
        }

		/// <summary>
		/// Index 0 multiplies the number by 1024 and index 1 by 1024 times 1024. Any other index
		/// leaves the number as bytes.
		/// </summary>
		private int selectedFileSizeUnitIndex;
		public int SelectedFileSizeUnitIndex {
			get => selectedFileSizeUnitIndex;
			set => Set(ref selectedFileSizeUnitIndex, value);
		}

        /// <summary>
        /// Percent used by EqualRatioCompress. With the default 50, an 800 by 600 image becomes 400
        /// by 300.
        /// </summary>
        private int imageCompressionRatio = 50;
        public int ImageCompressionRatio
		{
			get => imageCompressionRatio;
			set
            {
				Set(ref imageCompressionRatio, value);
			}
        }

		/// <summary>
		/// The format flags are tested in the order original, PNG, JPEG, and the first true one
		/// sets the extension. When none is true, the output gets no extension.
		/// </summary>
		private bool isOriginalFormat;
		public bool IsOriginalFormat
		{
			get => isOriginalFormat;
			set
			{
				Set(ref isOriginalFormat, value, true);
			}
		}

		private bool isPng;
		public bool IsPng
		{
			get => isPng;
			set
			{
				Set(ref isPng, value, true);
			}
		}

		private bool isJpeg = true;
		public bool IsJpeg
		{
			get => isJpeg;
			set
			{
				Set(ref isJpeg, value, true);
			}
		}

		private bool isWebp;
		public bool IsWebp
		{
			get => isWebp;
			set
			{
				Set(ref isWebp, value, true);
			}
		}
		/// <summary>
		/// Parsed with int.Parse for every item in all non-size modes, so non-numeric text throws
		/// inside the worker. An empty value becomes 0.
		/// </summary>
		private string imageWidth;

		public string ImageWidth 
		{
			get => imageWidth; 
			set 
			{
				Set(ref imageWidth, value);
			} 
		}

		private string imageHeight;

		public string ImageHeight
		{
			get => imageHeight;
			set
			{
				Set(ref imageHeight, value);
			}
		}

		private bool customCompress;
		public bool CustomCompress
		{
			get => customCompress;
			set
			{
				Set(ref customCompress, value, true);
			}
		}

		private bool deleteSourceFile;
		public bool DeleteSourceFile
		{
			get => deleteSourceFile;
			set
			{
				Set(ref deleteSourceFile, value);
			}
		}

		/// <summary>
		/// Read by CompressionImage to pick the resize branch. Its name is also sent as a parameter
		/// of the start event.
		/// </summary>
		private CompressFormat selectCompressFormat;
		public CompressFormat SelectCompressFormat
		{
			get => selectCompressFormat;
			set
			{
				Set(ref selectCompressFormat, value, true);
			}
		}

		private CompressFormatModel selectedCompressFormat;

		public CompressFormatModel SelectedCompressFormat
		{
			get => selectedCompressFormat;
			set
			{
				Set(ref selectedCompressFormat, value, true);
			}
		}

		/// <summary>
		/// Percent of the whole list. For example, 1 item done out of 3 gives 33, because the cast
		/// truncates.
		/// </summary>
		private int progress;
		public int Progress
		{
			get => progress;
			set
			{
				Set(ref progress, value);
			}
		}

		private bool isProgressBarVisible;
		public bool IsProgressBarVisible 
		{
			get => isProgressBarVisible;
			set
			{
				Set(ref isProgressBarVisible, value);
			}
		}

		private bool isEnabled;
		public bool IsEnabled
		{
			get => isEnabled; 
			set 
			{
				Set(ref isEnabled, value);
			} 
		}
		private int compressionLever;
		public int CompressionLever 
		{
			get => compressionLever; 
			set
			{
				Set(ref compressionLever, value);
			}
		}
		/// <summary>
		/// Assigning a new collection refreshes TargetFolderName, makes a new RequestId and reports
		/// selection and usage. Adding to or clearing the existing collection triggers none of
		/// these.
		/// </summary>
		private ObservableCollection<ImageCompressInfo> imageCompressInfos;

		public ObservableCollection<ImageCompressInfo> ImageCompressInfos
		{
			get => imageCompressInfos;
			set
			{
				Set(ref imageCompressInfos, value);
				OriginalPathTargetFolderName();
                RequestId = Guid.NewGuid().ToString();
				//描点统计-完成率
				ReportCompletionRate(CompletionRate_EventName, "img_cp_select", RequestId, SettingService.Instance.IsVip);
				//用量统计 主页：图片压缩
				ReportUsageCount("home_img_cp", SettingService.Instance.IsVip);
            }
		}

		public List<CompressFormatModel> CompressFormatModel { get; set; }

		/// <summary>
		/// 打开窗口时传入的参数值，代表是哪个面板刚打开窗口时进行相关操作
		/// </summary>
		public OperationCommand Operation { get; set; }

		public bool Result { get; set; }

		public Action CloseAction { get; set; }
		/// <summary>
		/// Ties together the select, start and finish completion-rate reports. It stays null until
		/// ImageCompressInfos is first assigned.
		/// </summary>
		public string RequestId { get; set; }

        /// <summary>
        /// 选择文件夹
        /// </summary>
        private void OnBrowseTargetFolderCommand()
		{
			// When the dialog is cancelled, TargetFolderName keeps its old value.
			SelectFolderDialog folderDialog = new SelectFolderDialog();
			
			if (folderDialog.ShowDialog())
			{
				string foldername = folderDialog.Folder;

				TargetFolderName = foldername;
			}

		}

		/// <summary>
		/// 是否是VIP
		/// </summary>
		
		private bool IsVIP => AppManager.Current.Account.User.IsVip;

		#endregion

		#region 构造函数
		/// <summary>
		/// Wires the commands, then restores the last custom output folder. ExportCustomPath is set
		/// before ExportOrginalPath is cleared, and clearing it does not reload the folder from the
		/// list. That way the restored TargetFolderName assigned next is kept.
		/// </summary>
		public CompressImageViewModel()
		{
			IsEnabled = true;
			StartCompressCommand = new RelayCommand(OnStartCompressCommand);
			BrowseTargetFolderCommand = new RelayCommand(OnBrowseTargetFolderCommand);
			AddImageCommand = new RelayCommand(AddImage);
			RemoveImageCommand = new RelayCommand<ImageCompressInfo>(RemoveImage);
			ClearListCommand = new RelayCommand(ClearImageList);
			LoadedCommand = new RelayCommand(OnLoaded);
			// When the stored folder no longer exists, the default original-path mode stays.
			string saveFoldername = RegistryHelper.GetValue<string>("image_custom_outPath", "", "");
			if (Directory.Exists(saveFoldername))
			{
				ExportCustomPath = true;
				ExportOrginalPath = false;
				TargetFolderName = saveFoldername;
			}
		}
		#endregion

		#region 方法

		// <summary>
		/// 添加图片压缩
		/// </summary>
		private void AddImage()
		{
			OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Multiselect = true,
            };
            // Only these four extensions can be picked, but GDI+ decodes whatever the chosen file
            // actually holds.
            openFileDialog.Filter = "All Files|*.jpg;*.png;*.jpeg;*.bmp";
			if (openFileDialog.ShowDialog() == true)
			{
					var filePaths = openFileDialog.FileNames;
					foreach (string filePath in filePaths)
					{
						// Paths are compared ignoring case, so "C:\a.JPG" and "c:\A.jpg" count as
						// the same file, and the second one is skipped without notice.
						if (ImageCompressInfos.Any(info => info.FilePath.Equals(filePath, StringComparison.OrdinalIgnoreCase)))
						{
							continue;
						}
						ImageCompressInfos.Add(new ImageCompressInfo
						{
							FilePath = filePath
						});
					}
			}
		}

		/// <summary>
		/// 移除图片压缩文件
		/// </summary>
		/// <param name="info"></param>
		private void RemoveImage(ImageCompressInfo info)
		{
			// Removes by reference. A row that is not in the list is ignored.
			ImageCompressInfos.Remove(info);
		}

		/// <summary>
		/// 清空列表
		/// </summary>
		private void ClearImageList()
		{
			// Clears the backing collection in place, so bound views see the reset, but the
			// setter's RequestId and reports do not run.
			imageCompressInfos.Clear();
		}
		/// <summary>
		/// When the window was opened for ImageCompress, compression starts at once, through the
		/// same VIP and trial gate as the button.
		/// </summary>
		public void OnLoaded()
		{
			
            if (Operation == OperationCommand.ImageCompress)
            {
                StartCompressCommand.Execute(null);
            }
        }

		/// <summary>
		/// 开始操作
		/// </summary>

		private void OnStartCompressCommand()
		{
            // Returns early when the list is empty or every row is done. Pressing start again
            // after a finished batch does nothing until new files are added.
            if (ImageCompressInfos.Count == 0 || ImageCompressInfos.All(i => i.IsCompressed)) return;
            // Set before the gate so it is already in place if the VIP view is shown below.
            UserAccountHelper.PurchaseSource = "img_compress";
			//描点统计-完成率
			ReportCompletionRate(CompletionRate_EventName, "img_cp_start", RequestId, SettingService.Instance.IsVip);
			ReportPageCustomEvent("img_compress_func", SettingService.Instance.IsVip, SelectCompressFormat.ToString(), "");

            // Non-VIP users get through only while the trial helper allows it. Otherwise the VIP
            // view opens and no compression runs.
            if (IsVIP || FeatureTrialHelp.IsCanTrial())
            {
                StartImageCompress();
            }
            else
            {
                UserAccountHelper.ShowVipView("图片压缩");
                TopMostTool.TopMostWindows();
            }
            
        }

        private void StartImageCompress()
        {
            // In size mode, empty text or a size text of "0" stops the run.
            if (SpecifyFileSizeCompress && (string.IsNullOrEmpty(SpecifyFileSize) || SpecifyFileSize == "0"))
            {
                var error = new SubmitSuccessWindow("大小不能为空或者为0");
                error.Owner = Application.Current.MainWindow;
                error.ShowDialog();
                return;
            }

            // Both sides must be non-empty and not "0". Text such as "00" or "abc" passes here and
            // is parsed later in the worker.
            if (SpecifyPixelsCompress && (string.IsNullOrEmpty(ImageWidth) || ImageWidth == "0" || string.IsNullOrEmpty(ImageHeight) || ImageHeight == "0"))
            {
                var error = new SubmitSuccessWindow("大小不能为空或者为0");
                error.Owner = Application.Current.MainWindow;
                error.ShowDialog();
                return;
            }
            if (!ExportOrginalPath && Directory.Exists(TargetFolderName))
				RegistryHelper.SetValue("image_custom_outPath", TargetFolderName);
            IsProgressBarVisible = true;


            // The counter and the path list are captured by the task, and only the worker thread
            // writes them while it runs.
            int i = 0;
            List<string> OutPathList = new List<string>();
            // The loop enumerates ImageCompressInfos directly, so the list must not change while a
            // batch is running.
            Task.Factory.StartNew(() =>
            {
                foreach (var item in ImageCompressInfos)
                {
                    // Rows finished in an earlier batch are skipped, so a later run handles only
                    // newly added files.
                    if (item.IsCompressed)
                        continue;
                    long fileLen = 0;
                    if (!SpecifyFileSizeCompress)
                    {
                        fileLen = CompressionImage(item.FilePath, SelectCompressFormat, ref OutPathList, (string.IsNullOrEmpty(ImageWidth) ? 0 : int.Parse(ImageWidth)),
                          (string.IsNullOrEmpty(ImageHeight) ? 0 : int.Parse(ImageHeight)), ImageCompressionRatio);
                    }
                    else
                    {
                        if(int.TryParse(SpecifyFileSize,out int fileSize))
                        {
                            if(fileSize==0)
                            {
                                // A parsed size of 0 skips the row without counting it or marking
                                // it done.
                                continue;
                            }
                            // For example, "200" with index 0 becomes 204,800 bytes. The tolerance
                            // is a tenth of that, 20,480, so ZipImage accepts sizes from 184,320
                            // to 204,800 bytes.
                            if (selectedFileSizeUnitIndex == 0)
                                fileSize *= 1024;
                            else if (selectedFileSizeUnitIndex == 1)
                                fileSize *= 1024 * 1024;
                            int newValue = fileSize / 10;
                            fileLen = ZipImage(item.FilePath, fileSize, newValue);

                        }
                    }




                    i++;
                    Dispatcher.CurrentDispatcher.Invoke(() =>
                    {
                        item.IsCompressed = true;
                        item.CompressedFileSize = (fileLen / 1024).ToString() + "KB";
                        // Divides by the full list count, including rows done earlier. For
                        // example, 2 of 4 gives 50.
                        Progress = (int)((double)i / imageCompressInfos.Count * 100);
                    }, DispatcherPriority.Normal);
                }
            }).ContinueWith(t =>
            {
                // The half-second pause leaves the bar at its last value before it is hidden and
                // reset.
                Thread.Sleep(500);
                IsProgressBarVisible = false;
                Progress = 0;
                if (t.IsFaulted)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var error = new SubmitSuccessWindow(t.Exception.GetBaseException().Message);
                        error.Owner = Application.Current.MainWindow;
                        error.ShowDialog();
                    });
                    return;
                }
                // CompressionImage adds paths only when IsOpenFolder is on, and ZipImage never
                // adds any. The finish report, usage count, auto-close and popups run once any
                // item was processed.
                if (i > 0)
                {
                    if (SettingService.Instance.IsOpenFolder && OutPathList.Count > 0)
                    {
                        SelectItemsHelper.SelectFileObjects(OutPathList.ToArray());
                    }
                    //描点统计-完成率
                    ReportCompletionRate(CompletionRate_EventName, "img_cp_finish", RequestId, SettingService.Instance.IsVip);
                    ReportUsageCount("image_compress_finish");
                    // A running count of finished batches kept in the registry.
                    int usetime = RegistryHelper.GetValue<int>("usetime", 0, "");
                    RegistryHelper.SetValue("usetime", ++usetime);
                    
                    // The continuation runs off the UI thread, so window work is sent to the
                    // application dispatcher.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        //如果发生了相关操作，传入true使窗口自动关闭
                        if (AutoClose)
                            CloseAction?.Invoke();

                        // The registry flag chooses the window. When it is true a success window
                        // opens, otherwise the satisfaction popup for image compression.
                        if (RegistryHelper.GetValue<bool>("imgCompress_firstScoring", false, ""))
                        {
                            GrowSuccessInfoWindow window = new GrowSuccessInfoWindow();
                            window.ShowGrowSuccessInfo(LanguageHelper.GetValue("Key27"));
                            window.Show();
                        }
                        else
                        {
                            SatisfactionPopupWindow satisfactionPopup = new SatisfactionPopupWindow();
                            satisfactionPopup.ShowSatisfactionPopup(FunctionType.ImageCompression, LanguageHelper.GetValue("Key27"), LanguageHelper.GetValue("Key163"), "type_img_cp_like");
                            satisfactionPopup.Show();
                        }
                    });
                }
            });
        }

		/// <summary>
		/// Decodes the source with shared read access, makes a resized copy for the mode, saves it
		/// with a quality parameter and returns the length of the written file. For example, smart
		/// mode turns 1000 by 800 into 500 by 400, and integer math turns a width of 333 into 166.
		/// </summary>
		private long CompressionImage(string filePath, CompressFormat compressFormat, ref List<string> OutPathList, int width=0, int height=0, int percentage=0)
        {
            using (var file = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
				// 使用每个图片进行实例化
				using (Image originalImage = Image.FromStream(file))
				{
					// Quality 70 is used unless JPEG output is chosen, which lowers it to 60.
					long imageCompressQuality = 70;
					Bitmap bitmap = null;
					if(compressFormat == CompressFormat.IntelligenceCompress)
					{
						// 智能压缩50%
						bitmap = new Bitmap(originalImage, new System.Drawing.Size(originalImage.Width * 50 / 100, originalImage.Height * 50 / 100));
					}
					else if (compressFormat == CompressFormat.LosslessgenceCompress)
					{
						// 未压缩
						bitmap = new Bitmap(originalImage);
					}
					else if (compressFormat == CompressFormat.EqualRatioCompress)
					{
						// 等比例压缩
						bitmap = new Bitmap(originalImage, new System.Drawing.Size(originalImage.Width * percentage/ 100, originalImage.Height * percentage / 100));
					}
					else if (compressFormat == CompressFormat.SpecifyPixelsCompress)
					{
						// Stretches to exactly the requested width and height, so the aspect ratio
						// is not kept.
						bitmap = new Bitmap(originalImage, width, height);
					}

					// For example, C:\pics\cat.png becomes cat_1 plus the extension chosen below,
					// either in C:\pics or in TargetFolderName.
					var newPath = filePath;
					if (ExportOrginalPath)
					{
						newPath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) +"_1");
					}
					else
					{
						newPath = Path.Combine(TargetFolderName, Path.GetFileNameWithoutExtension(filePath) + "_1");
					}

					if (IsOriginalFormat)
						newPath += Path.GetExtension(filePath);
					else if (IsPng)
						newPath += ".png";
					else if (IsJpeg)
					{
						imageCompressQuality = 60;
						newPath += ".jpeg";
					}
					else if (IsWebp)
						newPath += ".webp";

					try
					{
						Encoder myEncoder = Encoder.Quality;
						EncoderParameters myEncoderParameters = new EncoderParameters(1);
						EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, imageCompressQuality);
						myEncoderParameters.Param[0] = myEncoderParameter;
						// Creates the output folder when it is missing and does nothing when it
						// exists.
						Directory.CreateDirectory(Path.GetDirectoryName(newPath));
						// The codec follows the format flags above, and the original format uses the
						// source's RawFormat.
						if (IsWebp)
						{
							using (var output = File.Create(newPath))
							using (var webp = ToSkBitmap(bitmap))
								webp.Encode(output, SKEncodedImageFormat.Webp, (int)imageCompressQuality);
						}
						else
							bitmap.Save(newPath, GetEncoder(IsOriginalFormat ? originalImage.RawFormat : IsPng ? ImageFormat.Png : IsJpeg ? ImageFormat.Jpeg : originalImage.RawFormat), myEncoderParameters);
						myEncoderParameters.Dispose();
						myEncoderParameter.Dispose();
						if (SettingService.Instance.IsOpenFolder)
							OutPathList.Add(newPath);
						
					}
					finally
					{
						// The bitmap is disposed whether the save succeeded or not.
						bitmap?.Dispose();
					}
					var info = new FileInfo(newPath);
					return info.Length;
				}
			}

		}

       

		/// <summary>
		/// Reads all bytes into memory before decoding, so the BitmapImage works from a
		/// MemoryStream and not from the file handle that the using block closes.
		/// </summary>
		private BitmapImage InitImage(string filePath)
		{
			BitmapImage bitmapImage = null;
			using (BinaryReader binary = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			{
				var file = new FileInfo(filePath);
				byte[] data = binary.ReadBytes((int)file.Length);
				binary.Close();
				bitmapImage = new BitmapImage();
				bitmapImage.BeginInit();
				bitmapImage.StreamSource = new MemoryStream(data);
				bitmapImage.EndInit();
				bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
				binary.Dispose();
			}
            return bitmapImage;
		}

		/// <summary>
		/// Linear search of the installed codecs for one whose FormatID equals the format's Guid.
		/// It returns null when none matches.
		/// </summary>
		private static ImageCodecInfo GetEncoder(ImageFormat format)
		{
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

		/// <summary>
		/// GDI+ has no WebP encoder, so the image is handed to SkiaSharp through a lossless PNG
		/// in memory; SkiaSharp's WebP encoder takes the same 0 to 100 quality.
		/// </summary>
		internal static SKBitmap ToSkBitmap(Image image)
		{
			using (var png = new MemoryStream())
			{
				image.Save(png, ImageFormat.Png);
				png.Position = 0;
				return SKBitmap.Decode(png);
			}
		}

		/// <summary>
		/// 原始路径替换输出文件夹
		/// </summary>
		private void OriginalPathTargetFolderName()
        {
			// Only in original-path mode with at least one row, and only the first row counts.
			// C:\pics\a.jpg gives C:\pics, and a directory path gives its parent.
			if (exportOrginalPath && imageCompressInfos != null && imageCompressInfos.Count > 0)
			{
				string filePath = imageCompressInfos.First().FilePath;
				if (!string.IsNullOrWhiteSpace(filePath))
				{
					if (File.Exists(filePath))
					{
						TargetFolderName = new FileInfo(filePath).DirectoryName;
					}
					else if (Directory.Exists(filePath))
					{
						TargetFolderName = new DirectoryInfo(filePath).Parent.FullName;
					}
				}

			}
		}

		/// <summary>
		/// 选择图片压缩模式切换
		/// </summary>
		private void CompressTypeChanged()
		{
			// Derives the mode from the first true flag in the order smart, lossless, ratio,
			// pixels. Size mode is not among them.
			if (IntelligenceCompress)
			{
				SelectCompressFormat = CompressFormat.IntelligenceCompress;
			}
			else if (LosslessgenceCompress)
			{
				SelectCompressFormat = CompressFormat.LosslessgenceCompress;
			}
			else if (EqualRatioCompress)
			{
				SelectCompressFormat = CompressFormat.EqualRatioCompress;
			}
			else if (SpecifyPixelsCompress)
			{
				SelectCompressFormat = CompressFormat.SpecifyPixelsCompress;
			}
		}

		///<summary>
		///压缩图片到指定大小
		///</summary>
		///<param name="filePath">图片源文件路径</param>
		///<param name="targetLen">图片体积目标值,单位为Byte,输出图片体积小于此目标值</param>
		///<param name="nearlyLen">图片体积目标值的容差, 单位为Byte</param>
		///<returns>压缩后文件的大小</returns>
		public long ZipImage(string filePath, long targetLen, long nearlyLen)
		{
			// Saves once in the source format to measure a base size, then binary-searches encoder
			// quality and re-encodes into the same stream. It stops when the length falls inside
			// the window, when the bounds meet, or when the midpoint stops moving. The last stream
			// is then decoded and written to the output path.
			MemoryStream stream = new MemoryStream();
			Image img = Image.FromFile(filePath);
			img.Save(stream, img.RawFormat);// 先保存一次才能得到容量

			long streamLen = stream.Length;//保存压缩后体积
			long minLen = targetLen - nearlyLen;//压缩图片的最小体积

			// For example, a 1,000,000-byte base and a target of 204,800 give a start quality of
			// 20, which serves as the lower search bound.
			float StartQuality = (long)Math.Floor(100.0 * targetLen / streamLen); //压缩开始质量设置为体积比例  
			EncoderParameters eps = new EncoderParameters(1);
            ImageFormat targetFormat;
            if (isOriginalFormat)
                targetFormat = img.RawFormat;
            else if (isPng)
                targetFormat = ImageFormat.Png;
            else
                targetFormat = ImageFormat.Jpeg;
            ImageCodecInfo iciinfo = GetEncoder(targetFormat);
			long start = Math.Min((long)StartQuality, 100);
			long end = 100;
            // For WebP the image is converted once, and only the encoding is repeated.
            SKBitmap webp = isWebp ? ToSkBitmap(img) : null;
            while (true)
            {
                // With bounds 20 and 100, the first try is quality 60. When it is too large, the
                // upper bound drops to 60 and the next try is 40.
                long mid = (start + end) / 2;
                eps.Param[0] = new EncoderParameter(Encoder.Quality, mid);
                stream.SetLength(0);
                stream.Position = 0;
                if (isWebp)
                    webp.Encode(stream, SKEncodedImageFormat.Webp, (int)mid);
                else
                    img.Save(stream, iciinfo, eps);

                // Accepts any length from targetLen minus nearlyLen up to targetLen.
                if (stream.Length >= minLen && (stream.Length <= targetLen))
                    break;

                if (start >= end)
                    break;

                // Bounds move to mid itself, not mid plus or minus one, which is why the loop
                // needs the midpoint check below to end.
                if (stream.Length < minLen)
                    start = mid;
                else
                    end = mid;

                long nextMid = (start + end) / 2;

                // With bounds 40 and 41, the midpoint stays 40, so the loop ends and keeps the
                // last encoding.
                if (nextMid == mid) // 经过转换后到了一样的int值，说明已经达到最低，差值为一的位置
                    break;

            }

            // The image is rebuilt from the last searched stream, so its format is targetFormat.
            // WebP bytes, which GDI+ can't read, are written out as they are.
            img.Dispose();
            stream.Position = 0;
            img = isWebp ? null : Image.FromStream(stream);
            var newPath = filePath;
            if (ExportOrginalPath)
            {
                newPath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + "_1");
            }
            else
            {
                newPath = Path.Combine(TargetFolderName, Path.GetFileNameWithoutExtension(filePath) + "_1");
            }
            // Output naming matches CompressionImage: the source name plus "_1", then the
            // extension from the format flags.
            if (IsOriginalFormat)
                newPath += Path.GetExtension(filePath);
            else if (IsPng)
                newPath += ".png";
            else if (IsJpeg)
            {
                StartQuality = 60;
                newPath += ".jpeg";
            }
            else if (IsWebp)
                newPath += ".webp";
            Directory.CreateDirectory(Path.GetDirectoryName(newPath));

            // Saving uses the searched encoder and quality, and the returned size is read from
            // the written file.
            if (isWebp)
                File.WriteAllBytes(newPath, stream.ToArray());
            else
                img.Save(newPath, iciinfo, eps);
            img?.Dispose();
            webp?.Dispose();
            stream.Dispose();
            eps.Dispose();
            var info = new FileInfo(newPath);
            return info.Length;
        }

        #endregion
    }
}
