/*
 * Runs the main window. On load it reads the package channel and initialises the account layer and
 * analytics. It then subscribes to account events, picks a trial count from A/B tests and logs in.
 * After that it swaps in seasonal icons if a remote config allows, shows the first-run guide once,
 * starts the offer countdown for non-VIP users, and runs the default-app and uninstall offers for
 * some channels. Commands open a file picker, or take paths passed from the shell, and forward
 * them to the compress, uncompress, image, video or document dialogs. Document compression is
 * gated on VIP, a first free use or a trial. Login status events update IsVip and IsLogin on the
 * UI thread, mirror VIP into SettingService.Instance.IsVip, and then run any pending
 * RunCommandAction once. Flags that must survive restarts live in registry values read and written
 * through UserConfigureHelper.
 */
using EasyPay;
using EasyPay.ABTest;
using EasyPay.Db;
using EasyPay.Enums;
using EasyPay.Model;
using EasyPay.Tool;
using EasyPay.Utils;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using Microsoft.Win32;
using TorlaVex.Analysis;
using TorlaVex.Common.Enums;
using WellaRex;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.Views;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;
using DataServicesPlatform = EasyPay.Enums.DataServicesPlatform;

namespace WellaRex.ViewModel
{
    /// <summary>
    /// Most properties use the MVVM Light Set overload with broadcast set to true, so a change also
    /// goes out through the messenger. IsShowToRate, ShowImageLabel, SetAsDefault and the popup and
    /// user-info properties only raise PropertyChanged.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for IsVip. It is written by the login-status handler and by
        /// RefreshVipState, and OnLoaded reads it to decide whether to start the countdown.
        /// </summary>
        private bool isVip;
        private ActivityType currentActivityType;
        /// <summary>
        /// Starts true; only the first-run guide callback clears it, and only when IsMircosoft
        /// holds.
        /// </summary>
        private bool isDisplayHelpImage = true;
        private bool helpAnimate = false;
        private bool isLogin = false;
        private TimeSpan countDownTimeSpan;
        private bool isEvritraLY;
        private bool isEvritraLYS;
        private bool displayLimiltFree = false;
        /// <summary>
        /// Starts true, but on the Evritra_Other channel OnLoaded overwrites it directly with the
        /// real association state, which bypasses the setter and its registration work.
        /// </summary>
        private bool setAsDefault = true;
        private string price;
        private bool isShowToRate = false;
        private bool showImageLabel;

        /// <summary>
        /// Drives the default-app popup; OnLoaded sets it only on the Evritra_Other channel.
        /// </summary>
        private bool showSetDefaultPopup;

        /// <summary>
        /// Mirrors the "not_remind_again_setdefault" registry value; OnLoaded loads it straight
        /// into the field without going through the setter.
        /// </summary>
        private bool notRemindAgainSetDefault;

        /// <summary>
        /// Filled only on the LY auto-login path in OnLoaded, from DefaultAccount.User.
        /// </summary>
        private UserInfo deviceUserInfo;
        /// <summary>
        /// Filled only on the LY auto-login path in OnLoaded, from DefaultAccount.LYAccount.
        /// </summary>
        private UserInfo lidUserInfo;
        private bool isShowBottomPage = false;
        /// <summary>
        /// Default pack URIs for the four home tiles. PerformNewYearTasks replaces all eight icon
        /// properties with seasonal images when the campaign is active.
        /// </summary>
        private string unzipIcon = "pack://application:,,,/WellaRex;component/Image/uncompress.png";
        private string fileCompressIcon = "pack://application:,,,/WellaRex;component/Image/compress.png";
        private string imageCompressIcon = "pack://application:,,,/WellaRex;component/Image/ImageCompress.png";
        private string videoCompressIcon = "pack://application:,,,/WellaRex;component/Image/VideoCompress.png";
        /// <summary>
        /// The Device* variants feed a second tile layout and get the same seasonal images as the
        /// plain ones.
        /// </summary>
        private string deviceUnzipIcon = "pack://application:,,,/WellaRex;component/Image/uncompress_new.png";
        private string deviceFileCompressIcon = "pack://application:,,,/WellaRex;component/Image/compress_new.png";
        private string deviceImageCompressIcon = "pack://application:,,,/WellaRex;component/Image/img_compress.png";
        private string deviceVideoCompressIcon = "pack://application:,,,/WellaRex;component/Image/video_compress_new.png";

        /// <summary>
        /// Wires every command to its handler. The string[] commands accept a file list so shell
        /// actions can pass paths in; a null parameter makes the handler open its own picker
        /// instead.
        /// </summary>
        public MainWindowViewModel()
        {
            LoadedCommand = new RelayCommand(OnLoaded);
            ContactUsCommand = new RelayCommand(ContactUs);
            ToRateCommand = new RelayCommand(ToRate);
            JudgeMicrosoftCommand = new RelayCommand(JudgeMicrosoft);
            BuyNowCommand = new RelayCommand(BuyNow);
            UserLoginCommand = new RelayCommand(UserLogin);
            OpenVipCommand = new RelayCommand(OpenVip);
            SettingCenterCommand = new RelayCommand(SettingCenter);
            CompressCommand = new RelayCommand(OnCompressCommand);
            UncompressCommand = new RelayCommand(OnUncompressCommand);
            CompressImageCommand = new RelayCommand<string[]>(OnCompressImageCommand);
            CompressVideoCommand = new RelayCommand<string[]>(OnCompressVideoCommand);
            PdfCompressCommand = new RelayCommand<string[]>(OnPdfCompressCommand);
            WordCompressCommand = new RelayCommand<string[]>(OnWordCompressCommand);
            PptCompressCommand = new RelayCommand<string[]>(OnPptCompressCommand);
            UseNewStudentCouponCommand = new RelayCommand(UseNewStudentCoupon);
            UseNewDiscountCouponCommand = new RelayCommand(UseNewDiscountCoupon);
            // Hooked here rather than in OnLoaded, whose earlier steps can end it before this.
            Torlavex.AppBase.AppManager.Current.Payment.GoodsWindowClosed += new EventHandler<Torlavex.AppBase.GoodsWindowClosedEventArgs>(this.Payment_GoodsWindowClosed1);
        }

        private void Payment_GoodsWindowClosed1(object sender, Torlavex.AppBase.GoodsWindowClosedEventArgs e)
        {
            // Closing the goods window is handled entirely by GoodsTransHelp.
            UpgradeVersion.Models.GoodsTransHelp.PrimaryVipWindowCloseAction(e);
        }

        /// <summary>
        /// A pending action that the login-status handler invokes once, on the UI thread, after the
        /// next non-Wait status, and then clears.
        /// </summary>
        public Action RunCommandAction { get; set; }

        public RelayCommand LoadedCommand { get; set; }

        public RelayCommand CompressCommand { get; private set; }

        public RelayCommand UncompressCommand { get; private set; }

        public RelayCommand<string[]> CompressImageCommand { get; private set; }

        public RelayCommand<string[]> CompressVideoCommand { get; private set; }

        public RelayCommand<string[]> PdfCompressCommand { get; private set; }

        public RelayCommand<string[]> WordCompressCommand { get; private set; }

        public RelayCommand<string[]> PptCompressCommand { get; private set; }

        public RelayCommand ContactUsCommand { get; private set; }

        public RelayCommand ToRateCommand { get; private set; }

        public RelayCommand JudgeMicrosoftCommand { get; private set; }

        public RelayCommand BuyNowCommand { get; private set; }

        public RelayCommand UserLoginCommand { get; private set; }

        public RelayCommand OpenVipCommand { get; private set; }

        public RelayCommand SettingCenterCommand { get; private set; }

        public RelayCommand UseNewStudentCouponCommand { get; private set; }

        public RelayCommand UseNewDiscountCouponCommand { get; private set; }

