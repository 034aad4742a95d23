/*
 * Runs the main window of the compression tool. The window is borderless and holds two tile pages,
 * and each page exists in two parallel layouts: the classic controls and the "_New" ones. Dropped
 * files come in through an ElevatedFileDroper window hook, not through WPF drop events. The drop
 * handler turns the drop point into device-independent units, finds which tile on the visible page
 * it landed on, filters the paths by extension and opens the matching HandyControl dialog under
 * the "Main" token. Document tiles report analytics and pass an access check first. Close_Click
 * counts exits, empties the temp folder, and shuts down or only hides the window.
 */
using WellaRex.Controls;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WellaRex.Views;
using System;
using System.IO;
using System.Runtime.InteropServices;
using EasyPay;
using EasyPay.Enums;
using System.Collections.ObjectModel;
using EasyPay.Utils;
using HandyControl.Tools.Extension;
using Microsoft.Win32;

namespace WellaRex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // The drag-drop hooks are wired after InitializeComponent because the drop handler
            // reads named tiles and pages that only exist once the XAML is loaded.
            InitializeComponent();
            //设置拖拽事件
            InitializeDragDropEvent();
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is actually down, so the check guards it.
            // Moving the window by dragging anywhere replaces the title bar that
            // WindowStyle="None" removes.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                this.DragMove();
            base.OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// 校验图片格式
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool IsCheckPicture(string path)
        {
            // Path.GetExtension keeps the leading dot and the result is lower-cased, so
            // "Photo.JPG" is looked up as ".jpg". Each of the sibling checks below uses the same
            // lookup against a different FileFomatHelper set.
            string extension = System.IO.Path.GetExtension(path).ToLower();
            return FileFomatHelper.SupportImageFormat.Contains(extension);
        }

        /// <summary>
        /// 校验压缩包格式
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool IsCheckArchive(string path)
        {
            string extension = System.IO.Path.GetExtension(path).ToLower();
            return FileFomatHelper.SupportUnzipFormat.Contains(extension);
        }

        /// <summary>
        /// 视频格式校验
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool IsCheckVideoArchive(string path)
        {
            string extension = System.IO.Path.GetExtension(path).ToLower();
            return FileFomatHelper.SupportVideoFormat.Contains(extension);
        }

        /// <summary>
        /// Word格式校验
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool IsCheckWord(string path)
        {
            string extension = System.IO.Path.GetExtension(path).ToLower();
            return FileFomatHelper.SupportDocFormat.Contains(extension);
        }

        /// <summary>
        /// Ppt格式校验
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool IsCheckPpt(string path)
        {
            string extension = System.IO.Path.GetExtension(path).ToLower();
            return FileFomatHelper.SupportPptFormat.Contains(extension);
        }

        #region 文件计数
        //计算文件夹中的文件个数（包括子文件夹）
        private int CountingAllFiles(string[] filePath)
        {
            int theFilesCount = 0;
            foreach (var d in filePath)
            {
                if (System.IO.File.Exists(d))
                {
                    theFilesCount++;
                }
                if (System.IO.Directory.Exists(d))
                {
                    int directoryFilesCount = Directory.GetFiles(d, "*.*", SearchOption.AllDirectories).Length;
                    theFilesCount += directoryFilesCount;
                }
            }
            return theFilesCount;
        }
        #endregion

        #region 标题栏按钮事件
        private void Hiden_Click(object sender, RoutedEventArgs e)
        {
            // Minimizing only changes the window state; running dialogs and progress windows are
            // untouched.
            this.WindowState = WindowState.Minimized;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            //安全中心退出app打点
            var registryKey = $"{UserAccountHelper.CurrentPlatform.ToString()}_exit_app_times";
            // The exit counter lives in the registry under a key prefixed by the current platform.
            // A missing value is read as "0" and becomes 1. A stored value that fails to parse
            // skips both the increment and the report.
            if (int.TryParse(UserConfigureHelper.GetRegistryKeyValue(registryKey)?.ToString() ?? "0", out int value))
            {
                value++;
                UserConfigureHelper.SetRegistryKey(registryKey, value);
                // The report carries whether a user is logged in, the new exit count, whether that
                // user is VIP (false when no user), and the active-day value.
                EventBuiredReport.SendToZenveTor.ReportCustomEvent("exit_app",
                    UserAccountHelper.DefaultAccount.User != null,
                    value,
                    UserAccountHelper.DefaultAccount.User != null &&
                    UserAccountHelper.DefaultAccount.User.IsVIP,
                    UserAccountHelper.ActiveDay);
            }
            //清理临时目录
            string TempFolderPath = Path.Combine(Path.GetTempPath(), "WellaRex");
            // Only the app's own "WellaRex" subfolder of the system temp path is emptied; the
            // folder itself is kept.
            if (Directory.Exists(TempFolderPath))
            {
                ClearDirectory(TempFolderPath);
            }

            var tasks = (Application.Current.Windows.OfType<TaskProgressView>()).Count();
            // Open TaskProgressView windows mean work is still running, so the main window is only
            // hidden and the process stays alive; with none open the application shuts down.
            if (tasks == 0)
            {
                Application.Current?.Shutdown();
            }
            else
            {
                Application.Current?.MainWindow.Hide();
            }
        }

        /// <summary>
        /// 清空文件夹内所有内容（包括子文件夹内的内容）
        /// </summary>
        /// <param name="path">要清空的目录字符串</param>
        public static void ClearDirectory(string path)
        {
            // Clears depth-first: each subfolder is emptied by a recursive call before
            // Directory.Delete removes it. The non-recursive Delete requires an empty folder, so
            // that order matters. Files in the current folder go last, and the top folder passed
            // in is left in place.
            try
            {
                if (Directory.Exists(path))
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(path);
                    DirectoryInfo[] directoryInfos = directoryInfo.GetDirectories();
                    for (int i = 0; i < directoryInfos.Length; i++)
                    {
                        ClearDirectory(directoryInfos[i].FullName);
                        Directory.Delete(directoryInfos[i].FullName);
                    }
                    FileInfo[] fileInfos = directoryInfo.GetFiles();
                    for (int i = 0; i < fileInfos.Length; i++)
                    {
                        FileInfo fileInfo = new FileInfo(fileInfos[i].FullName);
                        // Resetting attributes to Normal clears read-only flags, which would
                        // otherwise make File.Delete throw.
                        fileInfo.Attributes = FileAttributes.Normal;
                        File.Delete(fileInfos[i].FullName);
                    }
                }
            }
            catch (Exception ex) { }
        }

        #endregion

        #region 右侧折叠菜单
        private void ImgUnfoldMenu_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The unfold arrow and the second page indicator both show the secondary page; the
            // fold arrow and first indicator return to the first page.
            PanLeftAnimation();
        }
        private void ImgFoldMenu_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            PanRightAnimation();
        }
        private void EllipseOne_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            PanRightAnimation();
        }
        private void EllipseTwo_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            PanLeftAnimation();
        }

        /// <summary>
        /// 左滑动画
        /// </summary>
        private void PanLeftAnimation()
        {
            // The view model's IsEvritraLYS flag picks which layout is animated. Both branches do
            // the same thing with the classic or the "_New" controls.
            if (DataContext is MainWindowViewModel vm && vm.IsEvritraLYS)
            {
                var window = Window.GetWindow(imgRight_New);
                if (window != null)
                {
                    // The start offset is the window-relative X of the right-hand arrow image. The
                    // secondary page appears to slide in from that point; for example, an arrow at
                    // x=760 moves the page from 760 to 0 over 0.3 seconds.
                    Point translatePoint = imgRight_New.TransformToAncestor(window).Transform(new Point(0, 0));

                    var storyBoardOne = new DoubleAnimation();
                    storyBoardOne.From = translatePoint.X;
                    storyBoardOne.To = 0;
                    storyBoardOne.Duration = TimeSpan.FromSeconds(0.3);
                    storyBoardOne.FillBehavior = FillBehavior.HoldEnd;
                    // A fresh TranslateTransform is assigned before each animation, so every slide
                    // starts from the From value rather than from an earlier animation's held
                    // position. HoldEnd keeps the page at 0 once the slide finishes.
                    this.gridSecondaryPage_New.RenderTransform = new TranslateTransform();
                    this.gridSecondaryPage_New.RenderTransform.BeginAnimation(TranslateTransform.XProperty, storyBoardOne, HandoffBehavior.Compose);
                    // Visibility is switched as soon as the animation starts. The drop handler
                    // decides which tile set to hit-test from these IsVisible values.
                    this.gridSecondaryPage_New.Visibility = Visibility.Visible;
                    this.gridOneLevelPage_New.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                var window = Window.GetWindow(imgRight);
                if (window != null)
                {
                    Point translatePoint = imgRight.TransformToAncestor(window).Transform(new Point(0, 0));

                    var storyBoardOne = new DoubleAnimation();
                    storyBoardOne.From = translatePoint.X;
                    storyBoardOne.To = 0;
                    storyBoardOne.Duration = TimeSpan.FromSeconds(0.3);
                    storyBoardOne.FillBehavior = FillBehavior.HoldEnd;
                    this.gridSecondaryPage.RenderTransform = new TranslateTransform();
                    this.gridSecondaryPage.RenderTransform.BeginAnimation(TranslateTransform.XProperty, storyBoardOne, HandoffBehavior.Compose);
                    this.gridSecondaryPage.Visibility = Visibility.Visible;
                    this.gridOneLevelPage.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void PanRightAnimation()
        {
            if (DataContext is MainWindowViewModel vm && vm.IsEvritraLYS)
            {
                var storyBoardOneL = new DoubleAnimation();
                // Going back, the first page starts one full secondary-page width to the left and
                // slides right to 0. For a 900-wide page it moves from -900 to 0 in 0.3 seconds.
                storyBoardOneL.From = -gridSecondaryPage_New.ActualWidth;
                storyBoardOneL.To = 0;
                storyBoardOneL.Duration = TimeSpan.FromSeconds(0.3);
                storyBoardOneL.FillBehavior = FillBehavior.HoldEnd;
                this.gridOneLevelPage_New.RenderTransform = new TranslateTransform();
                this.gridOneLevelPage_New.RenderTransform.BeginAnimation(TranslateTransform.XProperty, storyBoardOneL, HandoffBehavior.Compose);
                this.gridSecondaryPage_New.Visibility = Visibility.Collapsed;
                this.gridOneLevelPage_New.Visibility = Visibility.Visible;
                return;
            }

            var storyBoardOne = new DoubleAnimation();
            storyBoardOne.From = -gridSecondaryPage.ActualWidth;
            storyBoardOne.To = 0;
            storyBoardOne.Duration = TimeSpan.FromSeconds(0.3);
            storyBoardOne.FillBehavior = FillBehavior.HoldEnd;
            this.gridOneLevelPage.RenderTransform = new TranslateTransform();
            this.gridOneLevelPage.RenderTransform.BeginAnimation(TranslateTransform.XProperty, storyBoardOne, HandoffBehavior.Compose);
            this.gridSecondaryPage.Visibility = Visibility.Collapsed;
            this.gridOneLevelPage.Visibility = Visibility.Visible;
        }
        #endregion

        #region 拖拽
        private void InitializeDragDropEvent()
        {
            // WPF drop handling is turned off, so dropped files reach this window only through the
            // droper's DragDrop event below.
            this.AllowDrop = false;
            double scale = 1d;
            var droper = new ElevatedFileDroper();
            // The HWND exists only from SourceInitialized on, so the hook source and the DPI scale
            // are captured there. M22 is the vertical device-to-DIP factor, for example 1.5 at 144
            // DPI.
            SourceInitialized += (sender, e) =>
            {
                var windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(this);
                droper.HwndSource = System.Windows.Interop.HwndSource.FromHwnd(windowInteropHelper.Handle); ;
                scale = droper.HwndSource.CompositionTarget.TransformToDevice.M22;
                droper.AddHook();
            };
            Closing += (sender, e) =>
            {
                // On closing, the message hook is removed and the account SDK is uninitialized,
                // which pairs with the AddHook call above.
                droper.RemoveHook();
                UserAccountHelper.Uninit360SDK();
            };
            droper.DragDrop += (sender, e) =>
            {
                // The drop point arrives in device pixels and is divided by the captured scale to
                // match WPF layout units. With a scale of 1.5, a drop at (300, 150) becomes (200,
                // 100). The same vertical factor is used for both axes.
                System.Windows.Point point = new System.Windows.Point(droper.DropPoint.X / scale, droper.DropPoint.Y / scale);
                // Hit-tests a tile by building its window-relative bounds from its top-left corner
                // and its ActualWidth and ActualHeight, then checking whether the converted drop
                // point falls inside them.
                bool IsHitTest(System.Windows.Controls.Control control)
                {
                    Point translatePoint = control.TransformToAncestor(this).Transform(new Point(0, 0));
                    Rect bounds = new Rect(translatePoint.X, translatePoint.Y, control.ActualWidth, control.ActualHeight);
                    return bounds.Contains(point);
                };

                //首页
                if (this.gridOneLevelPage.IsVisible || this.gridOneLevelPage_New.IsVisible)
                {
                    if (IsHitTest(BtnUncompress) || IsHitTest(BtnUncompress_New))//解压
                    {
                        // Only supported archive extensions are passed to the unpack dialog. If
                        // none of the dropped paths qualify, the drop is ignored without a
                        // message.
                        var files = droper.DropFilePaths.Where(x => IsCheckArchive(x)).ToArray();
                        if (files != null && files.Length > 0)
                        {
                            View.UncompressControl view = new View.UncompressControl();
                            // The dialog opens inside the root grid tagged hc:Dialog.Token="Main".
                            // Its result task is not awaited, so the handler returns as soon as
                            // the dialog is shown.
                            var task = HandyControl.Controls.Dialog.Show(view, "Main").Initialize<UncompressWindowViewModel>(v =>
                            {
                                v.SourceFileName = files;
                            }).GetResultAsync<bool>();
                            return;
                        }
                    }
                    else if (IsHitTest(BtnCompress) || IsHitTest(BtnCompress_New))//在线压缩
                    {
                        // Packing passes every dropped path unfiltered, folders included, to the
                        // compress dialog.
                        if (droper.DropFilePaths.Length > 0)
                        {
                            View.CompressControl view = new View.CompressControl();
                            var task = HandyControl.Controls.Dialog.Show(view, "Main").Initialize<CompressWindowViewModel>(v =>
                            {
                                v.SourceName = droper.DropFilePaths;
                            }).GetResultAsync<bool>();
                            return;
                        }
                    }
                    else if (IsHitTest(BtnCompressImage) || IsHitTest(BtnCompressImage_New))//图片压缩
                    {
                        var files = droper.DropFilePaths.Where(x => IsCheckPicture(x)).ToArray();
                        if (files != null && files.Length > 0)
                        {
                            // At most 50 images are accepted. Dropping 51 matching images shows
                            // the Key177 tip instead of the dialog, and any non-image paths are
                            // dropped from the count before this check.
                            if (files?.Length <= 50)
                            {
                                FrameworkElement view;
                                if (EasyPay.UserAccountHelper.CurrentPlatform == DataServicesPlatform.Official)
                                {
                                    view = new View.CompressImage();
                                }
                                else
                                {
                                    view = new View.CompressImage();
                                }
                                var task = HandyControl.Controls.Dialog.Show(view, "Main").Initialize<CompressImageViewModel>(v =>
                                {
                                    // Each accepted image path becomes one ImageCompressInfo
                                    // entry, in drop order, in the dialog's observable list.
                                    v.ImageCompressInfos =
                                    new ObservableCollection<CompressImageViewModel.ImageCompressInfo>(
                                        files.Select(file =>
                                        {
                                            return new CompressImageViewModel.ImageCompressInfo { FilePath = file, };
                                        }));
                                }).GetResultAsync<bool>();
                                return;
                            }
                            else
                            {
                                PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("Key177"), second: 2);
                            }
                        }
                    }
                    else if (IsHitTest(BtnCompressVideo) || IsHitTest(BtnCompressVideo_New))//视频压缩
                    {
                        var files = droper.DropFilePaths.Where(IsCheckVideoArchive).ToArray();
                        // The video dialog opens only when exactly one dropped path is a supported
                        // video. Two videos, or none, leave the drop unhandled.
                        if (files?.Length == 1)
                        {
                            View.CompressVideo view = new View.CompressVideo();
                            var task = HandyControl.Controls.Dialog.Show(view, "Main").Initialize<CompressVideoViewModel>(v =>
                            {
                                v.SourceName = files;
                            }).GetResultAsync<bool>();
                            return;
                        }
                    }
                }
                else if (this.gridSecondaryPage.IsVisible || this.gridSecondaryPage_New.IsVisible)
                {
                    if (IsHitTest(BtnPdfCompress) || IsHitTest(BtnPdfCompress_New))
                    {
                        // PDF is matched by its literal lower-cased ".pdf" extension rather than
                        // through a FileFomatHelper set.
                        var files = droper.DropFilePaths.Where(x => Path.GetExtension(x).ToLower() == ".pdf").ToArray();
                        if (files != null && files.Count() > 0)
                        {
                            // 打点
                            EasyPay.UserAccountHelper.PurchaseSource = "pdf_compress";
                            // A new request id ties this "select" completion-rate event to the
                            // events the document dialog reports under the same id and event name.
                            var requestId = Guid.NewGuid().ToString();
                            var eventName = "e_pdf_cp";
                            EventBuiredReport.SendToZenveTor.ReportCompletionRate(eventName, "pdf_cp_select", requestId, SettingService.Instance.IsVip);
                            EventBuiredReport.SendToZenveTor.ReportUsageCount("home_pdf_cp", SettingService.Instance.IsVip);
                            // A missing registry value leaves usedOnce false, so the first use
                            // counts as unused.
                            bool.TryParse(UserConfigureHelper.GetRegistryKeyValue("pdfCompress_userdOnce")?.ToString(), out bool usedOnce);
                            // Access is granted to a VIP, to a first use on the one platform
                            // checked here, or when a trial is still available. Any other case
                            // opens the purchase view instead.
                            if (SettingService.Instance.IsVip || (UserAccountHelper.CurrentPlatform == DataServicesPlatform.Qihoo && !usedOnce) || FeatureTrialHelp.IsCanTrial())
                            {
                                View.DocumentCompressView view = new View.DocumentCompressView();
                                var task = HandyControl.Controls.Dialog.Show(view, "Main").Initialize<DocumentCompressViewModel>(v =>
                                {
                                    v.FilePath = files;
                                    v.CurrentCompressionType = FunctionType.PdfCompress;
                                    v.RequestId = requestId;
                                    v.CompletionRate_EventName = eventName;
                                }).GetResultAsync<bool>();
                                // The dialog task is not awaited, so the used-once flag is written
                                // as soon as the dialog opens, whether or not compression
                                // finishes.
                                UserConfigureHelper.SetRegistryKey("pdfCompress_userdOnce", true);
                                return;
                            }
                            else
                            {
                                UserAccountHelper.DefaultAccount.ShowPurchaseView(false, "pdf压缩");
                            }
                        }
                    }
                    else if (IsHitTest(BtnWordCompress) || IsHitTest(BtnWordCompress_New))
                    {
                        // The Word tile mirrors the PDF flow with its own event names, registry
                        // flag and compression type, and filters paths through the Word format
                        // set.
                        var files = droper.DropFilePaths.Where(IsCheckWord).ToArray();
                        if (files != null && files.Count() > 0)
                        {
                            // 打点
                            EasyPay.UserAccountHelper.PurchaseSource = "word_compress";
                            var requestId = Guid.NewGuid().ToString();
                            var eventName = "e_word_cp";
                            EventBuiredReport.SendToZenveTor.ReportCompletionRate(eventName, "word_cp_select", requestId, SettingService.Instance.IsVip);
                            EventBuiredReport.SendToZenveTor.ReportUsageCount("home_word_cp", SettingService.Instance.IsVip);
                            // A separate used-once flag per document type means a free first use
                            // of PDF does not spend the Word one.
                            bool.TryParse(UserConfigureHelper.GetRegistryKeyValue("wordCompress_userdOnce")?.ToString(), out bool usedOnce);
                            if (SettingService.Instance.IsVip || (UserAccountHelper.CurrentPlatform == DataServicesPlatform.Qihoo && !usedOnce) || FeatureTrialHelp.IsCanTrial())
                            {
                                View.DocumentCompressView view = new View.DocumentCompressView();
                                var task = HandyControl.Controls.Dialog.Show(view, "Main").Initialize<DocumentCompressViewModel>(v =>
                                {
                                    v.FilePath = files;
                                    v.CurrentCompressionType = FunctionType.WordCompress;
                                    v.RequestId = requestId;
                                    v.CompletionRate_EventName = eventName;
                                }).GetResultAsync<bool>();
                                UserConfigureHelper.SetRegistryKey("wordCompress_userdOnce", true);
                                return;
                            }
                            else
                            {
                                UserAccountHelper.DefaultAccount.ShowPurchaseView(false, "word压缩");
                            }
                        }
                    }
                    else if (IsHitTest(BtnPptCompress) || IsHitTest(BtnPptCompress_New))
                    {
                        // The PowerPoint tile follows the same sequence: filter, report, check
                        // access, then open the dialog or the purchase view.
                        var files = droper.DropFilePaths.Where(IsCheckPpt).ToArray();
                        if (files != null && files.Count() > 0)
                        {
                            // 打点
                            EasyPay.UserAccountHelper.PurchaseSource = "ppt_compress";
                            var requestId = Guid.NewGuid().ToString();
                            var eventName = "e_ppt_cp";
                            EventBuiredReport.SendToZenveTor.ReportCompletionRate(eventName, "ppt_cp_select", requestId, SettingService.Instance.IsVip);
                            EventBuiredReport.SendToZenveTor.ReportUsageCount("home_ppt_cp", SettingService.Instance.IsVip);
                            bool.TryParse(UserConfigureHelper.GetRegistryKeyValue("pptCompress_userdOnce")?.ToString(), out bool usedOnce);
                            if (SettingService.Instance.IsVip || (UserAccountHelper.CurrentPlatform == DataServicesPlatform.Qihoo && !usedOnce) || FeatureTrialHelp.IsCanTrial())
                            {
                                View.DocumentCompressView view = new View.DocumentCompressView();
                                var task = HandyControl.Controls.Dialog.Show(view, "Main").Initialize<DocumentCompressViewModel>(v =>
                                {
                                    v.FilePath = files;
                                    v.CurrentCompressionType = FunctionType.PptCompress;
                                    v.RequestId = requestId;
                                    v.CompletionRate_EventName = eventName;
                                }).GetResultAsync<bool>();
                                // The used-once flag is set right after the dialog opens, as in
                                // the other document branches. Since this is the last branch, the
                                // handler ends here either way.
                                UserConfigureHelper.SetRegistryKey("pptCompress_userdOnce", true);
                            }
                            else
                            {
                                UserAccountHelper.DefaultAccount.ShowPurchaseView(false, "ppt压缩");
                            }
                        }
                    }
                }
            };
        }
        #endregion

        #region 设为默认提醒相关
        //设为默认提醒()
        private void CloseSetDefaultPopup(object sender, RoutedEventArgs e) => (this.DataContext as MainWindowViewModel).ShowSetDefaultPopup = false;
        //弹窗 "设置"
        private void SetDefault(object sender, RoutedEventArgs e)
        {
            (this.DataContext as MainWindowViewModel).ShowSetDefaultPopup = false;
            (this.DataContext as MainWindowViewModel).SetAsDefault = true;
        }
        #endregion
    }
}
