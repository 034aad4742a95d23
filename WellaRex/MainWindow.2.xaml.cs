using WellaRex.Common.Helper;
using WellaRex.Common.Models;
using WellaRex.ConstVersion;
using WellaRex.Controls;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.User;
using WellaRex.UserControls;
using WellaRex.Utils;
using Torlavex.AppBase;
using Torlavex.AppBase.BrowserCompositePay.Download;
using Torlavex.AppBase.DataProvider;
using WellaRex.Models.EventBurial.FileCompress;
using WellaRex.ViewModel;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WellaRex.Models.EventBurial.AppDefault;
using WellaRex.Common.Helpers;
using WellaRex.SettingControls;
using WellaRex.Views;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using HandyControl.Data;
using WellaRex.Windows;
using WellaRex.FileAssociation;
using WellaRex.FileAssociation.Microsoft.RegHelper;
using WellaRex.Common;
using Torlavex.AppBase.Download.Extensions;
using WellaRex.Common.Helpers.FileDefaultApp;
using WellaRex.Extensions;
using WellaRex.UpgradeVersion;
using WellaRex.Models.EventBurial;
using WellaRex.Common.Helpers.AppDefaults;
using System.Windows.Media.Effects;
using WellaRex.View;
using WellaRex.Enums;
using WellaRex.ViewModel.Files.Video;
using Torlavex.Models.App;