        public bool IsVip
        {
            get => isVip;
            set => Set(() => IsVip, ref isVip, value, true);
        }

        public ActivityType CurrentActivityType
        {
            get => currentActivityType;
            set => Set(() => CurrentActivityType, ref currentActivityType, value, true);
        }

        /// <summary>
        /// Read straight from the A/B test info on every get; it never raises change notification.
        /// </summary>
        public ExpansionCoupon CurrentExpansionCoupon
        {
            get => ABTestInfo.CurrentExpansionCoupon;
        }

        public bool IsDisplayHelpImage
        {
            get => isDisplayHelpImage;
            set => Set(() => IsDisplayHelpImage, ref isDisplayHelpImage, value, true);
        }

        public bool HelpAnimate
        {
            get => helpAnimate;
            set => Set(() => HelpAnimate, ref helpAnimate, value, true);
        }

        public bool IsLogin
        {
            get => isLogin;
            set => Set(() => IsLogin, ref isLogin, value, true);
        }

        public TimeSpan CountDownTimeSpan
        {
            get => countDownTimeSpan;
            set => Set(() => CountDownTimeSpan, ref countDownTimeSpan, value, true);
        }

        public bool IsEvritraLY
        {
            get => isEvritraLY;
            set => Set(() => IsEvritraLY, ref isEvritraLY, value, true);
        }

        public bool IsEvritraLYS
        {
            get => isEvritraLYS;
            set => Set(() => IsEvritraLYS, ref isEvritraLYS, value, true);
        }

        public bool DisplayLimiltFree
        {
            get => displayLimiltFree;
            set => Set(() => DisplayLimiltFree, ref displayLimiltFree, value, true);
        }

        public string Price
        {
            get => price;
            set => Set(() => Price, ref price, value, true);
        }

        /// <summary>
        /// Computed on each read from the account type and the UWP environment check, with no
        /// change notification. It is true only when both hold.
        /// </summary>
        public bool IsMircosoft
        {
            get => UserAccountHelper.DefaultAccount.AccountType == UserAccountType.Microsoft && UpgradeVersion.Tool.EnvironmentHelper.IsUWPEnvironment;
        }

        /// <summary>
        /// Set by UpadteShowToRate from the current platform.
        /// </summary>
        public bool IsShowToRate
        {
            get => isShowToRate;
            set => Set(() => IsShowToRate, ref isShowToRate, value);
        }

        public bool ShowImageLabel
        {
            get => showImageLabel;
            set => Set(() => ShowImageLabel, ref showImageLabel, value);
        }

        /// <summary>
        /// Every assignment re-runs the association loop, even when the value does not change,
        /// because the return value of Set is ignored.
        /// </summary>
        public bool SetAsDefault
        {
            get => setAsDefault;
            set
            {
                Set(() => SetAsDefault, ref setAsDefault, value);
                // True registers each extension in AssociationFormat under the ProgId
                // Program.ProgIdPrefix plus the extension. False cancels that same ProgId.
                foreach (string extension in FileFomatHelper.AssociationFormat)
                {
                    if (value)
                    {
                        // The icon file is named after the extension without its dot, so ".zip"
                        // looks for Icons\zip.ico under the base directory; a missing file falls
                        // back to Icons\default.ico.
                        string iconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons", extension.TrimStart('.') + ".ico");
                        if (!File.Exists(iconPath))
                        {
                            iconPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons", "default.ico");
                        }
                        FileAssociationHelpr.SetAssociation(extension, Program.ProgIdPrefix + extension, null, null, iconPath);
                    }
                    else
                    {
                        FileAssociationHelpr.CancelAssociation(extension, Program.ProgIdPrefix + extension);
                    }
                }
                // Icons are flushed once after all extensions change, so the shell picks up the
                // new icons together.
                FileAssociationHelpr.FlushIcons();
                // The success tip appears only when enabling; disabling is silent.
                if (value)
                {
                    PromptInfoWindow.Instance.ShowTipInfo("已成功设置为默认应用!");
                }
            }
        }

        public bool ShowSetDefaultPopup
        {
            get => showSetDefaultPopup;
            set => Set(() => ShowSetDefaultPopup, ref showSetDefaultPopup, value);
        }

        /// <summary>
        /// The setter persists the flag as the string form of the bool, and OnLoaded parses it back
        /// with bool.TryParse.
        /// </summary>
        public bool NotRemindAgainSetDefault
        {
            get => notRemindAgainSetDefault;
            set
            {
                Set(() => NotRemindAgainSetDefault, ref notRemindAgainSetDefault, value);
                UserConfigureHelper.SetRegistryKey("not_remind_again_setdefault", value.ToString());
            }
        }

        public UserInfo DeviceUserInfo
        {
            get => deviceUserInfo;
            set => Set(() => DeviceUserInfo, ref deviceUserInfo, value);
        }

        public UserInfo LidUserInfo
        {
            get => lidUserInfo;
            set => Set(() => LidUserInfo, ref lidUserInfo, value);
        }

        public bool IsShowBottomPage
        {
            get => isShowBottomPage;
            set => Set(() => IsShowBottomPage, ref isShowBottomPage, value);
        }

        // 新版新年祝福UI
        public string UnzipIcon
        {
            get => unzipIcon;
            set => Set(() => UnzipIcon, ref unzipIcon, value, true);
        }
        
        public string FileCompressIcon
        {
            get => fileCompressIcon;
            set => Set(() => FileCompressIcon, ref fileCompressIcon, value, true);
        }

        public string ImageCompressIcon
        {
            get => imageCompressIcon;
            set => Set(() => ImageCompressIcon, ref imageCompressIcon, value, true);
        }

        public string VideoCompressIcon
        {
            get => videoCompressIcon;
            set => Set(() => VideoCompressIcon, ref videoCompressIcon, value, true);
        }

        //设备新版UI
        public string DeviceUnzipIcon
        {
            get => deviceUnzipIcon;
            set => Set(() => DeviceUnzipIcon, ref deviceUnzipIcon, value, true);
        }

        public string DeviceFileCompressIcon
        {
            get => deviceFileCompressIcon;
            set => Set(() => DeviceFileCompressIcon, ref deviceFileCompressIcon, value, true);
        }

        public string DeviceImageCompressIcon
        {
            get => deviceImageCompressIcon;
            set => Set(() => DeviceImageCompressIcon, ref deviceImageCompressIcon, value, true);
        }

        public string DeviceVideoCompressIcon
        {
            get => deviceVideoCompressIcon;
            set => Set(() => DeviceVideoCompressIcon, ref deviceVideoCompressIcon, value, true);
        }

