using System;
using GalaSoft.MvvmLight;
using HandyControl.Controls;
using HandyControl.Data;
using Account = EasyPay.UserAccountHelper;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using EasyPay;
using EasyPay.Tool;
using Microsoft.Win32;
using HandyControl.Tools.Extension;
using WellaRex.Help;
using WellaRex.Models;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using ZenveTor;
using ZenveTor.MsgModels;
using WellaRex.Utils;
using System.IO;
using System.Reflection;
using System.Configuration;
using ZenveTor.Utils;

namespace WellaRex.ViewModels
{
    /// <summary>
    /// Backs the main window: login and VIP state, the first-launch guide, launch and purchase
    /// analytics, and opening the compress, uncompress, image and video dialogs from either the
    /// file picker or the context menu.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {

        private DispatcherTimer couponCountDownTimer;

        private bool showAdsjumbp;
        /// <summary>
        /// 遮罩广告
        /// </summary>
        public bool ShowAdsjumbp
        {
            get => showAdsjumbp;
            set => Set(ref showAdsjumbp, value);
        }
        private bool isVip;
        /// <summary>
        /// VIP状态 
        /// </summary>
        public bool IsVip
        {
            get => isVip;
            // Passing true as the last argument also broadcasts a PropertyChangedMessage through
            // the MVVM Light Messenger, so listeners outside the bindings see the change.
            set => Set(nameof(IsVip), ref isVip, value, true);
        }

        private bool isDisplayHelpImage = true;
        public bool IsDisplayHelpImage
        {
            get => isDisplayHelpImage;
            set => Set(nameof(IsDisplayHelpImage), ref isDisplayHelpImage, value, true);
        }

        private bool helpAnimate;
        public bool HelpAnimate
        {
            get => helpAnimate;
            set => Set(nameof(HelpAnimate), ref helpAnimate, value, true);
        }

        /// <summary>
        /// Turns false for good once the clock passes the hard-coded cutoff, with no restart needed
        /// because it is re-evaluated on every read.
        /// </summary>
        public bool IsDisplayDoubleEleven => DateTime.Now < DateTime.Parse("2021/12/01 00:00:00");

        private bool isLogin;
        /// <summary>
        /// 是否已登录
        /// </summary>
        public bool IsLogin
        {
            get => isLogin;
            set => Set(nameof(IsLogin), ref isLogin, value, true);
        }

        private TimeSpan countDownTimeSpan;

        public TimeSpan CountDownTimeSpan
        {
            get => countDownTimeSpan;
            set => Set(nameof(CountDownTimeSpan), ref countDownTimeSpan, value, true);
        }

        private bool isDispalyCountDown;

        public bool IsDispalyCountDown
        {
            get => isDispalyCountDown;
            set => Set(nameof(IsDispalyCountDown), ref isDispalyCountDown, value, true);
        }

        private bool isOldLoginStyle;

        public bool IsOldLoginStyle
        {
            get => isOldLoginStyle;
            set => Set(nameof(IsOldLoginStyle), ref isOldLoginStyle, value, true);
        }

        private bool isDispalyHelp;

        public bool IsDispalyHelp
        {
            get => isDispalyHelp;
            set => Set(nameof(IsDispalyHelp), ref isDispalyHelp, value, true);
        }

        private bool isDispalyMore;

        public bool IsDispalyMore
        {
            get => isDispalyMore;
            set => Set(nameof(IsDispalyMore), ref isDispalyMore, value, true);
        }

        private bool showAd;
        public bool ShowAd
        {
            get => showAd;
            set => Set(nameof(ShowAd), ref showAd, value, true);
        }

        /// <summary>
        /// True only for a Microsoft account running in the UWP environment; the first-launch guide
        /// and the coupon countdown both branch on this pair.
        /// </summary>
        public bool IsMircosoft => UserAccountHelper.DefaultAccount.AccountType == UserAccountType.Microsoft && EnvironmentHelper.IsUWPEnvironment;

        /// <summary>
        /// 进度
        /// </summary>
        private double progress;

        /// <summary>
        /// 进度条状态
        /// </summary>
        private string progressState;

