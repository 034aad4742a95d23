/*
 * Shows an archive's contents in a preview window and lets the user browse folders, switch the
 * code page used to decode entry names, and start extraction; it also holds a base view model for
 * store windows and one for a timed exit offer. SevenZip loads items into an ArchiveFile and asks
 * InputPassword for a password whenever it needs one. The preview view model swaps ArchiveItems
 * between folder lists, so the collection bound to the view is always one directory level. The
 * selected code page is kept in the registry under "achive_language"; it is read at construction
 * and on load, and written on every switch.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Torlavex.AppBase;
using WellaRex.Common;
using WellaRex.Common.Helper;
using WellaRex.Common.Resource;
using WellaRex.Common.Tool;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.SevenZipWarpper;
using WellaRex.UpgradeVersion.Tips;
using WellaRex.UpgradeVersion.Until;
using WellaRex.UpgradeVersion.Utils;
using WellaRex.Utils;
using WellaRex.View;
using WellaRex.ViewModels;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using WellaRex.UpgradeVersion;
using MessageBox = HandyControl.Controls.MessageBox;
using WellaRex.UpgradeVersion.Tool.Log;
using System.Runtime.InteropServices;

namespace WellaRex.ViewModel
{
    using SevenZip = WellaRex.SevenZipWarpper.SevenZip;
    /// <summary>
    /// FilePreviewViewModel
    /// </summary>
    public class FilePreviewViewModel : WindowViewModelBase
    {
        #region 属性

        public string FilePath
        {
            get { return filePath; }
            set { Set(ref filePath, value); }
        }
        private string filePath;

        public ArchiveFile ArchiveFile
        {
            get { return archiveFile; }
            set { Set(ref archiveFile, value); }
        }
        /// <summary>
        /// Replaced with a new instance on every load or code-page switch, so items, password state
        /// and code page always come from the same load.
        /// </summary>
        private ArchiveFile archiveFile;

        public ObservableCollection<ArchiveItem> ArchiveItems
        {
            get { return archiveItems; }
            set { Set(ref archiveItems, value); }
        }

        /// <summary>
        /// Holds only the level being shown: the root list of ArchiveFile or the SubArchiveItems of
        /// some folder, never a flattened tree.
        /// </summary>
        private ObservableCollection<ArchiveItem> archiveItems = new ObservableCollection<ArchiveItem>();

        /// <summary>
        ///语言环境
        /// </summary>
        public ObservableCollection<ArchiveLanguage> ArchiveLanguages
        {
            get { return archiveLanguages; }
            set { Set(ref archiveLanguages, value); }
        }
        private ObservableCollection<ArchiveLanguage> archiveLanguages;

        public ArchiveLanguage SelectArchiveLanguage
        {
            get { return selectArchiveLanguage; }
            set { Set(ref selectArchiveLanguage, value); }
        }
        private ArchiveLanguage selectArchiveLanguage;

        public bool IsLoading
        {
            get => isLoading;
            set => Set(ref isLoading, value);
        }
        /// <summary>
        /// Starts true so the view shows its busy state until Loaded has filled ArchiveItems.
        /// </summary>
        private bool isLoading = true;

        private string Password { get; set; }

        #endregion 属性


        #region 命令

        public RelayCommand CloseCommand { get; set; }

        public RelayCommand<ArchiveItem> SwitchDirectoryCommand { get; set; }

        public RelayCommand BackParentDirCommand { get; set; }

        public RelayCommand StartUncompressCommand { get; private set; }

        public RelayCommand SwitchCodePageCommand { get; set; }

        #endregion 命令

        #region 构造函数

        public FilePreviewViewModel()
        {
            CloseCommand = new RelayCommand(Close);

            SwitchDirectoryCommand = new RelayCommand<ArchiveItem>(SwitchDirectory);

            BackParentDirCommand = new RelayCommand(BackParentDir);

            StartUncompressCommand = new RelayCommand(StartUncompress);

            SwitchCodePageCommand = new RelayCommand(SwitchCodePage);


            // The first entry has an empty Code and is what the constructor falls back to when
            // nothing is stored; the rest carry numeric code pages passed straight to
            // ArchiveFile.CodePage.
            ArchiveLanguages = new ObservableCollection<ArchiveLanguage>()
            {
                new ArchiveLanguage(){ Code = string.Empty,Language = LanguageHelper.GetValue("Default")},
                new ArchiveLanguage(){ Code = "65001",Language = LanguageHelper.GetValue("UTF8")},
                new ArchiveLanguage(){ Code = "936",Language = LanguageHelper.GetValue("SimplifiedChinese")},
                new ArchiveLanguage(){ Code = "850",Language = LanguageHelper.GetValue("MultilingualLatin")},
                new ArchiveLanguage(){ Code = "852",Language = LanguageHelper.GetValue("LatinII")},
                new ArchiveLanguage(){ Code = "866",Language = LanguageHelper.GetValue("Russian")},
                new ArchiveLanguage(){ Code = "874",Language = LanguageHelper.GetValue("Thai")},
                new ArchiveLanguage(){ Code = "932",Language = LanguageHelper.GetValue("Japanese")},
                new ArchiveLanguage(){ Code = "949",Language = LanguageHelper.GetValue("Korean")},
                new ArchiveLanguage(){ Code = "950",Language = LanguageHelper.GetValue("TraditionalChinese")},
                new ArchiveLanguage(){ Code = "1250",Language = LanguageHelper.GetValue("CentralEurope")},
                new ArchiveLanguage(){ Code = "1251",Language = LanguageHelper.GetValue("Cyrillic")},
                new ArchiveLanguage(){ Code = "1252",Language = LanguageHelper.GetValue("LatinI")},
                new ArchiveLanguage(){ Code = "1253",Language = LanguageHelper.GetValue("Greek")},
                new ArchiveLanguage(){ Code = "1254",Language = LanguageHelper.GetValue("Turkish")},
                new ArchiveLanguage(){ Code = "1255",Language = LanguageHelper.GetValue("Hebrew")},
                new ArchiveLanguage(){ Code = "1256",Language = LanguageHelper.GetValue("Arabic")},
                new ArchiveLanguage(){ Code = "1257",Language = LanguageHelper.GetValue("BalticSea")},
                new ArchiveLanguage(){ Code = "1258",Language = LanguageHelper.GetValue("Vietnam")}
            };

            // Reads the code page saved by SwitchCodePage; null or empty means none has been
            // chosen yet.
            var language = RegistryHelper.GetValue<string>("achive_language", null);

            if (!string.IsNullOrEmpty(language))
            {
                // A stored code that matches no entry leaves the selection null.
                SelectArchiveLanguage = ArchiveLanguages.FirstOrDefault(x => x.Code == language);
            }
            else
            {
                SelectArchiveLanguage = ArchiveLanguages.FirstOrDefault();
            }
        }

        #endregion 构造函数


        #region SwitchCodePage

        private async void SwitchCodePage()
        {
            // Calls user32 to activate the desktop window before the reload starts.
            SwitchToThisWindow(GetDesktopWindow(), true);
            IsLoading = true;
            // The choice is saved before loading, so a later session opens with it even if this
            // load fails or prompts for a password.
            RegistryHelper.SetValue("achive_language", SelectArchiveLanguage.Code);

            // A fresh ArchiveFile is built instead of changing CodePage on the old one, so any
            // password and items from the previous load are dropped and may be asked for again.
            var archive = new ArchiveFile() { FilePath = FilePath, CodePage = SelectArchiveLanguage.Code };
            ArchiveFile = archive;
            await SevenZip.TryLoadArchiveItems(archive, InputPassword);
            if (archive != ArchiveFile)
            {
                return;
            }
            ArchiveItems = archive.ArchiveItems;
            IsLoading = false;
        }


        [DllImport("user32.dll")]
        static extern bool SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        [DllImport("user32.dll")]
        static extern IntPtr GetDesktopWindow();

        #endregion


        #region Loaded

        public override async void Loaded(object sender, RoutedEventArgs e)
        {
            base.Loaded(sender, e);
            // Takes the code page straight from the registry rather than from
            // SelectArchiveLanguage, so it is null when nothing was ever saved.
            var archive = new ArchiveFile() { FilePath = FilePath, CodePage = RegistryHelper.GetValue<string>("achive_language", null) };
            ArchiveFile = archive;
            await SevenZip.TryLoadArchiveItems(archive, InputPassword);
            if (archive != ArchiveFile)
            {
                return;
            }
            ArchiveItems = archive.ArchiveItems;
            IsLoading = false;
        }

        #endregion  Loaded

        #region 关闭

        private void Close()
        {
            CloseWindowAction?.Invoke(true);

            // Other windows of type TaskProgressView keep the process alive; the application shuts
            // down only when none is open after this window closes.
            var count = (Application.Current.Windows.OfType<Window>()).Count(x => x is TaskProgressView);
            if (count == 0)
            {
                Application.Current?.Shutdown();
            }
        } 

        #endregion

        #region


        /// <summary>
        /// 显示压缩包内容目录
        /// </summary>
        /// <param name="item"></param>
        public async void SwitchDirectory(ArchiveItem item)
        {
            // Folder entries swap the displayed list; file entries are extracted to the temp
            // folder for paying members or send others to the membership view.
            if (item == null)
            {
                return;
            }

            if (item.IsFolder)
            {
                if (item.IsBackItem)
                {
                    // For a back entry: if its ParentDirItem has no parent of its own, the root
                    // list is shown; otherwise the list under that grandparent is shown.
                    if (item.ParentDirItem?.ParentDirItem == null)
                    {
                        ArchiveItems = ArchiveFile.ArchiveItems;
                    }
                    else
                    {
                        ArchiveItems = item.ParentDirItem?.ParentDirItem?.SubArchiveItems;
                    }
                }
                else
                {
                    ArchiveItems = item.SubArchiveItems;
                }
            }
            else
            {
                if (AppManager.Current.Account.IsLogin && AppManager.Current.Account.User.IsVip)
                {
                    // The password is asked for only once per ArchiveFile; a false result means
                    // the user closed the dialog, and nothing is extracted.
                    if (!ArchiveFile.PasswordLoaded)
                    {
                        var result = await SevenZip.TryGetArchivePassword(ArchiveFile, InputPassword);

                        //直接关闭预览窗口的情况
                        if (result == false)
                        {
                            return;
                        }
                    }

                    // A trailing separator is appended so the prefix test below cannot match a
                    // sibling folder whose name only begins with the temp folder's name.
                    var tempRoot = Path.GetFullPath(Path.GetTempPath());
                    if (!tempRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                    {
                        tempRoot += Path.DirectorySeparatorChar;
                    }

                    // Entry paths with ".." segments are resolved first; for example "..\a.txt"
                    // ends up outside the temp root, fails the prefix test, and nothing is
                    // extracted or opened.
                    var tempPath = Path.GetFullPath(Path.Combine(tempRoot, item.Path));
                    if (!tempPath.StartsWith(tempRoot, StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }

                    IsLoading = true;

                    // Only the entry named by item.Path is extracted, under its own relative path
                    // in the temp folder, which is the tempPath opened below.
                    await SevenZip.TryDecompress(ArchiveFile, Path.GetTempPath(), null, null, null, new[] { item.Path });

                    IsLoading = false;
                    try
                    {
                        // If explorer cannot be started, the resulting Win32Exception is swallowed
                        // and the extracted file stays in the temp folder.
                        System.Diagnostics.Process.Start("explorer.exe", tempPath);
                    }
                    catch (Win32Exception)
                    {
                    }
                }
                else
                {
                    // The windows are raised and a short delay runs before the membership view
                    // opens, with a label naming the double-click preview as its source.
                    TopMostTool.TopMostWindows();
                    await Task.Delay(200);
                    //切换到VIP会员页面
                    UserAccountHelper.ShowVipView("双击预览");
                }
            }
        }

        /// <summary>
        /// 返回上级目录
        /// </summary>
        public void BackParentDir()
        {
            // Relies on a non-root list having its back entry first; passing that entry to
            // SwitchDirectory goes up one level, and an empty list or a root list does nothing.
            if (ArchiveItems.Count > 0)
            {
                if (!ArchiveItems.First().IsRootDirectory)
                {
                    SwitchDirectory(ArchiveItems.First());
                }
            }
        }

        #endregion



        #region StartUncompress

        /// <summary>
        /// 开始解压
        /// </summary>
        private void StartUncompress()
        {
            // Extraction is handed to UnzipHelper with the loaded ArchiveFile, so the known
            // password and code page go with it; the preview then closes but does not shut the
            // application down.
            UnzipHelper.TryStartUncompress(OperationCommand.PreviewUnzipNow, new[] { ArchiveFile.FilePath },
                new UnzipParams() { ArchiveFile = archiveFile, }, "filepreview_decompress");
            this.CloseWindowAction?.Invoke(true);
        }


        #endregion

        /// <summary>
        /// Password callback for SevenZip; time is the attempt count, and any value above zero
        /// marks the dialog as following a wrong password.
        /// </summary>
        private string InputPassword(int time)
        {
            string r = null;
            // Dispatcher.Invoke runs the modal dialog on the UI thread and blocks the calling
            // thread until it closes; without a current Application the result is null.
            r = Application.Current?.Dispatcher.Invoke(() =>
            {
                var dialog = new PasswordDialog();
                dialog.Loaded += (a, b) => dialog.ActiveWindow();
                dialog.Owner = Application.Current.MainWindow;

                var vm = dialog.DataContext as PasswordDialogViewModel;

                var time1 = time > 0;
                vm.IsShowPassword = false;
                vm.PasswordError = time1;
                vm.FilePath = FilePath;

                dialog.ShowDialog();

                // A null result means the dialog was dismissed: the preview closes and the
                // application may shut down as in Close, but null is still stored and returned to
                // SevenZip.
                if (vm.Result == null)
                {
                    this.CloseWindowAction?.Invoke(true);
                    var count = (Application.Current.Windows.OfType<Window>()).Count(x => x is TaskProgressView);
                    if (count == 0)
                    {
                        Application.Current?.Shutdown();
                    }
                }

                // The answer is also stored on ArchiveFile, so later extraction from this archive
                // can use it.
                ArchiveFile.Password = vm.Result;

                return vm.Result;
            });

            return r;
        }
    }

    #region 购物平台的通用vm抽象类
    /// <summary>
    /// Base for store-window view models: LoadedAsync and Unloaded manage the account subscription
    /// and call OnLoadedAsync and OnUnloaded, which subclasses override.
    /// </summary>
    public abstract class GoodsObservableObjects : ViewModelBase,IGoodsWindowVm
    {
        /// <summary>
        /// 窗口名的标识，子类中重写
        /// </summary>
        public abstract string WindowName { get; }
        /// <summary>
        /// 获取窗口名以计算购买
        /// </summary>
        public Window Window { get; set; }

        /// <summary>
        /// 能否打开
        /// </summary>
        public virtual bool CanOpen => !AppManager.Current.Account.User.IsVip;

        /// <summary>
        /// 取数据
        /// </summary>
        /// <returns></returns>
        public virtual Task LoadedAsync()
        {
            // Removing the handler before adding it keeps repeated LoadedAsync calls from
            // attaching it twice.
            AppManager.Current.Account.UserChanged -= Account_UserChanged;

            AppManager.Current.Account.UserChanged += Account_UserChanged;

            return OnLoadedAsync();
        }

        /// <summary>
        /// 取数据
        /// 这是一个异步方法，不要有UI线程等待操作。
        /// </summary>
        /// <returns></returns>
        protected virtual Task OnLoadedAsync()
        {
            // Subclasses load data here; the base does nothing and returns an already completed
            // task.
            return Task.CompletedTask;
        }

        private void Account_UserChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 支付成功后刷新数据，重新取数据
        /// </summary>
        public virtual void OnPaySuccess()
        {

        }

        /// <summary>
        /// 窗口关闭时
        /// </summary>
        public virtual void Unloaded()
        {
            // Detaches from the account's UserChanged event so the long-lived account object stops
            // referencing this view model.
            AppManager.Current.Account.UserChanged -= Account_UserChanged;

            OnUnloaded();
        }

        /// <summary>
        /// 窗口关闭时
        /// </summary>
        protected virtual void OnUnloaded()
        {
            
        }

        /// <summary>
        /// 版本号
        /// </summary>
        public virtual string Version { get; } = "1.0.0.0";
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool CloseWindowWhenPaySuccess { get; set; } = true;
    }

    #endregion

    #region 离开促销功能
    /// <summary>
    /// 离开窗口ViewModel
    /// </summary>
    public class LeaveViewModel : ViewModelBase, IDialogResultable<bool>
    {
        /// <summary>
        /// 时分秒有效期限（永久会员）
        /// </summary>
        public string PermanentMember
        {
            get => permanentMember;
            // The extra true argument makes Set also broadcast the change through the messenger,
            // as for the other offer properties.
            set => Set(ref permanentMember, value, true);
        }
        private string permanentMember;

        /// <summary>
        /// 时分秒有效期限（优惠价格）
        /// </summary>
        public string DiscountPrice
        {
            get => discountPrice;
            set => Set(ref discountPrice, value, true);
        }
        private string discountPrice;

        /// <summary>
        /// 货币符号
        /// </summary>
        public string CurrencySymbol => System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;

        /// <summary>
        /// 国/国际化区域显示设置
        /// </summary>
        public bool RegionName => !UpgradeVersion.Tool.SafeRegionCheck.IsInternational();

        /// <summary>
        /// True outside the UWP environment; inside it, true only when the first purchase entry is
        /// priced in "CNY".
        /// </summary>
        public bool IsShowDiscount => !UpgradeVersion.Tool.EnvironmentHelper.IsUWPEnvironment || (UserAccountHelper.GoodsPurchaseList != null && UserAccountHelper.GoodsPurchaseList.Count() > 0 && UserAccountHelper.GoodsPurchaseList.First().Unit == "CNY");
        /// <summary>
        /// 是否双十一活动
        /// </summary>
        public bool IsDisplayDoubleEleven
        {
            get
            {
                // Returns true only before a fixed cutoff time and when the platform is not the
                // enum's default value.
                if (DateTime.Now < DateTime.Parse("2022/1/1 00:00:00") && (AppInfo.Current.Platform != default(EnvironmentPlatform)))
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// 是否显示活动
        /// </summary>
        public bool IsShowDiscountNative => this.IsShowDiscount && (!UpgradeVersion.Tool.EnvironmentHelper.IsUWPEnvironment);
        /// <summary>
        /// 是否显示活动
        /// </summary>
        public bool IsShowDiscountMicrosoft => this.IsShowDiscount && (UpgradeVersion.Tool.EnvironmentHelper.IsUWPEnvironment);

        /// <summary>
        /// 倒计时
        /// </summary>
        public TimeSpan CountDownTimeSpan
        {
            get => countDownTimeSpan;
            set
            {
                // Updated by the countdown handler on every tick while the offer window is still
                // open.
                Set(ref countDownTimeSpan, value, true);
            }
        }
        private TimeSpan countDownTimeSpan;
        /// <summary>
        /// 留下命令
        /// </summary>
        public RelayCommand StayCommand { get; set; }

        /// <summary>
        /// 离开命令
        /// </summary>
        public RelayCommand LeaveCommand { get; set; }

        /// <summary>
        /// 结果
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// 关闭弹窗
        /// </summary>
        public Action CloseAction { get; set; }



        /// <summary>
        /// 构造函数
        /// </summary>
        public LeaveViewModel()
        {
            StayCommand = new RelayCommand(Stay);
            LeaveCommand = new RelayCommand(Leave);

            // Subscribes to a static event; Stay and Leave unsubscribe, and the static event keeps
            // this instance reachable until one of them runs.
            UserAccountHelper.CountdownTask += UserAccountHelper_CountdownTask;
        }


        /// <summary>
        /// 倒计时事件接收
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        private void UserAccountHelper_CountdownTask(object arg1, EventArgs arg2)
        {
            // The offer lasts 24 hours after the first launch; for example, a first launch at
            // 10:00 and a tick at 20:30 give 13:30:00 remaining.
            if (!string.IsNullOrEmpty(UserAccountHelper.FirstLaunchTime))
            {
                var starttime = Convert.ToDateTime(UserAccountHelper.FirstLaunchTime);
                //当前时间比优惠时间大
                if (DateTime.Compare(starttime.AddHours(24), DateTime.Now) > 0)
                {
                    // After the window has passed, the span is no longer updated, so it keeps its
                    // last value.
                    var spanTime = starttime.AddHours(24) - DateTime.Now;

                    CountDownTimeSpan = spanTime;
                }
            }
        }

        /// <summary>
        /// 留下
        /// </summary>
        private void Stay()
        {
            // False means the user stayed; the dialog result comes from Result, which is read once
            // CloseAction has run.
            Result = false;

            CloseAction?.Invoke();

            UserAccountHelper.CountdownTask -= UserAccountHelper_CountdownTask;
        }

        /// <summary>
        /// 离开
        /// </summary>
        private void Leave()
        {
            Result = true;

            // Leave sets Result to true and unsubscribes before closing, while Stay closes first
            // and then unsubscribes.
            UserAccountHelper.CountdownTask -= UserAccountHelper_CountdownTask;

            CloseAction?.Invoke();
        }
    }

    #endregion Leave

}
