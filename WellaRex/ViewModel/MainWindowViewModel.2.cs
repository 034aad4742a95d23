/*
 * Backs the main window: it exposes bindable flags, icon paths and MVVM Light commands, opens a
 * HandyControl dialog for each compression tool, and routes Explorer context-menu actions through
 * RunCommand. OnLoaded wires the account and payment events and resolves the first launch time. It
 * then restores or drops the cached login on a pool thread and preloads the store products into
 * the static UserAccountHelper.GoodsPurchaseList. Login and user changes are marshalled onto the
 * UI dispatcher before they touch bound properties. RunCommandAction holds one deferred action
 * that runs once the user state is settled. VIP state is mirrored into
 * SettingService.Instance.IsVip, which the document-compression gate and analytics read.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using Torlavex.AppBase;
using Torlavex.AppBase.Account;
using Torlavex.AppBase.Pay;
using Torlavex.Models.App;
using WellaRex.Common;
using WellaRex.Common.Helper;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.UpgradeVersion;
using WellaRex.UpgradeVersion.Models;
using WellaRex.UpgradeVersion.Tool;
using WellaRex.UpgradeVersion.Until.Enums;
using WellaRex.UpgradeVersion.Utils;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.Views;
using WellaRex.Poco;
using System.IO;
using EventBuiredReport;
using System.Windows.Controls;
using Windows.System;
using System.Security.AccessControl;
using System.Threading.Tasks;
using Torlavex.AppBase.EmailAccount;
using WellaRex.SelectFilePlugin;
using Windows.System.Profile;
using System.Runtime.InteropServices;
using WellaRex.UpgradeVersion.Models.Enum;
using WellaRex.UpgradeVersion.Until;

namespace WellaRex.ViewModel
{
    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for IsVip. It starts false and, within this class, changes only in
        /// Account_UserChanged, so VIP-dependent bindings read false until the account reports a
        /// user.
        /// </summary>
        private bool isVip = false;

        /// <summary>
        /// Deferred action run once on the UI thread after the login state is settled.
        /// Account_UserChanged runs it after updating VIP state, and MainWindowLoadedAsync runs it
        /// when no cached user remains. Both set it to null afterwards, so it never repeats. If it
        /// is assigned after both of those points, it waits for the next user change.
        /// </summary>
        public Action RunCommandAction { get; set; }

        public RelayCommand LoadedCommand { get; set; }

        public RelayCommand CompressCommand { get; private set; }


        public RelayCommand UncompressCommand { get; private set; }

        /// <summary>
        /// The string[] commands receive either a file list from RunCommand or null from a bound
        /// button. Null opens a file dialog. A non-null array skips the dialog and tags the
        /// operation with the context-menu OperationCommand instead of None.
        /// </summary>
        public RelayCommand<string[]> CompressImageCommand { get; private set; }

        public RelayCommand<string[]> CompressVideoCommand { get; private set; }

        public RelayCommand<string[]> PdfCompressCommand { get; private set; }

        public RelayCommand<string[]> WordCompressCommand { get; private set; }

        public RelayCommand<string[]> PptCompressCommand { get; private set; }
        public RelayCommand<string[]> FileWordPptCompressCommand { get; private set; }

        public RelayCommand ContactUsCommand { get; private set; }


        public RelayCommand JudgeMicrosoftCommand { get; private set; }

        public RelayCommand BuyNowCommand { get; private set; }

        public RelayCommand UserLoginCommand { get; private set; }

        public RelayCommand OpenVipCommand { get; private set; }

        public RelayCommand SettingCenterCommand { get; private set; }
        public RelayCommand UseNewStudentCouponCommand { get; private set; }
        public RelayCommand UseNewDiscountCouponCommand { get; private set; }

        public RelayCommand<AppRecommandModel> AppRecommandDownLoadCommand { get; private set; }

        /// <summary>
        /// The font size is held as a string for XAML binding. SetFunctionIcon sets it to 11 or 12
        /// depending on the UI language.
        /// </summary>
        private string normalTextFontSiz = "12";

        public string NormalTextFontSiz
        {
            get { return normalTextFontSiz; }
            set
            {
                normalTextFontSiz = value;
                // Raised on every assignment, unlike the Set-based properties, so assigning the
                // same value still notifies bindings.
                base.RaisePropertyChanged("NormalTextFontSiz");
            }
        }


        public bool IsVip
        {
            get { return isVip; }
            // Set with broadcast true also sends an MVVM Light PropertyChangedMessage through the
            // Messenger, so listeners outside the binding see the change. When the value is
            // unchanged, Set returns without any notification.
            set { Set(ref isVip, value, true); }
        }

        public bool IsMicRussia
        {
            // A read-through to AppInfo with no change notification of its own.
            get => AppInfo.Current.IsMicRussia;
        }

        private ActivityType currentActivityType = ActivityType.None;

        public ActivityType CurrentActivityType
        {
            get { return currentActivityType; }
            set { Set(ref currentActivityType, value, true); }
        }

        private bool isDisplayHelpImage = true;

        public bool IsDisplayHelpImage
        {
            get { return isDisplayHelpImage; }
            set { Set(ref isDisplayHelpImage, value, true); }
        }

        private bool helpAnimate = false;

        public bool HelpAnimate
        {
            get { return helpAnimate; }
            set { Set(ref helpAnimate, value, true); }
        }

        private bool isLogin;

        public bool IsLogin
        {
            get { return isLogin; }
            set { Set(ref isLogin, value, true); }
        }


        private TimeSpan countDownTimeSpan;

        public TimeSpan CountDownTimeSpan
        {
            get => countDownTimeSpan;
            set => Set(ref countDownTimeSpan, value, true);
        }


        private bool isEvritraLYS = false;

        public bool IsEvritraLYS
        {
            get => isEvritraLYS;
            set => Set(ref isEvritraLYS, value, true);
        }

        public bool IsMircosoft
        {
            // True only for a Windows Store build that is also running in the UWP environment. A
            // store build running outside that environment reports false.
            get => AppInfo.Current.Platform == PublishPlatform.WindowsStore && EnvironmentHelper.IsUWPEnvironment;
        }

        private bool isShowToRate = false;

        public bool IsShowToRate
        {
            get => isShowToRate;
            // Passes broadcast false, so unlike most properties here no Messenger message is sent.
            set => Set(ref isShowToRate, value, false);
        }

        private bool showImageLabel = false;

        public bool ShowImageLabel
        {
            get => showImageLabel;
            set => Set(ref showImageLabel, value);
        }

        private bool showSetDefaultPopup = false;

        public bool ShowSetDefaultPopup
        {
            get => showSetDefaultPopup;
            set => Set(ref showSetDefaultPopup, value);
        }

        private bool notRemindAgainSetDefault = false;

        public bool NotRemindAgainSetDefault
        {
            get => notRemindAgainSetDefault;
            set
            {
                // The registry write follows even when Set finds the value unchanged. The stored
                // text is the bool's ToString form, True or False.
                Set(ref notRemindAgainSetDefault, value);
                RegistryHelper.SetValue("not_remind_again_setdefault", value.ToString());
            }
        }

        private bool isShowBottomPage = false;

        public bool IsShowBottomPage
        {
            get => isShowBottomPage;
            set => Set(ref isShowBottomPage, value);
        }

        public string AppVersion
        {
            get => "V" + AppInfo.Current.Version;
        }

        /// <summary>
        /// Default icon paths shown until OnLoaded runs SetFunctionIcon. That method replaces all
        /// of them except the Word and PPT icons with the haiImage variants.
        /// </summary>
        private string unzipIcon = "pack://application:,,,/WellaRex;component/Image/uncompress.png";
        private string fileCompressIcon = "pack://application:,,,/WellaRex;component/Image/compress.png";
        private string imageCompressIcon = "pack://application:,,,/WellaRex;component/Image/ImageCompress.png";
        private string videoCompressIcon = "pack://application:,,,/WellaRex;component/Image/VideoCompress.png";
        private string wordCompressIcon = "pack://application:,,,/WellaRex;component/Image/ic_file_word.png";
        private string pptCompressIcon = "pack://application:,,,/WellaRex;component/Image/ic_file_ppt.png";
        private string pdfCompressIcon = "pack://application:,,,/WellaRex;component/Image/ic_file_pdf.png";
        private string fileWordPPtCompressIcon = "pack://application:,,,/WellaRex;component/Image/UpgradeImage/haiImage/ic_file_Compress_hai.png";

        public string UnzipIcon
        {
            get => unzipIcon;
            set => Set(ref unzipIcon, value, true);
        }

        public string FileCompressIcon
        {
            get => fileCompressIcon;
            set => Set(ref fileCompressIcon, value, true);
        }

        public string ImageCompressIcon
        {
            get => imageCompressIcon;
            set => Set(ref imageCompressIcon, value, true);
        }

        public string VideoCompressIcon
        {
            get => videoCompressIcon;
            set => Set(ref videoCompressIcon, value, true);
        }

        public string WordCompressIcon
        {
            get => wordCompressIcon;
            set => Set(ref wordCompressIcon, value, true);
        }

        public string PptCompressIcon
        {
            get => pptCompressIcon;
            set => Set(ref pptCompressIcon, value, true);
        }

        public string PdfCompressIcon
        {
            get => pdfCompressIcon;
            set => Set(ref pdfCompressIcon, value, true);
        }

        public string FileWordPPtCompressIcon {
            get => fileWordPPtCompressIcon;
            set => Set(ref fileWordPPtCompressIcon, value, true);
        }

        private bool showSecondPage = true;

        public bool ShowSecondPage
        {
            get => showSecondPage;
            set => Set(ref showSecondPage, value);
        }

        /// <summary>
        /// Replacing the whole array raises change notification; changing an element in place does
        /// not.
        /// </summary>
        private AppRecommandModel[] appRecommands;

        public AppRecommandModel[] AppRecommands
        {
            get => appRecommands;
            set => Set(ref appRecommands, value);
        }

        public MainWindowViewModel()
        {
            // Only the commands are wired here. Event subscriptions and startup loading wait until
            // the view triggers LoadedCommand.
            LoadedCommand = new RelayCommand(OnLoaded);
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
            FileWordPptCompressCommand = new RelayCommand<string[]>(OnFileWordPptCompressCommand);
            UseNewStudentCouponCommand = new RelayCommand(UseNewStudentCoupon);
            UseNewDiscountCouponCommand = new RelayCommand(UseNewDiscountCoupon);
        }

        /// <summary>
        /// An async void handler for the Loaded command. The empty catch swallows every exception,
        /// including those from the awaited startup work, so a failure ends the remaining steps
        /// without any message.
        /// </summary>
        private async void OnLoaded()
        {
            try
            {
                SetFunctionIcon();

                // These subscriptions come before MainWindowLoadedAsync, so the login and user
                // events raised during auto-login reach the handlers below.
                AppManager.Current.AnalysisAndABTestInitComplated += Current_AnalysisAndABTestInitComplated;

                AppManager.Current.Account.UserChanged += Account_UserChanged;

                AppManager.Current.Account.LoginStateChanged += Account_LoginStateChanged;
                AppManager.Current.Payment.GoodsWindowClosed += new EventHandler<GoodsWindowClosedEventArgs>(this.Payment_GoodsWindowClosed1);
                // The registry value takes priority. When it is missing or empty, the
                // SettingConfig value is used and the run is flagged as a first install.
                string firstLaunchTime = RegistryHelper.GetValue<string>("first_launch_time", null);
                if (string.IsNullOrEmpty(firstLaunchTime))
                {
                    firstLaunchTime = SettingConfig.Instance.FirstLaunchTime;
                    AppInfo.Current.IsFirstInstall = true;
                }

                UserAccountHelper.Initialize(AppInfo.Current.Version, firstLaunchTime);
                // Awaited so that analysis initialisation and the auto-login attempt finish before
                // the product preload and the main_page event.
                await MainWindowLoadedAsync();
                StripAndPayPalPriceBeforehandLoad();
                // Reports with the SettingService flag, which Account_UserChanged may already have
                // updated during the awaited auto-login.
                SendToZenveTor.ReportPageCustomEvent("main_page", SettingService.Instance.IsVip);
            }
            catch (Exception)
            {
            }
        }

        private void Current_AnalysisAndABTestInitComplated(object sender, EventArgs e)
        {
        }

        private void Account_LoginStateChanged(object sender, EventArgs e)
        {
            try
            {
                // Dispatcher.Invoke blocks the raising thread until the UI work completes. When
                // Application.Current is null, nothing runs and IsLogin keeps its old value.
                Application.Current?.Dispatcher.Invoke(new Action(() =>
                {
                    IsLogin = AppManager.Current.Account.IsLogin;
                    // Checked again on every login change, so a store user who has just logged in
                    // starts the product load.
                    MicLaunchBusiness();
                }));
            }
            catch (Exception)
            {
            }
        }

        public void MicLaunchBusiness()
        {
            try
            {
                // All four conditions must hold: logged in, Windows Store platform, no product
                // list yet, and IsMicRussia false. The null check stops repeated login events
                // from loading again once LoadProducct has stored a list.
                if (IsLogin && AppInfo.Current.Platform == PublishPlatform.WindowsStore && UserAccountHelper.GoodsPurchaseList == null && !AppInfo.Current.IsMicRussia)
                {
                    LoadMicrosoftStoreProduct();
                }
            }
            catch (Exception)
            {
            }
        }

        public void StripAndPayPalPriceBeforehandLoad()
        {
            try
            {
                // In every branch the products load only while GoodsPurchaseList is null, whatever
                // the platform or IsMicRussia. Unlike MicLaunchBusiness, login is not required.
                if (AppInfo.Current.Platform == PublishPlatform.WindowsStore && AppInfo.Current.IsMicRussia && UserAccountHelper.GoodsPurchaseList == null)
                {
                    LoadMicrosoftStoreProduct();
                }
                else
                {
                    if (UserAccountHelper.GoodsPurchaseList == null)
                    {
                        LoadMicrosoftStoreProduct();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void LoadMicrosoftStoreProduct()
        {
            try
            {
                // Returns at once. GoodsPurchaseList is set later, when LoadProducct completes on
                // a pool thread, so callers must not expect the list right after this call.
                System.Threading.Tasks.Task.Run((Action)(() =>
                {
                    LoadProducct();
                }));
            }
            catch (Exception)
            {
            }
        }

        public async System.Threading.Tasks.Task LoadProducct()
        {
            // Fetches the products of the app's price group, then stores the converted goods in
            // the static UserAccountHelper.GoodsPurchaseList. That non-null value is what stops
            // MicLaunchBusiness and StripAndPayPalPriceBeforehandLoad from loading again.
            ProductInfo[] productInfos =
                await AppManager.Current.ProductManager.GetProductsAsync(AppInfo.Current.PriceGroupName);
            UserAccountHelper.GoodsPurchaseList = GoodsTransHelp.DownLoadGoodsForInternet(productInfos);
        }

        private void Account_UserChanged(object sender, EventArgs e)
        {
            // Runs on the UI thread because IsVip is bound. SettingService.Instance.IsVip is
            // updated in the same step, so the document gate and analytics read the same value as
            // the view.
            Application.Current?.Dispatcher.Invoke(new Action(() =>
            {
                IsVip = AppManager.Current.Account.User.IsVip;
                SettingService.Instance.IsVip = IsVip;

                // The pending action sees the new VIP state, then is cleared so later user changes
                // do not repeat it.
                RunCommandAction?.Invoke();
                RunCommandAction = null;
            }));
        }

        public Task MainWindowLoadedAsync()
        {
            // The whole body runs on a pool thread. Only the no-user branch switches back to the
            // dispatcher, because it touches RunCommandAction there.
            return Task.Run(async () =>
            {
                await AppManager.Current.InitAnalysisAsync(null);
                var user = AppManager.Current.Account.GetUserFromLocalCache();
                if (user != null)
                {
                    // Only the GoogleNpAccount and FacebookNpAccount types keep their cached
                    // session. Any other type is logged out and the cache is read again, so user
                    // then reflects whatever the logout left behind.
                    switch (user.AccountType)
                    {
                        case AccountType.GoogleNpAccount:
                        case AccountType.FacebookNpAccount:
                            break;
                        default:
                            {
                                await AppManager.Current.Account.LogoutAsync();
                                user = AppManager.Current.Account.GetUserFromLocalCache();
                            }
                            break;
                    }
                }

                // If a user remains, auto-login is tried, and RunCommandAction is left for
                // Account_UserChanged. Otherwise the pending action runs here instead of waiting
                // for a user change.
                if (user != null)
                {
                    // 验证之前的本地状态，有效则跳过登录页面
                    await AccountManagerEx.TryAutoLoginAsync(AppManager.Current.Account);
                }
                else
                {
                    Application.Current?.Dispatcher.Invoke(new Action(() =>
                    {
                        RunCommandAction?.Invoke();
                        RunCommandAction = null;
                    }));
                }
            });
        }


        private void Payment_GoodsWindowClosed1(object sender, GoodsWindowClosedEventArgs e)
        {
            // Closing the goods window is handled entirely by GoodsTransHelp.
            GoodsTransHelp.PrimaryVipWindowCloseAction(e);
        }

        private void OnUncompressCommand()
        {
            // The filter is built from the supported formats. For example, entries .zip and .rar
            // give the pattern *.zip;*.rar after the All Files label.
            var openFileDialog = new Microsoft.Win32.OpenFileDialog()
            {
                Multiselect = true,
                Filter = "All Files|*" + string.Join(";*", FileFomatHelper.SupportUnzipFormat),
            };

            if (openFileDialog.ShowDialog() == true)
            {
                var control = new UncompressControl();
                var dialog = Dialog.Show(control, "Main");
                // GetResultAsync is not awaited, so this method returns while the dialog stays
                // open in the Main container.
                dialog.Initialize<UncompressWindowViewModel>(v =>
                {
                    v.SourceFileName = openFileDialog.FileNames;
                    // UnzipNow marks a start from inside the app, as opposed to the context-menu
                    // operations that RunCommand sets.
                    v.Operation = OperationCommand.UnzipNow;
                }).GetResultAsync<bool>();
            }
        }

        private void OnCompressCommand()
        {
            // selFilesPtr1 receives an unmanaged array of count1 pointers, each one to a
            // null-terminated UTF-16 path.
            IntPtr selFilesPtr1;
            int count1;

            // When TryOpenSelectFileDialog returns false, the else branch opens the managed dialog
            // instead. That dialog has no filter and selects files only.
            if (SelectFileHelp.TryOpenSelectFileDialog(out selFilesPtr1, out count1))
            {
                if (count1 > 0) // 需要附加判断，必须大于0才行
                {
                    var fileArray = new string[count1];
                    for(var i = 0; i < count1; i++)
                    {
                        // Each slot is IntPtr.Size bytes wide, so in a 64-bit process entry 2 is
                        // read at byte offset 16. PtrToStringUni copies the text into a managed
                        // string before the block is freed.
                        IntPtr pointer = Marshal.ReadIntPtr(selFilesPtr1, i * IntPtr.Size);
                        fileArray[i] = Marshal.PtrToStringUni(pointer);
                    }
                    var control = new CompressControl();
                    var dialog = Dialog.Show(control, "Main");
                    dialog.Initialize<CompressWindowViewModel>(v => v.SourceName = fileArray).GetResultAsync<bool>();
                    // The pointer array is freed only after every path has been copied out of it.
                    Marshal.FreeCoTaskMem(selFilesPtr1);
                }
            }
            else
            {
                var ofd = new Microsoft.Win32.OpenFileDialog()
                {
                    Multiselect = true,
                };

                if (ofd.ShowDialog() == true)
                {
                    string[] fileNames = ofd.FileNames;
                    if (fileNames != null && fileNames.Length > 0)
                    {
                        var control = new CompressControl();
                        var dialog = Dialog.Show(control, "Main");
                        dialog.Initialize<CompressWindowViewModel>(v => v.SourceName = fileNames).GetResultAsync<bool>();
                    }
                }
            }
        }


        private void OnCompressImageCommand(string[] sourceName)
        {
            // A non-null array comes from RunCommand and is tagged ImageCompress. Files picked in
            // the dialog below are tagged None.
            if (sourceName != null)
            {
                ShowCompressImageWindow(sourceName, OperationCommand.ImageCompress);
                return;
            }

            var openFileDialog = new Microsoft.Win32.OpenFileDialog()
            {
                Multiselect = true,
                Filter = "All Files|*.jpg;*.png;*.jpeg;*.bmp",
            };

            if (openFileDialog.ShowDialog() == true)
            {
                ShowCompressImageWindow(openFileDialog.FileNames, OperationCommand.None);
            }
        }

        private void OnCompressVideoCommand(string[] sourceName)
        {
            if (sourceName != null)
            {
                ShowCompressVideoWindow(sourceName, OperationCommand.VideoCompress);
                return;
            }

            var openFileDialog = new Microsoft.Win32.OpenFileDialog()
            {
                Multiselect = false,
                Filter = "All Files|*.mp4;*.wmv;*.avi;*.flv;*.mkv;*.mov;*.mpg;*.mpeg;*.3gp;*.vob",
            };
            if (openFileDialog.ShowDialog() == true)
            {
                ShowCompressVideoWindow(openFileDialog.FileNames, OperationCommand.None);
            }
        }

        private void OnPdfCompressCommand(string[] sourceName)
        {
            // Same pattern as the image command. The FunctionType picks the analytics names,
            // purchase source and registry flag inside ShowDocumentCompressWindow.
            if (sourceName != null)
            {
                ShowDocumentCompressWindow(sourceName, FunctionType.PdfCompress, OperationCommand.PdfCompress);
                return;
            }

            var openFileDialog = new Microsoft.Win32.OpenFileDialog()
            {
                Multiselect = true,
                Filter = "pdf file|*.pdf",
            };

            if (openFileDialog.ShowDialog() == true)
            {
                ShowDocumentCompressWindow(openFileDialog.FileNames, FunctionType.PdfCompress, OperationCommand.None);
            }
        }

        private void OnWordCompressCommand(string[] sourceName)
        {
            if (sourceName != null)
            {
                ShowDocumentCompressWindow(sourceName, FunctionType.WordCompress, OperationCommand.WordCompress);
                return;
            }

            var openFileDialog = new Microsoft.Win32.OpenFileDialog()
            {
                Multiselect = true,
                Filter = "word file|*.doc;*.docx",
            };

            if (openFileDialog.ShowDialog() == true)
            {
                ShowDocumentCompressWindow(openFileDialog.FileNames, FunctionType.WordCompress, OperationCommand.None);
            }
        }

        private void OnPptCompressCommand(string[] sourceName)
        {
            if (sourceName != null)
            {
                ShowDocumentCompressWindow(sourceName, FunctionType.PptCompress, OperationCommand.PptCompress);
                return;
            }

            var openFileDialog = new Microsoft.Win32.OpenFileDialog()
            {
                Multiselect = true,
                Filter = "ppt file|*.ppt;*.pptx",
            };

            if (openFileDialog.ShowDialog() == true)
            {
                ShowDocumentCompressWindow(openFileDialog.FileNames, FunctionType.PptCompress, OperationCommand.None);
            }
        }
        private void OnFileWordPptCompressCommand(string[] sourceName)
        {
            if (sourceName != null)
            {
                ShowDocumentCompressWindow(sourceName, FunctionType.FileWordPptCompress, OperationCommand.FileWordPptCompress);
                return;
            }

            // The filter has three entries (Word and PPT together, Word only, PPT only), and the
            // combined entry is selected first.
            var openFileDialog = new Microsoft.Win32.OpenFileDialog()
            {
                Multiselect = true,
                Filter = "word and ppt file|*.doc;*.docx;*.ppt;*.pptx|Word Files|*.doc;*.docx|PPT Files|*.ppt;*.pptx",
                
            };

            if (openFileDialog.ShowDialog() == true)
            {
                ShowDocumentCompressWindow(openFileDialog.FileNames, FunctionType.FileWordPptCompress, OperationCommand.None);
            }
        }

        /// <summary>
        /// Counts a path that exists as a file as 1, and a directory as all the files beneath it at
        /// any depth. For example, a.txt plus a folder holding 3 files in subfolders gives 4. A
        /// path that is neither adds 0. Exceptions from Directory.GetFiles propagate to the caller.
        /// </summary>
        private int CountingAllFiles(string[] filePath)
        {
            int fileCount = 0;

            foreach (var path in filePath)
            {
                if (File.Exists(path))
                {
                    fileCount++;
                }

                if (Directory.Exists(path))
                {
                    int subFilesCount = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories).Length;
                    fileCount += subFilesCount;
                }
            }
            return fileCount;
        }

        private void ShowCompressWindow(string[] sourceName)
        {
            // Opens the archive-compress dialog for the given paths without a picker; the result
            // is not awaited.
            var control = new CompressControl();
            var dialog = Dialog.Show(control, "Main");
            dialog.Initialize<CompressWindowViewModel>(v => v.SourceName = sourceName).GetResultAsync<bool>();
        }

        private void ShowCompressImageWindow(string[] sourceName, OperationCommand command)
        {
            // 51 paths stop here with the localized tip and no window; exactly 50 paths pass.
            if (sourceName.Count() > 50)
            {
                PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("Key177"), 2);
                return;
            }

            var control = new CompressImage();
            var dialog = Dialog.Show(control, "Main");
            dialog.Initialize<CompressImageViewModel>(v =>
            {
                // Each path becomes an ImageCompressInfo with only FilePath set, in the order
                // given.
                v.ImageCompressInfos = new ObservableCollection<CompressImageViewModel.ImageCompressInfo>(sourceName.Select(
                    file => new CompressImageViewModel.ImageCompressInfo
                    {
                        FilePath = file,
                    }));
                v.Operation = command;
            }).GetResultAsync<bool>();

        }

        private void ShowCompressVideoWindow(string[] sourceName, OperationCommand command)
        {
            var control = new CompressVideo();
            var dialog = Dialog.Show(control, "Main");
            dialog.Initialize<CompressVideoViewModel>(v =>
            {
                v.SourceName = sourceName;
                v.Operation = command;
            }).GetResultAsync<bool>();
        }


        /// <summary>
        /// Gates the document tools behind VIP or a trial. It reports the selection, then opens the
        /// compress dialog or the VIP view. As an async void method, its callers return before the
        /// dialog closes.
        /// </summary>
        private async void ShowDocumentCompressWindow(string[] sourceName, FunctionType compressionType, OperationCommand command)
        {
            // A new GUID per attempt. It is passed to the view model together with eventName, so
            // later completion-rate events can carry the same id as the select event reported
            // here.
            string requestId = System.Guid.NewGuid().ToString();
            string eventName = string.Empty;

            var abtestValue = false;
            // Sets UserAccountHelper.PurchaseSource before any VIP prompt below, then sends the
            // select, usage and custom reports. A type outside the four cases leaves eventName
            // empty and sends nothing.
            switch (compressionType)
            {
                case FunctionType.PdfCompress:
                    UserAccountHelper.PurchaseSource = "pdf_compress";
                    eventName = "e_pdf_cp";
                    EventBuiredReport.SendToZenveTor.ReportCompletionRate(eventName, "pdf_cp_select", requestId, WellaRex.Help.SettingService.Instance.IsVip);
                    EventBuiredReport.SendToZenveTor.ReportUsageCount("home_pdf_cp", WellaRex.Help.SettingService.Instance.IsVip);
                    TorlaVexEventReport.SendCustomReport("pdf_compress");
                    break;
                case FunctionType.WordCompress:
                    UserAccountHelper.PurchaseSource = "word_compress";
                    eventName = "e_word_cp";
                    EventBuiredReport.SendToZenveTor.ReportCompletionRate(eventName, "word_cp_select", requestId, WellaRex.Help.SettingService.Instance.IsVip);
                    EventBuiredReport.SendToZenveTor.ReportUsageCount("home_word_cp", WellaRex.Help.SettingService.Instance.IsVip);
                    TorlaVexEventReport.SendCustomReport("word_compress");
                    break;
                case FunctionType.PptCompress:
                    UserAccountHelper.PurchaseSource = "ppt_compress";
                    eventName = "e_ppt_cp";
                    EventBuiredReport.SendToZenveTor.ReportCompletionRate(eventName, "ppt_cp_select", requestId, WellaRex.Help.SettingService.Instance.IsVip);
                    EventBuiredReport.SendToZenveTor.ReportUsageCount("home_ppt_cp", WellaRex.Help.SettingService.Instance.IsVip);
                    TorlaVexEventReport.SendCustomReport("ppt_compress");
                    break;
                case FunctionType.FileWordPptCompress:
                    UserAccountHelper.PurchaseSource = "fileWordPpt_compress";
                    eventName = "e_WordPpt_cp";
                    EventBuiredReport.SendToZenveTor.ReportCompletionRate(eventName, "WordPpt_cp_select", requestId, WellaRex.Help.SettingService.Instance.IsVip);
                    EventBuiredReport.SendToZenveTor.ReportUsageCount("home_WordPpt_cp", WellaRex.Help.SettingService.Instance.IsVip);
                    TorlaVexEventReport.SendCustomReport("wordPpt_compress");
                    break;
            }

            // The dialog opens for VIP users, or while FeatureTrialHelp.IsCanTrial allows a trial.
            // Otherwise the VIP view is shown instead.
            if (WellaRex.Help.SettingService.Instance.IsVip || abtestValue || WellaRex.Help.FeatureTrialHelp.IsCanTrial())
            {
                var control = new DocumentCompressView();
                var dialog = Dialog.Show(control, "Main");
                // Awaited, unlike the other dialogs, so the per-type used-once flag below is
                // written only after the dialog returns its result.
                await dialog.Initialize<DocumentCompressViewModel>(v =>
                {
                    v.FilePath = sourceName;
                    v.CurrentCompressionType = compressionType;
                    v.RequestId = requestId;
                    v.CompletionRate_EventName = eventName;
                    v.Operation = command;
                }).GetResultAsync<bool>();
                switch (compressionType)
                {
                    case FunctionType.PdfCompress:
                        WellaRex.Common.Helper.RegistryHelper.SetValue("pdfCompress_userdOnce", true);
                        break;
                    case FunctionType.WordCompress:
                        WellaRex.Common.Helper.RegistryHelper.SetValue("wordCompress_userdOnce", true);
                        break;
                    case FunctionType.PptCompress:
                        WellaRex.Common.Helper.RegistryHelper.SetValue("pptCompress_userdOnce", true);
                        break;
                    case FunctionType.FileWordPptCompress:
                        WellaRex.Common.Helper.RegistryHelper.SetValue("file_word_pptCompress_userdOnce", true);
                        break;
                }
            }
            else
            {
                // The windows are made topmost and there is a 200 ms pause before ShowVipView. An
                // unknown type reaches the default case and shows no view, though the topmost call
                // and delay still run.
                Utils.TopMostTool.TopMostWindows();

                await Task.Delay(200);

                switch (compressionType)
                {
                    case FunctionType.PdfCompress:
                        UserAccountHelper.ShowVipView("pdf压缩");
                        break;
                    case FunctionType.WordCompress:
                        UserAccountHelper.ShowVipView("word压缩");
                        break;
                    case FunctionType.PptCompress:
                        UserAccountHelper.ShowVipView("ppt压缩");
                        break;
                    case FunctionType.FileWordPptCompress:
                        UserAccountHelper.ShowVipView("文档压缩");
                        break;
                    default:
                        break;
                }

            }

        }
        private void SettingCenter()
        {
            // Shows the settings view in the Main container; the result is not awaited.
            var dialog = Dialog.Show<WellaRex.View.UserSettingsView>("Main");
            dialog.GetResultAsync<bool>();
        }

        private void JudgeMicrosoft()
        {
            // Opens the store review page through the ms-windows-store URI scheme; the returned
            // launch result is ignored.
            Launcher.LaunchUriAsync(new Uri("ms-windows-store://review/?ProductId=YOUR_STORE_PRODUCT_ID"));
        }

        private void BuyNow()
        {
            // Opens the VIP view with the home-banner source label and reports banner_usenow with
            // the VIP flag passed as false.
            UserAccountHelper.ShowVipView("首页横幅-立即使用");
            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("banner_usenow", false);
        }

        private void UseNewStudentCoupon()
        {
            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("banner_newStudentVip", false);
            UserAccountHelper.ShowVipView("首页新生入学神券-立即使用");
        }

        private void UseNewDiscountCoupon()
        {
            // Sends the same event name and source label as BuyNow.
            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("banner_usenow", false);
            UserAccountHelper.ShowVipView("首页横幅-立即使用");
        }

        private void UserLogin()
        {
            // LoginAsync is not awaited, so this returns at once. The change in login state is
            // handled later by the LoginStateChanged and UserChanged handlers.
            if (AppManager.Current.Account.IsLogin)
            {
                AppManager.Current.Account.ShowUserWindow();
            }
            else
            {
                AppManager.Current.Account.LoginAsync();
            }
        }

        private void OpenVip()
        {
            UserAccountHelper.ShowVipView("首页进入");
        }

        /// <summary>
        /// Maps an Explorer action name to an operation. Null or empty files do nothing, and an
        /// unrecognised name falls through the switch without effect. The win10_ variants differ
        /// from their plain twins only in the analytics label they send.
        /// </summary>
        public void RunCommand(string exeAction, string[] files)
        {
            if (files?.Count() > 0)
            {
                switch (exeAction)
                {
                    case "compress":
                    case "win10_compress":
                        // Tries to create a file in the first file's folder. If that fails, the
                        // compress is refused with the permission tip.
                        // Otherwise the output goes beside the first file: C:\A\x.txt and
                        // C:\A\y.txt compress into C:\A.
                        var isReadOnly = !FileInfoHelper.IsDirectoryWritable(Path.GetDirectoryName(files.First()));
                        if (isReadOnly)
                        {
                            PromptInfoWindow.Instance.ShowTipInfo(LanguageHelper.GetValue("InsufficientPermissions"), 2);
                            break;
                        }
                        Application.Current.MainWindow?.Hide();
                        // Every action other than win10_compress, which here means plain compress,
                        // is labelled win11.
                        var eventAction = exeAction == "win10_compress" ? "win10_CompressFile" : "win11_CompressFile";
                        WellaRex.Utils.CompressHelper.TryStartCompress(OperationCommand.Compress, new Utils.CompressParams
                        {
                            SourceName = files,
                            OutPath = Path.GetDirectoryName(files.First())
                        }, eventAction);
                        break;
                    case "moduleCompress":
                        Application.Current.MainWindow?.Hide();
                        WellaRex.Utils.CompressHelper.TryStartCompress(OperationCommand.Compress, new Utils.CompressParams
                        {
                            SourceName = files,
                            OutPath = Path.GetDirectoryName(files.First())
                        }, "moduleCompress");
                        // PurchaseSource is assigned only after TryStartCompress has returned.
                        UpgradeVersion.UserAccountHelper.PurchaseSource = "moduleCompress";
                        break;
                    case "filePreview":
                    case "win10_filePreview":
                        Application.Current.MainWindow?.Hide();
                        var eventAct1 = exeAction == "win10_filePreview" ? "win10_FilePreview" : "win11_FilePreview";
                        SendToZenveTor.ReportPageCustomEvent("file_preview", IsVip, eventAct1);
                        // The preview window comes from WindowHelper. Its DataContext must be a
                        // FilePreviewViewModel for FilePath to be set, and only the first file is
                        // previewed.
                        FilePreviewView view = WindowHelper.GetWindow<FilePreviewView>();
                        var viewMode = view.DataContext as FilePreviewViewModel;
                        viewMode.FilePath = files.First();
                        view.Show();
                        WindowHelper.ActiveWindow(view);
                        break;
                    case "desktopDeCompress":
                        Application.Current?.MainWindow?.Hide();
                        // dubleClick_decompress defaults to true when absent, so a double-click
                        // extracts the archive. Only a stored false switches it to the preview
                        // window.
                        if (RegistryHelper.GetValue("dubleClick_decompress", true))
                        {
                            WellaRex.Utils.UnzipHelper.TryStartUncompress(OperationCommand.DesktopDeCompress, files, null, "double_click_unzip");
                        }
                        else
                        {
                            SendToZenveTor.ReportPageCustomEvent("file_preview", IsVip, "double_click_preview");
                            FilePreviewView view1 = WindowHelper.GetWindow<FilePreviewView>();
                            var viewMode1 = view1.DataContext as FilePreviewViewModel;
                            viewMode1.FilePath = files.First();
                            view1.Show();
                            WindowHelper.ActiveWindow(view1);
                        }
                        break;
                    case "deCompressTo":
                    case "win10_deCompressTo":
                        Application.Current.MainWindow?.Hide();
                        var eventCustom1 = exeAction == "win10_deCompressTo" ? "win10_UnzipToCurrentFileNameFolder" : "win11_UnzipToCurrentFileNameFolder";
                        WellaRex.Utils.UnzipHelper.TryStartUncompress(OperationCommand.DeCompressTo, files, null, eventCustom1);
                        break;
                    case "moduleDeCompressTo":
                        Application.Current.MainWindow?.Hide();
                        WellaRex.Utils.UnzipHelper.TryStartUncompress(OperationCommand.ModuleDeCompressTo, files, null, "moduleDeCompressTo");
                        UpgradeVersion.UserAccountHelper.PurchaseSource = "moduleDeCompressTo";
                        break;
                    // Uses the DeCompressTo operation, like deCompressTo, but with its own
                    // analytics label.
                    case "file_monitorOpen":
                        Application.Current.MainWindow?.Hide();
                        WellaRex.Utils.UnzipHelper.TryStartUncompress(OperationCommand.DeCompressTo, files, null, "file_monitorOpen");
                        break;
                    case "deCompressHere":
                    case "win10_deCompressHere":
                        Application.Current.MainWindow?.Hide();
                        var eventCustom2 = exeAction == "win10_deCompressHere" ? "win10_UnzipToCurrentFolder" : "win11_UnzipToCurrentFolder";
                        WellaRex.Utils.UnzipHelper.TryStartUncompress(OperationCommand.DeCompressHere, files, null, eventCustom2);
                        break;
                    case "deCompressToCustom":
                    case "win10_deCompressToCustom":
                        // The main window stays visible in this case, and the path dialog opens in
                        // its Main container. The report carries the first file's extension, such
                        // as .rar.
                        var eventAct2 = exeAction == "win10_deCompressToCustom" ? "Win10_SpecifyPath" : "Win11_SpecifyPath";
                        SendToZenveTor.ReportPageCustomEvent("decompress", IsVip, eventAct2, Path.GetExtension(files.FirstOrDefault()));
                        var control = new UncompressControl();
                        var dialog = Dialog.Show(control, "Main");
                        dialog.Initialize<UncompressWindowViewModel>(v =>
                        {
                            v.SourceFileName = files;
                            v.Operation = OperationCommand.DeCompressToCustom;
                        }).GetResultAsync<bool>();
                        break;
                    case "win10_imageCompress":
                        // These cases minimize the window instead of hiding it, then run the
                        // matching command with the files. The command takes its non-null branch
                        // and skips the file dialog. The document types then pass through the VIP
                        // gate in ShowDocumentCompressWindow.
                        Application.Current.MainWindow.WindowState = WindowState.Minimized;
                        SendToZenveTor.ReportPageCustomEvent("image_compress", IsVip, "ImageCompression");
                        CompressImageCommand.Execute(files);
                        break;
                    case "win10_pdfCompress":
                        Application.Current.MainWindow.WindowState = WindowState.Minimized;
                        SendToZenveTor.ReportPageCustomEvent("pdf_compress", IsVip, "PdfCompression");
                        PdfCompressCommand.Execute(files);
                        break;
                    case "win10_wordCompress":
                        Application.Current.MainWindow.WindowState = WindowState.Minimized;
                        SendToZenveTor.ReportPageCustomEvent("word_compress", IsVip, "WordCompression");
                        WordCompressCommand.Execute(files);
                        break;
                    case "win10_pptCompress":
                        Application.Current.MainWindow.WindowState = WindowState.Minimized;
                        SendToZenveTor.ReportPageCustomEvent("ppt_compress", IsVip, "PptCompression");
                        PptCompressCommand.Execute(files);
                        break;
                }
            }
        }
        private void SetFunctionIcon()
        {
            // Switches to the haiImage icon set; the Word and PPT icons keep their default paths.
            UnzipIcon = "pack://application:,,,/WellaRex;component/Image/UpgradeImage/haiImage/uncompress_hai.png";
            FileCompressIcon = "pack://application:,,,/WellaRex;component/Image/UpgradeImage/haiImage/compress_hai.png";
            ImageCompressIcon = "pack://application:,,,/WellaRex;component/Image/UpgradeImage/haiImage/ImageCompress_hai.png";
            VideoCompressIcon = "pack://application:,,,/WellaRex;component/Image/UpgradeImage/haiImage/VideoCompress_hai.png";
            PdfCompressIcon = "pack://application:,,,/WellaRex;component/Image/UpgradeImage/haiImage/ic_file_pdf_hai.png";
            FileWordPPtCompressIcon = "pack://application:,,,/WellaRex;component/Image/UpgradeImage/haiImage/ic_file_Compress_hai.png";

            // The five listed language codes get size 11, and every other code gets 12. For
            // example, de gives 11 and en gives 12.
            if (AppInfo.Current.LangCode == "it" || AppInfo.Current.LangCode == "fr" || AppInfo.Current.LangCode == "es" || AppInfo.Current.LangCode == "de" || AppInfo.Current.LangCode == "pt")
            {
                NormalTextFontSiz = "11";
            }
            else
            {
                NormalTextFontSiz = "12";
            }
        }
    }

}