        /// <summary>
        /// 进度
        /// </summary>
        public double Progress
        {
            get { return progress; }
            set
            {
                Set(nameof(Progress), ref progress, value);
            }
        }

        /// <summary>
        /// 进度条状态
        /// </summary>
        public string ProgressState
        {
            get { return progressState; }
            set
            {
                Set(nameof(ProgressState), ref progressState, value);
            }
        }

        /// <summary>
        /// 设置进度条
        /// </summary>
        public void SetProgress(double value)
        {
            ProgressState = "Normal";
            Progress = value;
        }

        /// <summary>
        /// 清除进度条
        /// </summary>
        public void ClearProgress()
        {
            // Resetting to 0 means the next SetProgress starts from an empty bar.
            ProgressState = "None";
            Progress = 0;
        }

        public MainWindowViewModel()
        {
            LoadedCommand = new RelayCommand(OnLoaded);
            CompressCommand = new RelayCommand<string[]>(OnCompressCommand);
            UncompressCommand = new RelayCommand<string[]>(OnUncompressCommand);
            CompressImageCommand = new RelayCommand<string[]>(OnCompressImageCommand);
            CompressVideoCommand = new RelayCommand<string[]>(OnCompressVideoCommand);
        }

        private void OnLoaded()
        {
            int chId = (int)AppDomain.CurrentDomain.GetData("ChannelName");

            // 初始化账户登录系统模块
            UserAccountHelper.Initialize(SettingService.Instance.WECHATAPPID,
                SettingService.Instance.WECHATSECRET,
                SettingService.Instance.ALIAPPID,
                SettingService.Instance.PACKAGE_NAME,
                SettingService.Instance.KEY,
                ChangedChannelName(chId),
                Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                SettingConfig.Instance.FirstLaunchTime, App.platform);

            // Both handlers are subscribed before the default login starts, so the status change
            // that login raises is not missed.
            Account.DefaultAccount.CurrentLoginStatusChanged += DefaultAccount_CurrentLoginStatusChanged;
            Account.DefaultAccount.VipPurchased += DefaultAccount_VipPurchased;
            Account.DefaultAccount.DefaultUserLoginAsync(true);

            // 设置是否首次启动参数，如果否则显示引导
            if (!WellaRex.Properties.Settings.Default.IsFirstLanuch)
            {
                try
                {
                    Properties.Settings.Default.IsFirstLanuch = true;
                    Properties.Settings.Default.Save();

                }
                catch (Exception ex)
                {

                }
                var noviceGuideView = new WellaRex.View.NoviceGuideView();
                noviceGuideView.Owner = Application.Current.MainWindow;
                if (IsMircosoft)
                {
                    // The help image is hidden and animated only for the Microsoft store build;
                    // elsewhere the guide raises nothing here.
                    noviceGuideView.DisplayHelpImage += () =>
                    {
                        IsDisplayHelpImage = false;
                        HelpAnimate = true;
                    };
                }
                // ShowDialog blocks, so launch analytics below are sent only after the guide is
                // closed.
                noviceGuideView.ShowDialog();
            }

            // Uses the login status as it stands now, so a login still in progress reports as
            // non-VIP.
            ZenveTorInitialize();


            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("解压-启动");


        }

