using EasyPay;
using EasyPay.Tool;
using GalaSoft.MvvmLight.Messaging;
using HandyControl.Data;
using HandyControl.Tools.Extension;
using WellaRex.Controls;
using XamlAnimatedGif;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.Properties;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using GoogleAnalysis.Shared;
using System.Runtime.InteropServices;
using static WellaRex.Utils.TopMostTool;

namespace WellaRex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public const int WM_UnZipDATA = 0x4A;
        public MainWindow()
        {
            InitializeComponent();

            this.CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, OnCloseCommand));
            this.CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, OnMinimizeCommand));

        }

        private void OnMinimizeCommand(object sender, ExecutedRoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void OnCloseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            App.Current.Shutdown();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
            base.OnMouseLeftButtonDown(e);
        }

        private void BtnUncompress_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    var filepath = (string[])e.Data.GetData(DataFormats.FileDrop);
                    string[] files = filepath.Where(x => IsCheckArchive(x))?.ToArray();
                    if (files?.Length > 0)
                    {
                        AnalysisServices.SendDataBuriedPoint("文件解压-开始(选择文件)");
                        AnalysisServices.SendDataBuriedPoint($"首页-解压文件-拖入");

                        HandyControl.Controls.Dialog.Show(new UncompressControl(), "Main")
                                .Initialize<UncompressWindowViewModel>(v =>
                                {
                                    v.SourceFileName = files;
                                    v.IsPreviewDocument = false;
                                    v.Directories.Clear();
                                }).GetResultAsync<string>();

                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void BtnCompress_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                    if (files?.Length > 0)
                    {
                        if (UserAccountHelper.DefaultAccount.User == null || !UserAccountHelper.DefaultAccount.User.IsVIP)
                        {
                            var count = CountingAllFiles(files);
                            if (count > 10)
                            {
                                UserAccountHelper.DefaultAccount.ShowPurchaseView();
                                HandyControl.Controls.Growl.Warning(new HandyControl.Data.GrowlInfo
                                {
                                    Message = LanguageHelper.GetValue("Key71"),
                                    ShowDateTime = false,
                                    StaysOpen = false,
                                    ShowCloseButton = false,
                                    WaitTime = 10,
                                    Token = "BuyVIP",
                                    IsCustom = true
                                });
                                return;
                            }
                        }
                        AnalysisServices.SendDataBuriedPoint("文件压缩-开始(选择文件)");
                        AnalysisServices.SendDataBuriedPoint($"首页-压缩文件-拖入");
                        HandyControl.Controls.Dialog.Show(new CompressControl(), "Main")
                        .Initialize<CompressWindowViewModel>(v =>
                        {
                            v.SourceName = files;
                        })
                        .GetResultAsync<string>();

                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void BtnImageCompress_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    var filepath = (string[])e.Data.GetData(DataFormats.FileDrop);
                    string[] files = filepath.Where(x => IsCheckPicture(x))?.ToArray();
                    if (files?.Length > 0)
                    {
                        AnalysisServices.SendDataBuriedPoint("图片压缩-开始(选择文件)");
                        //拖入文件
                        AnalysisServices.SendDataBuriedPoint($"首页-压缩图片-拖入");
                        HandyControl.Controls.Dialog.Show(new CompressImage(), "Main")
                        .Initialize<CompressImageViewModel>(v =>
                        {
                            v.SourceName = files;
                        })
                        .GetResultAsync<string>();

                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void BtnVideoCompress_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (
                    e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    var filepath = (string[])e.Data.GetData(DataFormats.FileDrop);
                    string[] files = filepath.Where(x => IsCheckVideoArchive(x))?.ToArray();
                    if (files?.Length > 0)
                    {

                        AnalysisServices.SendDataBuriedPoint("视频压缩-开始(选择文件)");
                        AnalysisServices.SendDataBuriedPoint($"首页-压缩视频-拖入");
                        HandyControl.Controls.Dialog.Show(new CompressVideo(), "Main")
                        .Initialize<CompressVideoViewModel>(v =>
                        {
                            v.SourceName = files;
                        })
                        .GetResultAsync<string>();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }


        private bool IsCheckPicture(string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            return extension == ".jpeg" || extension == ".png" || extension == ".jpg" || extension == ".bmp";
        }
        private bool IsCheckArchive(string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            return extension == ".rar" || extension == ".zip" || extension == ".7z"
                || extension == ".tar" || extension == ".gz" || extension == ".xz" || extension == ".bz2";
        }

        private bool IsCheckVideoArchive(string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            return extension == ".mp4" || extension == ".wmv" || extension == ".avi" || extension == ".flv" ||
                   extension == ".mkv" || extension == ".mov" || extension == ".mpg" ||
                   extension == ".mpeg" || extension == ".3gp" || extension == ".vob";
        }
        private int CountingAllFiles(string[] filePath)
        {
            int countall = 0;
            foreach (var item in filePath)
            {
                if (File.Exists(item))
                {
                    countall++;
                }

                if (Directory.Exists(item))
                {
                    string[] allFilePath = Directory.GetFiles(item, "*.*", SearchOption.AllDirectories);
                    int count = allFilePath.Length;
                    countall += count;
                }
            }
            return countall;
        }

        private void User_Login_Click(object sender, RoutedEventArgs e)
        {
            AnalysisServices.SendDataBuriedPoint($"首页-个人中心");
            UserAccountHelper.DefaultAccount.ShowLoginView();
        }



        #region 
        private void VIPPurchase_Click(object sender, RoutedEventArgs e)
        {
        }

        ///<summary>
        ///打开VIP界面
        /// </summary>
        /// <param name="sender"></param>
        private void PathOpenVip_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnalysisServices.SendDataBuriedPoint("首页-vip");
            UserAccountHelper.DefaultAccount.ShowPurchaseView();
        }

        private void AlreadyOpenedVip_MouseDown(object sender, MouseButtonEventArgs e)
        {
            AnalysisServices.SendDataBuriedPoint("首页-已开通vip");
            UserAccountHelper.DefaultAccount.ShowVipInfo();
        }

        #endregion


        ///<summary>
        ///评价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Judge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Windows.System.Launcher.LaunchUriAsync(new Uri("ms-windows-store://review/?ProductId=9MT44RNLPXXT"));
            }
            catch (Exception ex)
            {

            }

        }

        private void Hiden_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 关闭程序
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            string tempPath = System.IO.Path.Combine(Path.GetTempPath(), "WellaRex");
            if (Directory.Exists(tempPath))
            {
                ClearDirectory(tempPath);
            }
            App.Current.Shutdown();
        }

        /// <summary>
        /// 清空路径下的所有文件
        /// </summary>
        /// <param name="path"></param>
        public static void ClearDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    DirectoryInfo[] subDirs = new DirectoryInfo(path).GetDirectories();
                    for (int i = 0; i < subDirs.Length; i++)
                    {
                        ClearDirectory(subDirs[i].FullName);
                        Directory.Delete(subDirs[i].FullName);
                    }
                    foreach (FileInfo file in new DirectoryInfo(path).GetFiles())
                    {
                        File.Delete(file.FullName);
                    }
                }
            }
            catch (IOException)
            {

            }
        }


        private void ImgBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as MainWindowViewModel).IsDispalyMore = false;
            (this.DataContext as MainWindowViewModel).BackSetCouponCountDown();
        }


        /// <summary>
        /// 打开Moere界面
        /// </summary>
        private void More_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as MainWindowViewModel).IsDispalyMore = true;
            (this.DataContext as MainWindowViewModel).IsDispalyCountDown = false;
        }

        /// <summary>
        /// 开启帮助界面
        /// </summary>
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            AnalysisServices.SendDataBuriedPoint($"首页-帮助");
            (this.DataContext as MainWindowViewModel).IsDispalyHelp = true;
            (this.DataContext as MainWindowViewModel).IsDispalyCountDown = false;
        }

        /// <summary>
        /// 返回主界面
        /// </summary>
        private void ImgHelpBack_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as MainWindowViewModel).IsDispalyHelp = false;
            (this.DataContext as MainWindowViewModel).BackSetCouponCountDown();
        }

        /// <summary>
        /// 倒计时立即购买
        /// </summary>
        private void BtnRightNow_Click(object sender, RoutedEventArgs e)
        {
            AnalysisServices.SendDataBuriedPoint($"首页倒计时-立即抢购");
            UserAccountHelper.DefaultAccount.ShowPurchaseView(true);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource hWndSource = HwndSource.FromVisual(this) as HwndSource;
            hWndSource.AddHook(WndProc);
        }

        public struct UNZIPDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_UnZipDATA && !EnvironmentHelper.IsUWPEnvironment)
            {
                UNZIPDATASTRUCT unzipData = (UNZIPDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(UNZIPDATASTRUCT));

                string[] arr = string.Join("", new string[] { unzipData.lpData }).Split(';');
                if (arr.Count() > 0)
                {
                    App.ExeAction = arr[0];
                    string[] files = new string[arr.Length - 1];
                    for (int i = 0; i < arr.Skip(1).Count(); i++)
                    {
                        files[i] = DESDecrypt(arr[i + 1]);
                    }
                    if (!string.IsNullOrWhiteSpace(App.ExeAction))
                    {
                        if (App.ExeAction == "compress")
                        {
                            BtnCompress.Command.Execute(files);
                        }
                        else if (App.ExeAction == "decompress")
                        {
                            BtnUncompress.Command.Execute(files);
                        }
                        else if (App.ExeAction == "imageCompress")
                        {
                            BtnCompressImage.Command.Execute(files);
                        }
                    }
                }
            }

            return IntPtr.Zero;
        }


        static string DESKey = "<DESKEY>";

        public static string DESDecrypt(string value, string _deskey = null)
        {
            try
            {

                if (string.IsNullOrEmpty(_deskey))
                {
                    _deskey = DESKey;
                }
                byte[] keyBytes = Encoding.UTF8.GetBytes(_deskey);
                byte[] inputBytes = Convert.FromBase64String(value);
                var des = new DESCryptoServiceProvider()
                {
                    Key = keyBytes,
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.PKCS7,
                };
                var outputBytes = des.CreateDecryptor().TransformFinalBlock(inputBytes, 0, inputBytes.Length);
                return Encoding.UTF8.GetString(outputBytes);
            }
            catch
            {
                return string.Empty;
            }

        }


        private void Vip_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((this.DataContext as MainWindowViewModel).IsVip)
            {
                AnalysisServices.SendDataBuriedPoint("首页-已开通vip");
                UserAccountHelper.DefaultAccount.ShowVipInfo();

            }
            else
            {
                AnalysisServices.SendDataBuriedPoint("首页-vip");
                UserAccountHelper.DefaultAccount.ShowPurchaseView();

            }
        }

        /// <summary>
        /// 动画结束
        /// </summary>
        private void HelpAnimate_AnimationCompleted(object sender, RoutedEventArgs e)
        {
            ImgHelpAnimate.Visibility = Visibility.Collapsed;
            (this.DataContext as MainWindowViewModel).IsDisplayHelpImage = true;
        }
    }
}