        /// <summary>
        /// 当前程序版本
        /// </summary>
        public string AppVersion
        {
            get
            {
                return "V" + Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
            }
        }
        /// <summary>
        /// async void startup sequence. The order matters, because each step reads state set by the
        /// one before. Any exception ends the remaining steps silently through the outer catch.
        /// </summary>
        async void OnLoaded()
        {
            try
            {
                // PackageChannel must name a DataServicesPlatform member exactly. Enum.Parse
                // throws otherwise, and the catch then skips all of loading.
                string channel = ConfigurationManager.AppSettings["PackageChannel"].ToString();
                var platform = (DataServicesPlatform)Enum.Parse(typeof(DataServicesPlatform), channel);
                IsEvritraLY = platform == DataServicesPlatform.Evritra_Softmgr;
                IsEvritraLYS = platform == DataServicesPlatform.Evritra_LYS_Channel|| platform == DataServicesPlatform.lenovo到家应用内存线下渠道 || platform == DataServicesPlatform.EVRITRA_LYS_NEWYEAR;
                // The Evritra_Softmgr channel reports to its own LYGAID analytics id; every other
                // channel uses GAID.
                var gaid = platform == DataServicesPlatform.Evritra_Softmgr ? SettingService.Instance.LYGAID : SettingService.Instance.GAID;
                
                // An empty "first_launch_time" value is treated as a first run here. The time then
                // comes from SettingConfig, and isRegist makes analytics send the activation
                // callback.
                string firstLaunchTime = UserConfigureHelper.GetRegistryKeyValue("first_launch_time")?.ToString();
                bool isRegist = false;
                if (string.IsNullOrEmpty(firstLaunchTime))
                {
                    // The flag is set before FirstLaunchTime is read, so that read already sees it
                    // for this channel.
                    if (platform == DataServicesPlatform.Evritra_LYS_Channel) { SettingConfig.IsIgnoreOldConfig = true; }
                    firstLaunchTime = SettingConfig.Instance.FirstLaunchTime;
                    isRegist = true;
                }
                // This must run before Init360SDK, analytics initialisation and the event
                // subscriptions, because those read UserAccountHelper.CurrentPlatform and
                // DefaultAccount.
                UserAccountHelper.Initialize(SettingService.Instance.WECHATAPPID, SettingService.Instance.WECHATSECRET, SettingService.Instance.ALIAPPID, SettingService.Instance.PACKAGE_NAME,
                                                    SettingService.Instance.KEY,
                                                    Assembly.GetExecutingAssembly().GetName().Version.ToString(3), firstLaunchTime, platform);
                UserAccountHelper.Init360SDK(platform);
                // Placed after Initialize because it converts UserAccountHelper.CurrentPlatform,
                // which Initialize sets.
                ZenveTorInitialize(firstLaunchTime, gaid, isRegist);
                // The handlers are attached before the login calls below, so status changes those
                // calls raise reach this view model.
                UserAccountHelper.DefaultAccount.CurrentLoginStatusChanged += DefaultAccount_CurrentLoginStatusChanged;
                UserAccountHelper.DefaultAccount.VipPurchased += DefaultAccount_VipPurchased;
                UserAccountHelper.DefaultAccount.RefreshVipState += RefreshVipState;
                UserAccountHelper.DefaultAccount.ContactUs += () => { Dialog.Show<ContactUsView>("Main").GetResultAsync<bool>(); };
                // TrialCount comes from A/B test groups: trial-count group A gets 0, LY price
                // group B gets a value based on days since first launch, and everyone else gets 3.
                if (ABTestInfo.CurrentTrialCountTest == TrialCountTest.A)
                {
                    SettingService.Instance.TrialCount = 0;
                }
                else if (ABTestInfo.CurrentEvritraLYPriceTest == EvritraLYPriceTest.B)
                {
                    // If FirstLaunchTime does not parse, TrialCount keeps whatever value it
                    // already had.
                    if (DateTime.TryParse(UserAccountHelper.FirstLaunchTime, out var firstTime))
                    {
                        // A missing "last_use_time" value sets TrialCount to 1; nothing in this
                        // class writes that value.
                        var lastUseTime = UserConfigureHelper.GetRegistryKeyValue("last_use_time")?.ToString();
                        if (string.IsNullOrEmpty(lastUseTime))
                            SettingService.Instance.TrialCount = 1;
                        else
                        {
                            // Finds the day offset 0, 1 or 2 that makes the first-launch date
                            // equal today. FirstOrDefault gives 0 when none match. First launch
                            // today gives 1, yesterday gives 2, and five days ago falls back to
                            // 0+1 = 1.
                            var dayIndex = Enumerable.Range(0, 3).Where(days => firstTime.AddDays(days).Date == DateTime.Now.Date).FirstOrDefault();
                            SettingService.Instance.TrialCount = dayIndex + 1;
                        }
                    }
                }
                else
                {
                    //原来逻辑 新用户体验第几次显示试用价格
                    SettingService.Instance.TrialCount = 3;
                }
                // The image label shows only on the three listed store and vendor channels.
                ShowImageLabel = UserAccountHelper.CurrentPlatform == DataServicesPlatform.Microsoft_Windows10_App_store || UserAccountHelper.CurrentPlatform == DataServicesPlatform.Evritra_Softmgr || UserAccountHelper.CurrentPlatform == DataServicesPlatform.Evritra_LYS_Channel;
                // Auto-login uses the LY flow only when the saved login way is LY and the platform
                // is one of the two listed channels. Only that path fills DeviceUserInfo and
                // LidUserInfo.
                if (UserAccountHelper.ConfigService.CurrentLoginWay == LoginWay.LY && (UserAccountHelper.CurrentPlatform == DataServicesPlatform.Evritra_LYS_Channel || UserAccountHelper.CurrentPlatform == DataServicesPlatform.Evritra_Softmgr))
                {
                    //thinkPad自动登录
                    await ((NationUserAccount)UserAccountHelper.DefaultAccount)?.LYDefaultUserLoginAsync(true, true);
                    DeviceUserInfo = UserAccountHelper.DefaultAccount.User;
                    LidUserInfo = UserAccountHelper.DefaultAccount.LYAccount;
                }
                else
                {
                    // On the other path the account logs in with its default flow; the result
                    // arrives through DefaultAccount_CurrentLoginStatusChanged.
                    await UserAccountHelper.DefaultAccount.DefaultUserLoginAsync(true);
                }


                // Awaited so the seasonal icons and blessing dialog settle before the first-run
                // guide can open.
                await PerformNewYearTasks();

                // The key name is spelled "first_lanuch". A missing, unparsable or false value
                // means the guide has not been shown yet.
                var isFirst = UserConfigureHelper.GetRegistryKeyValue("first_lanuch")?.ToString();

                if (!bool.TryParse(isFirst, out var isLanuch) || !isLanuch)
                {
                    // The flag is written before the guide opens, so the guide appears once even
                    // if the dialog is closed early or fails.
                    UserConfigureHelper.SetRegistryKey("first_lanuch", true);
                    await Dialog.Show(new NoviceGuideView(), "Main")
                        .Initialize<NoviceGuideViewModel>(v =>
                        {
                            // When the guide signals, the help image is hidden on the IsMircosoft
                            // environment and the help animation starts either way.
                            v.DisplayHelpImage += () =>
                            {
                                if (IsMircosoft)
                                {
                                    IsDisplayHelpImage = false;
                                }
                                HelpAnimate = true;
                            };
                        })
                        .GetResultAsync<bool>();


                }
                // IsVip was set by the login handler during the awaited login, so VIP users never
                // start the countdown. StopTimer later detaches this same handler.
                if (!IsVip)
                {
                    CountdownHelper.StartTimer();
                    CountdownHelper.CountdownTask += CountdownHelper_CountdownTask;
                }

                // Sets IsShowToRate, which depends on UserAccountHelper.CurrentPlatform, now that
                // Initialize has set it.
                UpadteShowToRate();

                // Page-view events: the main page always, and the banner only while an activity is
                // running.
                EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("main_page", SettingService.Instance.IsVip);
                if (UserAccountHelper.CurrentActivityType != ActivityType.None)
                {
                    EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("home_banner", false);
                }
                List<KeyValuePair<string, object>> eventData = new List<KeyValuePair<string, object>>();
                // Sends the config state string reported by the account helper under the
                // "GetQynConfig" event.
                eventData.Add(new KeyValuePair<string, object>("data", UserAccountHelper.QnyConfigStateInfo));
                AnalysisManager.ReportCustomEvent("GetQynConfig", eventData);


                // Only the Evritra_Other channel checks default-app status. The backing fields are
                // set directly, so this check does not trigger the setters' registry and
                // association side effects.
                if (platform == DataServicesPlatform.Evritra_Other)
                {
                    // Counts as default only if .zip, .rar and .7z are all associated with this
                    // program's ProgIds; one missing format makes it false.
                    setAsDefault = FileAssociationHelpr.IsAssociated(".zip", $"{Program.ProgIdPrefix}.zip") &&
                        FileAssociationHelpr.IsAssociated(".rar", $"{Program.ProgIdPrefix}.rar") &&
                        FileAssociationHelpr.IsAssociated(".7z", $"{Program.ProgIdPrefix}.7z");
                    // A missing or unparsable value leaves the flag false, so the popup is
                    // allowed.
                    bool.TryParse(UserConfigureHelper.GetRegistryKeyValue("not_remind_again_setdefault")?.ToString(), out notRemindAgainSetDefault);

                    // The popup needs the flag unset, the program not already default, and the
                    // main window in the Normal state; a minimized or maximized window suppresses
                    // it.
                    ShowSetDefaultPopup = !notRemindAgainSetDefault && !SetAsDefault  && Application.Current?.MainWindow?.WindowState == WindowState.Normal;

                    // Change events are raised by hand because the fields above were written
                    // without Set.
                    RaisePropertyChanged("SetAsDefault");
                    RaisePropertyChanged("NotRemindAgainSetDefault");
                }


                // The uninstall offer runs only for uninstall-test group A when the launch
                // arguments contain "--uninstall-act", matched case-insensitively.
                if (ABTestInfo.CurrentLYUninstallTest == EvritraLYUninstallTest.A &&
                              Program.Args?.Any(p => string.Equals(p, "--uninstall-act", StringComparison.OrdinalIgnoreCase)) == true)
                {

                    // Brings the windows to the front and waits 200 ms before requesting the
                    // privilege item and showing the dialog.
                    TopMostTool.TopMostWindows();
                    await Task.Delay(200);
                    // Requests the privilege item by its fixed id.
                    var item = await ((NationUserAccount)UserAccountHelper.DefaultAccount)?.GetSpecifyIdPrivilegeItem("0722");

                    ((NationUserAccount)UserAccountHelper.DefaultAccount)?.SetUninstallDynamic(item);
                    if (item != null)
                    {
                        AnalysisManager.ReportCustomEvent("UninstallDiscount");
                        var splash = await Dialog.Show<EasyPay.View.UninstallPurchaseView>("Main").Initialize<EasyPay.ViewModel.UninstallPurchaseViewModel>(x =>
                        {
                            x.SelectedPrivilegeItem = item;
                        }).GetResultAsync<bool>();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Converts the first and latest open times to Unix milliseconds, initialises the
        /// analytics manager with them and reports the launch to the event-report server.
        /// firstOpenTime comes from the parsed firstLaunchTime, or from the base directory's
        /// creation time if parsing fails; latestOpenTime is the base directory's last write time.
        /// </summary>
        private void ZenveTorInitialize(string firstLaunchTime, string gaId, bool isRegist = false)
        {
            long firstOpenTime = 0;
            var directoryInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            if (DateTime.TryParse(firstLaunchTime, out var time))
            {
                firstOpenTime = new DateTimeOffset(time).ToUnixTimeMilliseconds();
            }
            else
            {
                firstOpenTime = new DateTimeOffset(directoryInfo.CreationTime).ToUnixTimeMilliseconds();
            }

            var latestOpenTime = new DateTimeOffset(directoryInfo.LastWriteTime).ToUnixTimeMilliseconds();
            try
            {
                // The platform is mapped between the two enums by member name. A name the TorlaVex
                // enum lacks makes Enum.Parse throw, and the catch then leaves analytics
                // uninitialised.
                var dataServicesPlatform = (TorlaVex.Common.Enums.DataServicesPlatform)Enum.Parse(typeof(TorlaVex.Common.Enums.DataServicesPlatform), UserAccountHelper.CurrentPlatform.ToString());
                AnalysisManager.Initialize(SettingService.Instance.PACKAGE_NAME,
               Assembly.GetExecutingAssembly().GetName().Version.ToString(3),
               dataServicesPlatform,
               firstOpenTime,
               latestOpenTime,
               IsVip,
               true);

                // Hooks exception reporting to the chosen analytics id, either LYGAID or GAID, as
                // picked in OnLoaded.
                AnalysisManager.RegisterThrowExceptionToGA(gaId, SettingService.Instance.GAName);
                // The activation callback is sent only on a first run, carrying the same
                // millisecond first-open time.
                if (isRegist)
                {
                    List<KeyValuePair<string, object>> eventData = new List<KeyValuePair<string, object>>();
                    eventData.Add(new KeyValuePair<string, object>("active_time", firstOpenTime));
                    AnalysisManager.ReportCustomEvent("np_callback_event", eventData);
                }

                // The launch report initialises the event reporter, which every later event
                // report needs; a first launch on today's date counts as a new user.
                var reportPlatform = (ZenveTor.ZenveTorManager.DataServicesPlatform)Enum.Parse(typeof(ZenveTor.ZenveTorManager.DataServicesPlatform), UserAccountHelper.CurrentPlatform.ToString());
                ZenveTor.ZenveTorManager.ReportAppLaunch(SettingService.Instance.PACKAGE_NAME, Assembly.GetExecutingAssembly().GetName().Version.ToString(3), reportPlatform,
                    firstOpenTime, latestOpenTime, time.Date == DateTime.Today ? "true" : "false", IsVip,
                    Md5Helper.GetMD5WithString(SettingService.Instance.PACKAGE_NAME));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called on each countdown tick with the running activity and the time left. The bottom
        /// page is shown only for the AndroidVIP activity under vip-page test A, and only on the
        /// calendar day of first launch. Other activities leave IsShowBottomPage unchanged.
        /// </summary>
        private void CountdownHelper_CountdownTask(ActivityType activityType, TimeSpan arg)
        {
            CurrentActivityType = activityType;
            CountDownTimeSpan = arg;
            if (activityType == ActivityType.AndroidVIP && ABTestInfo.CurrentVipPageTest == VipPageTest.A)
            {
                if (DateTime.TryParse(UserAccountHelper.FirstLaunchTime, out var firstTime))
                {
                    if (firstTime.Date == DateTime.Now.Date)
                    {
                        IsShowBottomPage = true;
                    }
                    else
                    {
                        IsShowBottomPage = false;
                    }
                }
                else
                {
                    IsShowBottomPage = false;
                }
            }

        }
        /// <summary>
        /// Forwards purchase results to analytics. A kind that is not a defined PrivilegeCategory
        /// value is reported as None, together with the current PurchaseSource.
        /// </summary>
        private void DefaultAccount_VipPurchased(int amount, string unit, int kind, string channel, string orderNo, bool suc)
        {
            AnalysisManager.ReportPurchase(Enum.IsDefined(typeof(PrivilegeCategory), kind) ? (PrivilegeCategory)kind : PrivilegeCategory.None,
                                                 amount,
                                                 unit,
                                                 channel,
                                                 orderNo, suc, UserAccountHelper.PurchaseSource);
        }

        /// <summary>
        /// Each change to IsVip or IsLogin goes through Dispatcher.Invoke, which blocks until the
        /// UI thread has applied it. VIP means either the main account or the LY account is VIP,
        /// while IsLogin looks only at the main account.
        /// </summary>
        private void DefaultAccount_CurrentLoginStatusChanged(LoginStatus obj)
        {
            if (obj == LoginStatus.Succeed && (UserAccountHelper.DefaultAccount.User?.IsVIP == true || UserAccountHelper.DefaultAccount.LYAccount?.IsVIP == true))
            {
                Application.Current?.Dispatcher.Invoke(new Action(() =>
                {
                    IsVip = true;
                    StopTimer();
                }));
            }
            else
            {
                // Any status other than a VIP success, including Wait, sets IsVip to false.
                Application.Current?.Dispatcher.Invoke(() => IsVip = false);
            }
            if (obj == LoginStatus.Succeed && UserAccountHelper.DefaultAccount.User != null)
            {
                Application.Current?.Dispatcher.Invoke(() => IsLogin = true);
            }
            else if (obj == LoginStatus.Out || UserAccountHelper.DefaultAccount.User == null)
            {
                Application.Current?.Dispatcher.Invoke(() => IsLogin = false);
            }
            // Reads IsVip after the synchronous Invoke above has applied it, so the free-offer
            // flag matches the new VIP state.
            DisplayLimiltFree = UserAccountHelper.CurrentPlatform == DataServicesPlatform.Evritra_Other && !this.IsVip;
            // Recomputes VIP from both accounts and pushes it to SettingService and analytics,
            // which the feature gates read.
            RefreshVipState();
            // Wait does not count as a finished login, so a pending shell action waits for the
            // next status.
            if (obj != LoginStatus.Wait)
            {
                Application.Current?.Dispatcher.Invoke(new Action(() =>
                {
                    // The action is cleared after running, so each queued action executes at most
                    // once.
                    RunCommandAction?.Invoke();
                    RunCommandAction = null;
                }));
            }
        }

        /// <summary>
        /// Also attached to DefaultAccount.RefreshVipState. Becoming VIP stops the countdown, but
        /// losing VIP does not restart it. SettingService.Instance.IsVip is the value
        /// ShowDocumentCompressWindow checks.
        /// </summary>
        private void RefreshVipState()
        {
            if (UserAccountHelper.DefaultAccount.User?.IsVIP == true || UserAccountHelper.DefaultAccount.LYAccount?.IsVIP == true)
            {
                IsVip = true;
                StopTimer();
            }
            else
            {
                IsVip = false;
            }
            SettingService.Instance.IsVip = IsVip;
            AnalysisManager.NotifyVipChanged(IsVip);
        }

        /// <summary>
        /// The activity is cleared first so banners bound to CurrentActivityType hide. The tick
        /// handler is detached before the timer stops.
        /// </summary>
        private void StopTimer()
        {
            CurrentActivityType = ActivityType.None;
            CountdownHelper.CountdownTask -= CountdownHelper_CountdownTask;
            CountdownHelper.StopTimer();
        }
        /// <summary>
        /// Opens a multi-select picker filtered to the supported archive formats, then shows the
        /// uncompress dialog with the chosen paths. The dialog is not awaited.
        /// </summary>
        private void OnUncompressCommand()
        {
            OpenFileDialog fileDialog = new OpenFileDialog()
            {
                Multiselect = true
            };
            // The extensions are joined with ";*", so [".zip", ".rar"] gives "All
            // Files|*.zip;*.rar"; each entry is expected to begin with its dot.
            fileDialog.Filter = "All Files|*" + string.Join(";*", FileFomatHelper.SupportUnzipFormat);

            if (fileDialog.ShowDialog() == true)
            {
                Dialog.Show(new UncompressControl(), "Main")
                .Initialize<UncompressWindowViewModel>(v =>
                {
                    v.SourceFileName = fileDialog.FileNames;
                    v.Operation = OperationCommand.UnzipNow;
                })
                .GetResultAsync<bool>();
            }
        }

        /// <summary>
        /// The native picker returns, through out parameters, a pointer to an array of Unicode
        /// string pointers and its element count.
        /// </summary>
        [DllImport("SelectFileDialog.dll", EntryPoint = "OpenSelectFileDialog", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void OpenSelectFileDialog(out IntPtr strArray, out int length);

        /// <summary>
        /// Tries the native picker first. Any exception from the native call, such as a missing DLL
        /// or entry point, switches to the managed OpenFileDialog.
        /// </summary>
        private void OnCompressCommand()
        {
            IntPtr sourceFileInfo = IntPtr.Zero;
            int sourceFileCount = 0;
            bool isDllImport = true;
            try
            {
                OpenSelectFileDialog(out sourceFileInfo, out sourceFileCount);
            }
            catch (Exception)
            {
                isDllImport = false;
            }
            if (isDllImport == false)
            {
                OpenFileDialog fileDialog = new OpenFileDialog()
                {
                    Multiselect = true
                };

                if (fileDialog.ShowDialog() == true)
                {
                    string[] sourceArr = fileDialog.FileNames;
                    if (sourceArr != null && sourceArr.Length > 0)
                    {
                        Dialog.Show(new CompressControl(), "Main")
                      .Initialize<CompressWindowViewModel>(v => v.SourceName = sourceArr)
                      .GetResultAsync<bool>();
                    }
                }
            }
            else
            {
                // A count of zero means nothing was picked, so no dialog opens.
                if (sourceFileCount > 0)
                {
                    string[] strArray = new string[sourceFileCount];
                    for (int i = 0; i < sourceFileCount; i++)
                    {
                        // Element i sits at byte offset i times the pointer size; on a 64-bit
                        // process the third path pointer is read at offset 16.
                        IntPtr strElement = Marshal.ReadIntPtr(sourceFileInfo, i * IntPtr.Size);
                        strArray[i] = Marshal.PtrToStringUni(strElement);
                    }

                    Dialog.Show(new CompressControl(), "Main")
                     .Initialize<CompressWindowViewModel>(v => v.SourceName = strArray)
                     .GetResultAsync<bool>();

                    // The array block is released only after every path has been copied into
                    // managed strings.
                    Marshal.FreeCoTaskMem(sourceFileInfo);
                }
            }
        }
        /// <summary>
        /// A non-null list comes from a shell action and is tagged ImageCompress. A null list opens
        /// a picker, and those picks are tagged None.
        /// </summary>
        private void OnCompressImageCommand(string[] sourceName)
        {
            if (sourceName != null)
            {
                ShowCompressImageWindow(sourceName, OperationCommand.ImageCompress);
            }
            else
            {
                OpenFileDialog fileDialog = new OpenFileDialog()
                {
                    Multiselect = true,
                };
                fileDialog.Filter = "All Files|*.jpg;*.png;*.jpeg;*.bmp";

                if (fileDialog.ShowDialog() == true)
                {
                    ShowCompressImageWindow(fileDialog.FileNames, OperationCommand.None);
                }
            }
        }
        /// <summary>
        /// Same pattern as images, but the picker stays single-select, so FileNames holds at most
        /// one video.
        /// </summary>
        private void OnCompressVideoCommand(string[] sourceName)
        {
            if (sourceName != null)
            {
                ShowCompressVideoWindow(sourceName, OperationCommand.VideoCompress);
            }
            else
            {
                OpenFileDialog fileDialog = new OpenFileDialog
                {
                };
                // Only these ten video extensions are offered.
                fileDialog.Filter = "All Files|*.mp4;*.wmv;*.avi;*.flv;*.mkv;*.mov;*.mpg;*.mpeg;*.3gp;*.vob";

                if (fileDialog.ShowDialog() == true)
                {
                    ShowCompressVideoWindow(fileDialog.FileNames, OperationCommand.None);
                }
            }
        }
        /// <summary>
        /// 处理pdf压缩命令
        /// </summary>
        /// <param name="sourceName"></param>
        private void OnPdfCompressCommand(string[] sourceName)
        {
            // Paths from the shell carry the PdfCompress operation; paths picked here carry None.
            if (sourceName != null)
            {
                ShowDocumentCompressWindow(sourceName, FunctionType.PdfCompress, OperationCommand.PdfCompress);
            }
            else
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Filter = "pdf file|*.pdf";
                fileDialog.Multiselect = true;

                if (fileDialog.ShowDialog() == true)
                {
                    ShowDocumentCompressWindow(fileDialog.FileNames, FunctionType.PdfCompress, OperationCommand.None);
                }
            }
        }
        /// <summary>
        /// 处理word压缩命令
        /// </summary>
        /// <param name="sourceName"></param>
        private void OnWordCompressCommand(string[] sourceName)
        {
            // Paths from the shell carry the WordCompress operation; paths picked here carry None.
            if (sourceName != null)
            {
                ShowDocumentCompressWindow(sourceName, FunctionType.WordCompress, OperationCommand.WordCompress);
            }
            else
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Filter = "word file|*.doc;*.docx";
                fileDialog.Multiselect = true;

                if (fileDialog.ShowDialog() == true)
                {
                    ShowDocumentCompressWindow(fileDialog.FileNames, FunctionType.WordCompress, OperationCommand.None);
                }
            }
        }
        /// <summary>
        /// 处理ppt压缩命令
        /// <param name="sourceName"></param>
        /// </summary>
        private void OnPptCompressCommand(string[] sourceName)
        {
            // Paths from the shell carry the PptCompress operation; paths picked here carry None.
            if (sourceName != null)
            {
                ShowDocumentCompressWindow(sourceName, FunctionType.PptCompress, OperationCommand.PptCompress);
            }
            else
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Filter = "ppt file|*.ppt;*.pptx";
                fileDialog.Multiselect = true;

                if (fileDialog.ShowDialog() == true)
                {
                    ShowDocumentCompressWindow(fileDialog.FileNames, FunctionType.PptCompress, OperationCommand.None);
                }
            }
        }
        /// <summary>
        /// 统计压缩包里边的文件数
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private int CountingAllFiles(string[] filePath)
        {
            // Each existing file counts as one, and each existing directory adds all of its files
            // recursively; a path that is neither adds nothing. A file plus a folder holding three
            // nested files gives 4.
            int allFilesCount = 0;
            foreach (string path in filePath)
            {
                if (File.Exists(path))
                {
                    allFilesCount++;
                }
                if (Directory.Exists(path))
                {
                    var filesArr = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
                    var count = filesArr.Length;
                    allFilesCount += count;
                }
            }
            return allFilesCount;
        }
        private void ShowCompressWindow(string[] sourceName)
        {
            // Opens the plain compress dialog for the given paths without awaiting it.
            Dialog.Show(new CompressControl(), "Main")
                .Initialize<CompressWindowViewModel>(v => v.SourceName = sourceName)
                .GetResultAsync<bool>();
        }

        private void ShowCompressImageWindow(string[] sourceName, OperationCommand command)
        {
            // More than 50 images shows a limit tip and opens nothing, so 51 paths are rejected
            // whole.
            if (sourceName.Count() > 50)
            {
                PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("Key177"));
                return;
            }
            var viewControl = new CompressImage();

            Dialog.Show(viewControl, "Main")
                                              .Initialize<CompressImageViewModel>(v =>
                                              {
                                                  // Each path becomes one ImageCompressInfo row, in
                                                  // the order given.
                                                  v.ImageCompressInfos = new System.Collections.ObjectModel.ObservableCollection<CompressImageViewModel.ImageCompressInfo>(sourceName.Select(file => new CompressImageViewModel.ImageCompressInfo() { FilePath = file }));
                                                  v.Operation = command;
                                              })
                  .GetResultAsync<bool>();
        }

        private void ShowCompressVideoWindow(string[] sourceName, OperationCommand command)
        {
            // Opens the video dialog with the paths and the operation tag; not awaited.
            Dialog.Show(new CompressVideo(), "Main")
                .Initialize<CompressVideoViewModel>(v =>
                {
                    v.SourceName = sourceName;
                    v.Operation = command;
                })
                .GetResultAsync<bool>();
        }

        /// <summary>
        /// Each call gets a fresh request id that ties the completion-rate events to this one
        /// dialog. PurchaseSource is set before the gate, so a purchase view opened below is
        /// attributed to the right feature. Access is granted to VIP users, to a first use on the
        /// WellaRex_OfflineChannel channel, or when a trial is available, checked in that order.
        /// </summary>
        private async void ShowDocumentCompressWindow(string[] sourceName, FunctionType compressionType, OperationCommand command)
        {
            var newRequestId = Guid.NewGuid().ToString();
            // For a FunctionType outside these three, eventName stays empty and no first-use pass
            // applies.
            string eventName = String.Empty;
            var displayNewUserView = false;
            switch (compressionType)
            {
                case FunctionType.PdfCompress:
                    UserAccountHelper.PurchaseSource = "pdf_compress";
                    eventName = "e_pdf_cp";
                    EventBuiredReport.SendToZenveTor.ReportCompletionRate(eventName, "pdf_cp_select", newRequestId, SettingService.Instance.IsVip);
                    EventBuiredReport.SendToZenveTor.ReportUsageCount("home_pdf_cp", SettingService.Instance.IsVip);
                    AnalysisManager.ReportCustomEvent("pdf_compress");
                    
                    // A missing or unparsable "userdOnce" value counts as not yet used, which
                    // gives the offline channel one free run.
                    bool.TryParse(UserConfigureHelper.GetRegistryKeyValue("pdfCompress_userdOnce")?.ToString(), out var pdfCompress_userdOnce);
                    displayNewUserView = UserAccountHelper.CurrentPlatform == DataServicesPlatform.WellaRex_OfflineChannel && !pdfCompress_userdOnce;
                    break;
                case FunctionType.WordCompress:
                    UserAccountHelper.PurchaseSource = "word_compress";
                    eventName = "e_word_cp";
                    EventBuiredReport.SendToZenveTor.ReportCompletionRate(eventName, "word_cp_select", newRequestId, SettingService.Instance.IsVip);
                    EventBuiredReport.SendToZenveTor.ReportUsageCount("home_word_cp", SettingService.Instance.IsVip);
                    AnalysisManager.ReportCustomEvent("word_compress");
                    
                    bool.TryParse(UserConfigureHelper.GetRegistryKeyValue("wordCompress_userdOnce")?.ToString(), out var wordCompress_userdOnce);
                    displayNewUserView = UserAccountHelper.CurrentPlatform == DataServicesPlatform.WellaRex_OfflineChannel && !wordCompress_userdOnce;
                    break;
                case FunctionType.PptCompress:
                    UserAccountHelper.PurchaseSource = "ppt_compress";
                    eventName = "e_ppt_cp";
                    EventBuiredReport.SendToZenveTor.ReportCompletionRate(eventName, "ppt_cp_select", newRequestId, SettingService.Instance.IsVip);
                    EventBuiredReport.SendToZenveTor.ReportUsageCount("home_ppt_cp", SettingService.Instance.IsVip);
                    AnalysisManager.ReportCustomEvent("ppt_compress");
                    
                    bool.TryParse(UserConfigureHelper.GetRegistryKeyValue("pptCompress_userdOnce")?.ToString(), out var pptCompress_userdOnce);
                    displayNewUserView = UserAccountHelper.CurrentPlatform == DataServicesPlatform.WellaRex_OfflineChannel && !pptCompress_userdOnce;
                    break;

            }

            // 判断是否具有使用权限
            if (SettingService.Instance.IsVip || displayNewUserView || FeatureTrialHelp.IsCanTrial())
            {
                // Awaited so the used-once flag below is written only after the dialog closes.
                await Dialog.Show(new DocumentCompressView(), "Main")
                .Initialize<DocumentCompressViewModel>(v =>
                {
                    v.FilePath = sourceName;
                    v.CurrentCompressionType = compressionType;
                    v.RequestId = newRequestId;
                    v.CompletionRate_EventName = eventName;
                    v.Operation = command;
                }).GetResultAsync<bool>();
                // The used-once flag is written after every granted run, VIP runs included, which
                // ends the free first use for that format.
                switch (compressionType)
                {
                    case FunctionType.PdfCompress:
                        UserConfigureHelper.SetRegistryKey("pdfCompress_userdOnce", true);
                        break;
                    case FunctionType.WordCompress:
                        UserConfigureHelper.SetRegistryKey("wordCompress_userdOnce", true);
                        break;
                    case FunctionType.PptCompress:
                        UserConfigureHelper.SetRegistryKey("pptCompress_userdOnce", true);
                        break;
                }
            }
            else
            {
                // With no access, the windows come to the front and a 200 ms delay passes before
                // the purchase view for that format opens.
                TopMostTool.TopMostWindows();
                await Task.Delay(200);
                // 弹出开通vip界面
                switch (compressionType)
                {
                    case FunctionType.PdfCompress:
                        UserAccountHelper.DefaultAccount.ShowPurchaseView(false, "pdf压缩");
                        break;
                    case FunctionType.WordCompress:
                        UserAccountHelper.DefaultAccount.ShowPurchaseView(false, "word压缩");
                        break;
                    case FunctionType.PptCompress:
                        UserAccountHelper.DefaultAccount.ShowPurchaseView(false, "ppt压缩");
                        break;
                }
            }


        }

        private void SettingCenter()
        {
            // Opens the settings dialog without awaiting it.
            Dialog.Show<UserSettingsView>("Main").GetResultAsync<bool>();
        }
        private void ContactUs()
        {
            // The Evritra_Other channel gets the feedback form; every other channel gets the
            // contact view.
            if (UserAccountHelper.CurrentPlatform == DataServicesPlatform.Evritra_Other)
            {
                Dialog.Show<FeedbackView>("Main").GetResultAsync<bool>();
            }
            else
            {
                Dialog.Show<ContactUsView>("Main").GetResultAsync<bool>();
            }
        }
        public void ToRate()
        {
            // Opens the rating dialog without awaiting it.
            Dialog.Show<EvritraEvaluationView>("Main").GetResultAsync<bool>();
        }

        private void JudgeMicrosoft()
        {
            // Opens the store review page for the fixed product id via the Windows launcher; the
            // async result is not awaited.
            var productId = "9MT44RNLPXXT";
            Windows.System.Launcher.LaunchUriAsync(new Uri($"ms-windows-store://review/?ProductId={productId}"));
        }
        private void BuyNow()
        {
            // Opens the purchase view from the home banner and logs the banner click.
            UserAccountHelper.DefaultAccount.ShowPurchaseView(true, "首页横幅-立即使用");
            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("banner_usenow", false, "", "");
        }

        private void UseNewStudentCoupon()
        {
            // Opens the purchase view for the student-coupon banner and logs the click.
            UserAccountHelper.DefaultAccount.ShowPurchaseView(false, "首页新生入学神券-立即使用");
            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("banner_newStudentVip", false, "", "");
        }

        private void UseNewDiscountCoupon()
        {
            // Logs the banner click, then lets the account apply the discount coupon.
            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("banner_usenow", false);
            UserAccountHelper.DefaultAccount.UseNewDiscountCoupon();
        }
        private void UserLogin()
        {
            // Opens the login view; the result comes back through
            // DefaultAccount_CurrentLoginStatusChanged.
            UserAccountHelper.DefaultAccount.ShowLoginView();
        }

        /// <summary>
        /// 开通vip
        /// </summary>
        private void OpenVip()
        {
            // VIP users see their membership info; others get the purchase view with
            // PurchaseSource "home_activate_vip".
            if (this.IsVip)
            {
                UserAccountHelper.DefaultAccount.ShowVipInfo();
            }
            else
            {
                UserAccountHelper.PurchaseSource = "home_activate_vip";
                UserAccountHelper.DefaultAccount.ShowPurchaseView(false, "首页-开通vip");
            }
        }

        //调试
        public async Task testUninstallAsync()
        {

        }

        /// <summary>
        /// Dispatches an action name from the shell or launcher. With at least one file, the
        /// matching branch acts on the files, and most branches hide the main window first. A
        /// "win10_" prefix only changes the analytics label. With no files, only the Evritra_Other
        /// channel handles the three uninstall actions. Unknown names do nothing.
        /// </summary>
        public void RunCommand(string exeAction, string[] files)
        {
            if (files?.Count() > 0)
            {
                switch (exeAction)
                {
                    case "compress":
                    case "win10_compress":
                        // Tries to create a file in the first file's folder. If that fails, an
                        // insufficient-permissions tip appears and compression stops before the
                        // window is hidden.
                        if (!FileInfoHelper.IsDirectoryWritable(Path.GetDirectoryName(files.First())))
                        {
                            PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("InsufficientPermissions"));
                            return;
                        }
                        Application.Current.MainWindow?.Hide();
                        var action = exeAction == "win10_compress" ? "win10_CompressFile" : "win11_CompressFile";
                        // The archive is written beside the first file, in that file's directory.
                        CompressHelper.TryStartCompress(OperationCommand.Compress, new CompressParams { SourceName = files, OutPath = Path.GetDirectoryName(files.First()) }, action);
                        break;
                    case "moduleCompress":
                        Application.Current.MainWindow?.Hide();
                        CompressHelper.TryStartCompress(OperationCommand.Compress, new CompressParams { SourceName = files, OutPath = Path.GetDirectoryName(files.First()) }, "moduleCompress");
                        // PurchaseSource is set after compression starts, so it labels later
                        // purchases from this entry point.
                        UserAccountHelper.PurchaseSource = "moduleCompress";
                        break;
                    case "filePreview":
                    case "win10_filePreview":
                        Application.Current.MainWindow?.Hide();
                        var previewAction = exeAction == "win10_filePreview" ? "win10_FilePreview" : "win11_FilePreview";

                        EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("file_preview", IsVip, previewAction);
                        // The preview window shows only the first file, even when several are
                        // passed.
                        var preViewWin = WindowHelper.GetWindow<FilePreviewView>();
                        (preViewWin.DataContext as FilePreviewViewModel).FilePath = files.First();
                        preViewWin.Show();
                        WindowHelper.ActiveWindow(preViewWin); break;
                    case "desktopDeCompress":
                        Application.Current?.MainWindow?.Hide();
                        // A missing "dubleClick_decompress" value means extract on double-click.
                        // Otherwise the value is parsed, and "False" or an unparsable value opens
                        // the preview instead.
                        var setting = UserConfigureHelper.GetRegistryKeyValue("dubleClick_decompress");
                        bool isDecompress = false;
                        if (setting == null)
                        {
                            isDecompress = true;
                        }
                        else
                        {
                            bool.TryParse(setting.ToString(), out var isPreviewMode);
                            isDecompress = isPreviewMode;
                        }

                        if (isDecompress)
                        {
                            UnzipHelper.TryStartUncompress(OperationCommand.DesktopDeCompress, files, null, "double_click_unzip");
                        }
                        else
                        {
                            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("file_preview", IsVip, "double_click_preview");
                            var previewWindow = WindowHelper.GetWindow<FilePreviewView>();
                            (previewWindow.DataContext as FilePreviewViewModel).FilePath = files.First();
                            previewWindow.Show();
                            WindowHelper.ActiveWindow(previewWindow);
                        }
                        break;
                    case "deCompressTo":
                    case "win10_deCompressTo":
                        Application.Current.MainWindow?.Hide();
                        // Reuses the action variable declared in the compress branch; the names
                        // differ only in their win10 or win11 prefix.
                        action = exeAction == "win10_deCompressTo" ? "win10_UnzipToCurrentFileNameFolder" : "win11_UnzipToCurrentFileNameFolder";
                        UnzipHelper.TryStartUncompress(OperationCommand.DeCompressTo, files, null, action);
                        break;
                    case "moduleDeCompressTo":
                        Application.Current.MainWindow?.Hide();
                        UnzipHelper.TryStartUncompress(OperationCommand.ModuleDeCompressTo, files, null, "moduleDeCompressTo");
                        UserAccountHelper.PurchaseSource = "moduleDeCompressTo";
                        break;
                    case "file_monitorOpen":
                        Application.Current.MainWindow?.Hide();
                        // The file-monitor action uses the same DeCompressTo operation with its
                        // own analytics label.
                        UnzipHelper.TryStartUncompress(OperationCommand.DeCompressTo, files, null, "file_monitorOpen");
                        break;
                    case "deCompressHere":
                    case "win10_deCompressHere":
                        Application.Current.MainWindow?.Hide();
                        action = exeAction == "win10_deCompressHere" ? "win10_UnzipToCurrentFolder" : "win11_UnzipToCurrentFolder";
                        // Passes the label by name because the output path parameter is left at
                        // its default.
                        UnzipHelper.TryStartUncompress(OperationCommand.DeCompressHere, files, eventLocation: action);
                        break;
                    case "deCompressToCustom":
                    case "win10_deCompressToCustom":
                        // Logs the first file's extension with the win10 or win11 label, then
                        // opens the uncompress dialog so the user can choose the target.
                        if (exeAction == "win10_deCompressToCustom")
                        {
                            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("decompress", IsVip, "Win10_SpecifyPath", Path.GetExtension(files.FirstOrDefault()));
                        }
                        else
                        {
                            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("decompress", IsVip, "Win11_SpecifyPath", Path.GetExtension(files.FirstOrDefault()));
                        }
                        Dialog.Show(new UncompressControl(), "Main")
                           .Initialize<UncompressWindowViewModel>(v =>
                           {
                               v.SourceFileName = files;
                               v.Operation = OperationCommand.DeCompressToCustom;
                           })
                           .GetResultAsync<bool>();
                        break;
                    case "win10_imageCompress":
                        // Document and image actions minimize the main window instead of hiding
                        // it. They run the command with the files, so the handler skips its picker
                        // and uses the shell operation tag.
                        Application.Current.MainWindow.WindowState = WindowState.Minimized;
                        EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("image_compress", IsVip, "ImageCompression");
                        CompressImageCommand.Execute(files); break;
                    case "win10_pdfCompress":
                        Application.Current.MainWindow.WindowState = WindowState.Minimized;
                        EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("pdf_compress", IsVip, "PdfCompression");
                        PdfCompressCommand.Execute(files); break;
                    case "win10_wordCompress":
                        Application.Current.MainWindow.WindowState = WindowState.Minimized;
                        EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("word_compress", IsVip, "WordCompression");
                        WordCompressCommand.Execute(files); break;
                    case "win10_pptCompress":
                        Application.Current.MainWindow.WindowState = WindowState.Minimized;
                        EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("ppt_compress", IsVip, "PptCompression");
                        PptCompressCommand.Execute(files); break;
                    default:
                        break;
                }
            }
            else
            {
                // Uninstall actions arrive with no files and are honoured only on the Evritra_Other
                // channel.
                if (UserAccountHelper.CurrentPlatform == DataServicesPlatform.Evritra_Other)
                {
                    if (exeAction == "uninstall_service")
                    {
                        TopMostTool.TopMostWindows();
                        if (Application.Current?.MainWindow != null)
                        {
                            // Does nothing if a contact view is already open in the main window,
                            // which stops duplicate dialogs.
                            if (UIChildFinder.FindVisualChild<ContactUsView>(Application.Current?.MainWindow) != null) { return; }
                            Dialog.Show<ContactUsView>("Main").GetResultAsync<bool>();
                            return;
                        }

                    }
                    if (exeAction == "uninstall_discount")
                    {
                        TopMostTool.TopMostWindows();
                        // VIP users get no discount offer.
                        if (IsVip) { return; }
                        UserAccountHelper.DefaultAccount.ShowPurchaseView(false, "卸载-领取优惠");
                        return;
                    }
                    if (exeAction == "uninstall_feedback")
                    {
                        TopMostTool.TopMostWindows();
                        if (Application.Current?.MainWindow != null)
                        {
                            // Does nothing if the settings view is already open; otherwise
                            // settings open on the tab at index 2.
                            if (UIChildFinder.FindVisualChild<UserSettingsView>(Application.Current?.MainWindow) != null) { return; }
                            Dialog.Show<UserSettingsView>("Main")
                                .Initialize<UserSettingsViewModel>(x =>
                                {
                                    x.SelectedItemIndex = 2;
                                })
                                .GetResultAsync<bool>();

                        }
                    }
                }
            }

        }

        public void UpadteShowToRate()
        {
            // Rating is offered only on the three listed store channels.
            IsShowToRate = UserAccountHelper.CurrentPlatform == DataServicesPlatform.Evritra_App_Store || UserAccountHelper.CurrentPlatform == DataServicesPlatform.Evritra_Softmgr || UserAccountHelper.CurrentPlatform == DataServicesPlatform.Microsoft_Windows10_App_store;
        }
        /// <summary>
        /// Downloads a JSON config and reads State, StartDate and EndDate from it. Only State 1,
        /// two parsable dates and a current time inside the inclusive range switch on the seasonal
        /// icons. The blessing dialog then shows once, gated by the "newyear_bless" registry value.
        /// Any network, HTTP or parse failure, including a missing State, is swallowed and the
        /// default icons stay.
        /// </summary>
        private async Task PerformNewYearTasks()
        {
            try
            {
                // 创建HttpClient实例
                using (HttpClient client = new HttpClient())
                {
                    // 发送GET请求并获取响应
                    HttpResponseMessage response = await client.GetAsync("https://config.example/pc-config/NewYearConfig.json");
                    // A non-success status throws here, so the catch below leaves the default
                    // icons in place.
                    response.EnsureSuccessStatusCode();

                    // 读取响应内容
                    string jsonResponse = await response.Content.ReadAsStringAsync();

                    if (!string.IsNullOrEmpty(jsonResponse))
                    {
                        // 解析JSON响应
                        JObject jsonObject = JObject.Parse(jsonResponse);
                        int state = (int)jsonObject["State"];
                        string startDateStr = (string)jsonObject["StartDate"];
                        string endDateStr = (string)jsonObject["EndDate"];

                        // 解析日期字符串为DateTime对象
                        if (state == 1 && DateTime.TryParse(startDateStr, out DateTime startDate) && DateTime.TryParse(endDateStr, out DateTime endDate))
                        {
                            // 检查当前日期是否在开始时间和结束时间之间
                            if (DateTime.Now >= startDate && DateTime.Now <= endDate)
                            {
                                UnzipIcon = "pack://application:,,,/WellaRex;component/Image/unzip_newyear.png";
                                FileCompressIcon = "pack://application:,,,/WellaRex;component/Image/compress_newyear.png";
                                ImageCompressIcon = "pack://application:,,,/WellaRex;component/Image/image_newyear.png";
                                VideoCompressIcon = "pack://application:,,,/WellaRex;component/Image/video_newyear.png";
                                DeviceUnzipIcon = "pack://application:,,,/WellaRex;component/Image/unzip_newyear.png";
                                DeviceFileCompressIcon = "pack://application:,,,/WellaRex;component/Image/compress_newyear.png";
                                DeviceImageCompressIcon = "pack://application:,,,/WellaRex;component/Image/image_newyear.png";
                                DeviceVideoCompressIcon = "pack://application:,,,/WellaRex;component/Image/video_newyear.png";





                                // 如果是，执行程序
                                bool.TryParse(UserConfigureHelper.GetRegistryKeyValue("newyear_bless")?.ToString(), out var isShowBlessings);
                                // A missing or unparsable flag counts as not yet shown.
                                if (!isShowBlessings)
                                {
                                    // On Official_Website the blessing appears only for the zh-CN
                                    // language; other channels show it regardless. The flag is
                                    // written after the dialog closes.
                                    if (UserAccountHelper.CurrentPlatform == DataServicesPlatform.Official_Website)
                                    {
                                        if (SettingService.Instance.Language == "zh-CN")
                                        {
                                            await Dialog.Show(new NewYearBlessView(), "Main").GetResultAsync<bool>();
                                            UserConfigureHelper.SetRegistryKey("newyear_bless", true);
                                        }
                                    }
                                    else
                                    {
                                        await Dialog.Show(new NewYearBlessView(), "Main").GetResultAsync<bool>();
                                        UserConfigureHelper.SetRegistryKey("newyear_bless", true);
                                    }

                                }



                            }



                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