        private void ZenveTorInitialize()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);

            // The config file's creation time stands for the install time; without that file the
            // application folder's creation time is used. Both are milliseconds since the Unix
            // epoch.
            long installTime;
            if (File.Exists(SettingConfig.ConfigFilePath))
            {
                var info = new FileInfo(SettingConfig.ConfigFilePath);
                installTime = new DateTimeOffset(info.CreationTime).ToUnixTimeMilliseconds();
            }
            else
            {
                installTime = new DateTimeOffset(dir.CreationTime).ToUnixTimeMilliseconds();
            }
            // The folder's last write time stands for the time of the last update.
            var updateVersionTime = new DateTimeOffset(dir.LastWriteTime).ToUnixTimeMilliseconds();
            var channelName = ConfigurationManager.AppSettings["PackageChannel"].ToString();
            // PackageChannel must exactly match a DataServicesPlatform member name, case included,
            // or Enum.Parse throws ArgumentException.
            ZenveTorManager.DataServicesPlatform platforms = (ZenveTorManager.DataServicesPlatform)Enum.Parse(typeof(ZenveTorManager.DataServicesPlatform), channelName);

            var isVip = EasyPay.UserAccountHelper.DefaultAccount.CurrentLoginStatus == LoginStatus.LoginSuccess
                && EasyPay.UserAccountHelper.DefaultAccount.User != null
                && EasyPay.UserAccountHelper.DefaultAccount.User.IsVIP;

            string isfirstL;
            // "true" only when the recorded first launch falls on today's date; an unrecorded
            // first launch reports "false".
            if (string.IsNullOrEmpty(SettingConfig.Instance.FirstLaunchTime))
            {
                isfirstL = "false";
            }
            else
            {
                isfirstL = DateTime.Parse(SettingConfig.Instance.FirstLaunchTime).Date == DateTime.Today ? "true" : "false";
            }

            ZenveTorManager.ReportAppLaunch(SettingService.Instance.PACKAGE_NAME, "2.9.7", platforms, installTime, updateVersionTime, isfirstL, isVip,
                Md5Helper.GetMD5WithString(SettingService.Instance.PACKAGE_NAME));
        }

        private void DefaultAccount_VipPurchased(int amount, string unit, int kind, string channel, string orderNo, bool suc)
        {
            // Only kinds 1, 3, 12 and 13 are mapped; any other kind is reported as Other.
            var purchaseCategory = PurchaseEventParamModel.PurchaseCategory.Other;
            if (kind == 1)
                purchaseCategory = PurchaseEventParamModel.PurchaseCategory.OpenPremium;
            if (kind == 3)
                purchaseCategory = PurchaseEventParamModel.PurchaseCategory.PermanentMember;
            if (kind == 12)
                purchaseCategory = PurchaseEventParamModel.PurchaseCategory.MonthlyMembership;
            if (kind == 13)
                purchaseCategory = PurchaseEventParamModel.PurchaseCategory.AnnualMembership;
            // RefreshVipState reads SettingService.Instance.IsVip, which this handler does not
            // update; that value is written only in DefaultAccount_CurrentLoginStatusChanged.
            RefreshVipState();
            ZenveTorManager.ReportPurchase(purchaseCategory, amount, unit, channel, orderNo, suc, SettingService.Instance.PurchaseSource);
        }

        /// <summary>
        /// Can be raised off the UI thread, so every property and window change is marshalled
        /// through Dispatcher.Invoke. Invoke is synchronous, so IsVip is already updated when it is
        /// copied into SettingService at the end.
        /// </summary>
        private void DefaultAccount_CurrentLoginStatusChanged(LoginStatus obj)
        {
            if (obj == LoginStatus.LoginSuccess && Account.DefaultAccount.User != null && Account.DefaultAccount.User.IsVIP)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var mainWindow = Application.Current.MainWindow;
                    mainWindow.Width = 800;
                    IsVip = true;
                });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    return IsVip = false;
                });
            }

            if (obj == LoginStatus.LoginSuccess && Account.DefaultAccount.User != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    return IsLogin = true;
                });
            }
            else if (obj == LoginStatus.LoginFailed || Account.DefaultAccount.User == null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    return IsLogin = false;
                });
            }

            // 登录成功时判断是否需要打开应用窗口
            if (obj != LoginStatus.Untreated)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (!string.IsNullOrWhiteSpace(App.ExeAction))
                    {
                        var mainWindow = Application.Current.MainWindow;
                        mainWindow.WindowState = WindowState.Minimized;

                        if (App.ExeAction == "compress")
                        {
                            CompressCommand.Execute(App.AssociateFiles);
                        }
                        else if (App.ExeAction == "decompress")
                        {
                            UncompressCommand.Execute(App.AssociateFiles);
                        }
                        else if (App.ExeAction == "imageCompress")
                        {
                            CompressImageCommand.Execute(App.AssociateFiles);
                        }
                    }
                });
            }

            // This copy is what RefreshVipState and the purchase handler read, so it has to be
            // written before the refresh.
            SettingService.Instance.IsVip = IsVip;
            RefreshVipState();
        }

        private void RefreshVipState()
        {
            GoogleAnalysis.Shared.AnalysisServices.InitializeVipStatus(SettingService.Instance.IsVip);
            NetPowParamFactory.InitializeVipStatus(SettingService.Instance.IsVip);
        }

        private string ChangedChannelName(int channelId)
        {
            switch (channelId)
            {
                case 3:
                    return "WT";
                case 4:
                    return "WL";
                case 2:
                    return "WQ";
                case 1:
                    return "WO";
                case 7:
                    return "WK";
                case 15:
                    return "WN";
                case 16:
                    return "WH";
                case 17:
                    return "WLC";
                case 18:
                    return "BZ";
                case 19:
                    return "BDSEM";
                default:
                    return "";
            }
        }


        public void BackSetCouponCountDown()
        {
            //是否微软商店版本
            var isMircosoft = Account.DefaultAccount.AccountType == UserAccountType.Microsoft && EnvironmentHelper.IsUWPEnvironment;

            // 如果宣传时间符合要求且满足不同较验才能显示
            if (!isMircosoft && !IsVip && System.Threading.Thread.CurrentThread.CurrentCulture.Name == "zh-CN")
            {
                //获取配置文件中记录的启动时间
                var installDate = Convert.ToDateTime(SettingConfig.Instance.FirstLaunchTime);

                //拿到优惠券是否使用的标记
                var useTime = LocalDataFactory.GetLocalDataByCurrentEnv().GetValue("UseTime");

                // A missing or non-numeric UseTime leaves IsDispalyCountDown unchanged.
                if (!string.IsNullOrEmpty(useTime) && int.TryParse(useTime, out int useTimeInt))
                {
                    // Hidden once 24 hours have passed since first launch or the coupon is marked
                    // used (0). With a first launch at 10:00 and the time now 09:00 the next day,
                    // 23 hours have passed, so a non-zero UseTime shows it.
                    if (DateTime.Compare(installDate.AddHours(24), DateTime.Now) <= 0 || useTimeInt == 0)
                    {
                        IsDispalyCountDown = false;
                    }
                    else
                    {
                        IsDispalyCountDown = true;
                    }
                }
            }
        }
        private void OnUncompressCommand(string[] obj)
        {
            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("文件解压-开始(选择文件)");
            // 如果是右键菜单打开的文件，以特殊形式打开窗口
            if (obj != null)
            {
                GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("解压文件-点击菜单右键");

                ShowUncompressWindow(obj);
                return;
            }

            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("首页-解压文件-点击");

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = true;
            // Restricts the picker to the listed archive extensions; a cancelled picker opens
            // nothing.
            openFileDialog.Filter = $"All Files|*.zip;*.rar;*.tar;*.gz;*.7z;*.bz2;*.xz";
            var result = openFileDialog.ShowDialog();
            if (result == true)
            {
                ShowUncompressWindow(openFileDialog.FileNames);
            }
        }

        private void ShowUncompressWindow(string[] fileName)
        {
            var dialog = Dialog.Show(new ViewModels.UncompressControl(), "Main");

            // The result task is not awaited, so this returns as soon as the dialog is shown.
            dialog.Initialize<UncompressWindowViewModel>(v =>
            {
                v.SourceFileName = fileName;
                v.Directories.Clear();
                v.IsPreviewDocument = false;

            }).GetResultAsync<string>();
        }


        private void OnCompressCommand(string[] sourceName)
        {
            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("文件压缩-开始(选择文件)");

            // 如果是右键菜单打开的文件，以特殊形式打开窗口
            if (sourceName != null)
            {
                GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("压缩文件-点击菜单右键");

                ShowCompressWindow(sourceName);
                return;
            }

            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("首页-压缩文件-点击");

            OpenFileDialog openFileDialog = new OpenFileDialog { Multiselect = true };
            var result = openFileDialog.ShowDialog();
            if (result == true)
            {
                // 路径都不为空的话，则可以继续进行操作
                var filePath = openFileDialog.FileNames;
                if (filePath != null && filePath.Length > 0)
                {
                    //普通用户需要检测文件数
                    if (EasyPay.UserAccountHelper.DefaultAccount.User == null || !EasyPay.UserAccountHelper.DefaultAccount.User.IsVIP)
                    {
                        // 文件压缩限制 最多10个文件
                        int countAllFiles = CountingAllFiles(filePath);
                        // Counts files, not selected items. A single folder holding 11 files
                        // therefore goes over the limit.
                        if (countAllFiles > 10)
                        {
                            EasyPay.UserAccountHelper.DefaultAccount.ShowPurchaseView();
                            
                            // WaitTime is in seconds. The Token sends the message to the Growl
                            // panel registered as "BuyVIP".
                            Growl.Warning(new GrowlInfo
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

                    ShowCompressWindow(filePath);
                }
            }
        }

        private void OnCompressImageCommand(string[] sourceName)
        {
            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("图片压缩-开始(选择文件)");

            // 如果是右键菜单打开的文件，以特殊形式打开窗口
            if (sourceName != null)
            {
                GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("图片压缩-点击菜单右键");
                ShowCompressImageWindow(sourceName);

                return;
            }


            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("首页-压缩图片-点击");

            OpenFileDialog openFileDialog = new OpenFileDialog { Multiselect = true };
            openFileDialog.Filter = "All Files|*.jpg;*.png;*.jpeg;*.bmp";
            var result = openFileDialog.ShowDialog();
            if (result == true)
            {

                ShowCompressImageWindow(openFileDialog.FileNames);
            }

        }

        private void OnCompressVideoCommand(string[] sourceName)
        {
            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("视频压缩-开始(选择文件)");

            // 如果是右键菜单打开的文件，以特殊形式打开窗口
            if (sourceName != null)
            {
                ShowCompressVideoWindow(sourceName);

                return;
            }


            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("首页-压缩视频-点击");

            OpenFileDialog openFileDialog = new OpenFileDialog { Multiselect = true };
            openFileDialog.Filter = "All Files|*.mp4;*.wmv;*.avi;*.flv;*.mkv;*.mov;*.mpg;*.mpeg;*.3gp;*.vob";
            var result = openFileDialog.ShowDialog();
            if (result == true)
            {
                ShowCompressVideoWindow(openFileDialog.FileNames);
            }

        }

        /// <summary>
        /// 统计文件树，文件数量与所有文件夹内文件数
        /// </summary>
        /// <param name="filePath">传入的文件数</param>
        /// <returns></returns>
        private int CountingAllFiles(string[] filePath)
        {
            int count = 0;
            foreach (string item in filePath)
            {
                // 如果当前文 件树对参数是文件，则直接计数
                if (File.Exists(item))
                    count++;

                // 如果是文件夹，则查找文件夹内所有文件，并计算所有文件夹中文件总数
                if (Directory.Exists(item))
                {
                    // 查找文件夹中的文件数
                    int count2 = Directory.GetFiles(item, "*.*", SearchOption.AllDirectories).Length;
                    count += count2;
                }
            }

            return count;
        }

        private void ShowCompressWindow(string[] sourceName)
        {
            // "Main" is the token of the HandyControl dialog container the dialog is placed in.
            var dialog = Dialog.Show(new ViewModels.CompressControl(), "Main");

            dialog.Initialize<CompressWindowViewModel>(v =>
            {
                v.SourceName = sourceName;

            }).GetResultAsync<string>();
        }

        private void ShowCompressImageWindow(string[] sourceName)
        {
            var dialog = Dialog.Show(new View.CompressImage(), "Main");

            dialog.Initialize<CompressImageViewModel>(v =>
            {
                v.SourceName = sourceName;

            }).GetResultAsync<string>();
        }
        private void ShowCompressVideoWindow(string[] sourceName)
        {
            var dialog = Dialog.Show(new View.CompressVideo(), "Main");

            dialog.Initialize<CompressVideoViewModel>(v =>
            {
                v.SourceName = sourceName;

            }).GetResultAsync<string>();
        }
       




        /// <summary>
        /// 插入则用
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }

        public ICommand CompressCommand { get; private set; }

        public ICommand UncompressCommand { get; private set; }

        public ICommand CompressImageCommand { get; private set; }

        public ICommand CompressVideoCommand { get; private set; }


    }
}