namespace WellaRex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        internal MainWindow window;
        internal System.Windows.Controls.Button btnSettings;
        internal System.Windows.Controls.Grid gridMain;
        internal System.Windows.Controls.Grid gridOneLevelPage;
        internal CompressButton BtnUncompress;
        internal CompressButton BtnCompress;
        internal CompressButton BtnCompressImage;
        internal CompressButton BtnCompressVideo;
        internal CompressButton BtnPdfCompress;
        internal CompressButton BtnFilePptWordCompress;

        private bool _contentLoaded;
        public MainWindow()
        {
            InitializeComponent();
            InitializeDragDropEvent();

        }
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)  
        {   

            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
            
            base.OnMouseLeftButtonDown(e); 
        }
        private bool IsCheckPicture(string path)
        {
            var ext = Path.GetExtension(path).ToLower();
            return FileFomatHelper.SupportImageFormat.Contains(ext);
        }
        private bool IsCheckArchive(string path)
        {
            var ext = Path.GetExtension(path).ToLower();
            return FileFomatHelper.SupportUnzipFormat.Contains(ext);
        }
        private bool IsCheckVideoArchive(string path)
        {
            var ext = Path.GetExtension(path).ToLower();
            return FileFomatHelper.SupportVideoFormat.Contains(ext);
        }
        private bool IsCheckWord(string path)
        {
            var ext = Path.GetExtension(path).ToLower();
            return FileFomatHelper.SupportDocFormat.Contains(ext);
        }
        private bool IsCheckPpt(string path)
        {
            var ext = Path.GetExtension(path).ToLower();
            return FileFomatHelper.SupportPptFormat.Contains(ext);
        }

        /// <summary>
        /// 计数所有文件，包括子文件夹中文件
        /// </summary>
        private int CountingAllFiles(string[] filePath)
        {
            int fileCount = 0;
            foreach (var path in filePath)
            {
                if (System.IO.File.Exists(path))
                {
                    fileCount++;
                }
                if (Directory.Exists(path))
                {
                    int childFileCount = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories).Length;
                    fileCount += childFileCount;
                }
            }
            return fileCount;
        }

        private void Hiden_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        async private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (AppInfo.Current.Platform == 0)
            {
                if (FileExtensionsHelper.ExtDefaultApp_All.Where(x => !RecommendAppManager.IsRecommendAppForExt(x)).Count() > 0)
                {
                    bool TipAssociation = RegistryHelper.GetValue<bool>("tip_association", false);
                    if (!TipAssociation)
                    {
                        RegistryHelper.SetValue<bool>("tip_association", true);
                        var isCheck = await HandyControl.Controls.Dialog.Show<AssociationPromptView>("Main").GetResultAsync<bool>();
                    }
                }
            }
            string key = AppInfo.Current.Platform + "_exit_app_times";
            int times = RegistryHelper.GetValue<int>(key, 0) + 1;
            RegistryHelper.SetValue<int>(key, times);
            EventBuiredReport.SendToZenveTor.ReportCustomEvent("exit_app", Torlavex.AppBase.AppManager.Current.Account.IsLogin, times, Torlavex.AppBase.AppManager.Current.Account.User.IsVip, UserAccountHelper.ActiveDay);
            var tempPath = Path.Combine(Path.GetTempPath(), "WellaRex");
            if (Directory.Exists(tempPath))
            {
                ClearDirectory(tempPath);
            }
            
            var count = Application.Current.Windows.OfType<TaskProgressView>().Count();
            if (count == 0)
            {
                Application.Current?.Shutdown();
            }
            else
            {
                Application.Current?.MainWindow.Hide();
            }
        }
        public static void ClearDirectory(string path)
        {
            try
            {
                // 文件夹是否存在
                if (Directory.Exists(path))
                {
                    //遍历文件夹
                    DirectoryInfo[] childs = new DirectoryInfo(path).GetDirectories();
                    for (int i = 0; i < childs.Length; i++)
                    {
                        // 递归删除文件夹
                        ClearDirectory(childs[i].FullName);
                        Directory.Delete(childs[i].FullName);
                    }
                    //删除当前文件夹中的文件
                    FileInfo[] files = new DirectoryInfo(path).GetFiles();
                    for (int i = 0; i < files.Length; i++)
                    {
                        new FileInfo(files[i].FullName).Attributes = FileAttributes.Normal;// 将文件属性设置为Normal，用于彻底删除只读文件
                        File.Delete(files[i].FullName);
                    }
                }
            }
            catch (Exception) { }
        }

        private void ImgUnfoldMenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PanLeftAnimation();
        }

        private void ImgFoldMenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PanRightAnimation();
        }

        private void EllipseOne_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PanRightAnimation();
        }

        private void EllipseTwo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PanLeftAnimation();
        }

        /// <summary>
        ///向左移动动画
        /// </summary>
        private void PanLeftAnimation()
        {

        }
        /// <summary>
        ///向右移动动画
        /// </summary>
        private void PanRightAnimation()
        {
            DoubleAnimation doubleAnimationRight = new DoubleAnimation();
            doubleAnimationRight.To = 0;
            doubleAnimationRight.Duration = TimeSpan.FromSeconds(0.3);
            doubleAnimationRight.FillBehavior = FillBehavior.HoldEnd;

            gridOneLevelPage.RenderTransform = new TranslateTransform();
            gridOneLevelPage.RenderTransform.BeginAnimation(TranslateTransform.XProperty, doubleAnimationRight, HandoffBehavior.Compose);
            gridOneLevelPage.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// 初始化拖拽事件
        /// </summary>
        private void InitializeDragDropEvent()
        {
            this.AllowDrop = false;
            double scale = 1;
            ElevatedFileDroper droper = new ElevatedFileDroper();
            this.SourceInitialized += (sender, e) =>
            {
                var source = new System.Windows.Interop.WindowInteropHelper(this);
                droper.HwndSource = System.Windows.Interop.HwndSource.FromHwnd(source.Handle);
                scale = droper.HwndSource.CompositionTarget.TransformToDevice.M22;
                droper.AddHook();
            };
            this.Closing += async (sender, e) =>
            {
                droper.RemoveHook();
            };
            droper.DragDrop += async (sender, e) =>
            {
                //使用窗口大小不一致，此处要调整
                Point newPoint = new Point(droper.DropPoint.X / scale, droper.DropPoint.Y / scale);

                //查看Window上控件大小用于判断是否属于拖拽控件里

                bool IsControl(System.Windows.Controls.Control control, Point point)
                {
                    var ptTopLeft = control.TransformToAncestor(this).Transform(new Point(0, 0));
                    Rect target = new Rect(ptTopLeft.X, ptTopLeft.Y, control.ActualWidth, control.ActualHeight);
                    return target.Contains(point);
                }

                if (this.gridOneLevelPage.IsVisible)
                {
                    //解压
                    if (IsControl(this.BtnUncompress, newPoint))
                    {
                        var files = droper.DropFilePaths.Where(x => IsCheckArchive(x)).ToArray();
                        if (files?.Length > 0)
                        {
                            await Dialog.Show(new UncompressControl(), "Main").Initialize<UncompressWindowViewModel>(v =>
                            {
                                v.SourceFileName = files;
                            }).GetResultAsync<bool>();
                        }

                    }
                    //压缩
                    if (IsControl(this.BtnCompress, newPoint))
                    {
                        if (droper.DropFilePaths.Length > 0)
                        {
                            await Dialog.Show(new CompressControl(), "Main").Initialize<CompressWindowViewModel>(v =>
                            {
                                v.SourceName = droper.DropFilePaths;
                            }).GetResultAsync<bool>();
                        }

                    }
                    //图片压缩
                    if (IsControl(this.BtnCompressImage, newPoint))
                    {
                        var files = droper.DropFilePaths.Where(x => IsCheckPicture(x)).ToArray();

                        if (files?.Length > 0)
                        {
                            if (files?.Length <= 50)
                            {
                                object compressImage;
                                if (AppInfo.Current.Platform == PublishPlatform.HWS)
                                {
                                    compressImage = new CompressImage();
                                }
                                else
                                {
                                    compressImage = new CompressImage();
                                }
                                await Dialog.Show(compressImage, "Main").Initialize<CompressImageViewModel>(v =>
                                {
                                    v.ImageCompressInfos = new System.Collections.ObjectModel.ObservableCollection<CompressImageViewModel.ImageCompressInfo>(
                               files?.Select(file => new CompressImageViewModel.ImageCompressInfo() { FilePath = file }));

                                }).GetResultAsync<bool>();


                            }
                            else
                            {

                                PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("Key177"),Views.PromptInfoWindow.PromptType.Prompt_2,null);

                            }


                        }
                    }

                    //视频压缩
                    if (IsControl(this.BtnCompressVideo, newPoint))
                    {
                        var files = droper.DropFilePaths.Where(x => IsCheckVideoArchive(x)).ToArray();

                        if (files?.Length == 1)
                        {
                            await Dialog.Show(new CompressVideo(), "Main").Initialize<CompressVideoViewModel>(v =>
                            {
                                v.SourceName = files;
                            }).GetResultAsync<bool>();
                        }
                    }

                    //pdf压缩
                    if (IsControl(this.BtnPdfCompress, newPoint))
                    {
                        var files = droper.DropFilePaths.Where(x => Path.GetExtension(x).ToLower() == ".pdf").ToArray();
                        if (files?.Count() > 0)
                        {
                            string eventName = "e_pdf_cp";
                            string requestId = Guid.NewGuid().ToString();
                            UserAccountHelper.PurchaseSource = "pdf_compress";//带到下载弹窗中上报'购买来源'用
                            EventBuiredReport.SendToZenveTor.ReportCompletionRate(eventName, "pdf_cp_select", requestId, SettingService.Instance.IsVip);
                            //指标：文件压缩使用次数
                            EventBuiredReport.SendToZenveTor.ReportUsageCount("home_pdf_cp", SettingService.Instance.IsVip);

                            //打开resize弹窗并传文件列表
                            if (SettingService.Instance.IsVip || FeatureTrialHelp.IsCanTrial())
                            {
                                await HandyControl.Controls.Dialog.Show(new DocumentCompressView(), "Main").Initialize<DocumentCompressViewModel>(v =>
                                {
                                    v.FilePath = files;
                                    v.CurrentCompressionType = FunctionType.PdfCompress;
                                    v.RequestId = requestId;
                                    v.CompletionRate_EventName = eventName;

                                }).GetResultAsync<bool>();
                                RegistryHelper.SetValue<bool>("pdfCompress_userdOnce", true);
                            }
                            else
                            {
                                UserAccountHelper.ShowVipView("pdf压缩");
                            }

                        }
                    }

                    //Word/PPT压缩
                    if (IsControl(this.BtnFilePptWordCompress, newPoint))
                    {
                        var files = droper.DropFilePaths.Where(x => IsCheckWord(x) || IsCheckPpt(x)).ToArray();
                        if (files?.Count() > 0)
                        {

                            string eventName = "e_file_word_ppt_cp";
                            string requestId = Guid.NewGuid().ToString();
                            UserAccountHelper.PurchaseSource = "file_word_ppt_compress";//带到下载弹窗中上报'购买来源'用
                            EventBuiredReport.SendToZenveTor.ReportCompletionRate(eventName, "file_word_ppt_cp_select", requestId, SettingService.Instance.IsVip);
                            //指标：文件压缩使用次数
                            EventBuiredReport.SendToZenveTor.ReportUsageCount("home_file_word_ppt_cp", SettingService.Instance.IsVip);


                            //打开resize弹窗并传文件列表    
                            var usedOnce = RegistryHelper.GetValue<bool>("file_word_pptCompress_userdOnce", false);
                            if (SettingService.Instance.IsVip || FeatureTrialHelp.IsCanTrial())
                            {
                                await HandyControl.Controls.Dialog.Show(new DocumentCompressView(), "Main").Initialize<DocumentCompressViewModel>(v =>
                                {
                                    v.FilePath = files;
                                    v.CurrentCompressionType = FunctionType.FileWordPptCompress;
                                    v.RequestId = requestId;
                                    v.CompletionRate_EventName = eventName;

                                }).GetResultAsync<bool>();
                                RegistryHelper.SetValue<bool>("file_word_pptCompress_userdOnce", true);
                            }

                            else
                            {
                                UserAccountHelper.ShowVipView("文档压缩");
                            }

                        }
                    }


                }
            };
        }

        /// <summary>
        /// 关闭设置弹窗
        /// </summary>
        private void CloseSetDefaultPopup(object sender, RoutedEventArgs e)
        {
            (DataContext as MainWindowViewModel).ShowSetDefaultPopup = false;
        }
        /// <summary>
        /// 设置默认应用
        /// </summary>
        private void SetDefault(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.8.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;

            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/WellaRex;V8.1.6.2;component/mainwindow.xaml", System.UriKind.Relative);

#line 1 "..\..\..\MainWindow.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
#line default
#line hidden

        }

        /// <summary>
        /// _CreateDelegate
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.8.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler)
        {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }

        /// <summary>
        /// Connect
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "8.0.8.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.window = ((WellaRex.MainWindow)(target));
                    return;
                case 2:
                    this.btnSettings = ((System.Windows.Controls.Button)(target));
                    return;
                case 3:
                    ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Hiden_Click);
                    return;
                case 4:
                    ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Close_Click);
                    return;
                case 5:
                    this.gridMain = ((System.Windows.Controls.Grid)(target));
                    return;
                case 6:
                    this.gridOneLevelPage = ((System.Windows.Controls.Grid)(target));
                    return;
                case 7:
                    this.BtnUncompress = ((WellaRex.Controls.CompressButton)(target));
                    return;
                case 8:
                    this.BtnCompress = ((WellaRex.Controls.CompressButton)(target));
                    return;
                case 9:
                    this.BtnCompressImage = ((WellaRex.Controls.CompressButton)(target));
                    return;
                case 10:
                    this.BtnCompressVideo = ((WellaRex.Controls.CompressButton)(target));
                    return;
                case 11:
                    this.BtnPdfCompress = ((WellaRex.Controls.CompressButton)(target));
                    return;
                case 12:
                    this.BtnFilePptWordCompress = ((WellaRex.Controls.CompressButton)(target));
                    return;
            }
            this._contentLoaded = true;
        }
    }
}
