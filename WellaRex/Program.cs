/*
 * Keeps a single running instance and funnels every launch's command line into RunCommand. The
 * first call builds the WPF App, initialises app info and services, and shows the main window.
 * When arguments exist, that window starts hidden and minimised so the view model can call back to
 * process them. Later launches parse their arguments with GetAppStartUpParams and hand them to the
 * main view model.
 */
using Microsoft.VisualBasic.ApplicationServices;
using WellaRex.Common;
using WellaRex.Common.Helper;
using WellaRex.Help;
using WellaRex.UpgradeVersion;
using WellaRex.Utils;
using WellaRex.UpgradeVersion.View;
using WellaRex.View;
using WellaRex.View.WebPay;
using WellaRex.ViewModel;
using WellaRex.ViewModel.WebPay;
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Torlavex.AppBase;
using Torlavex.AppBase.Account;
using Torlavex.AppBase.Data;
using Torlavex.AppBase.Pay;
using System.Windows.Threading;
using System.Drawing.Drawing2D;

namespace WellaRex
{
    internal static class Program
    {
        /// <summary>
        /// Null until the first launch; RunCommand creates and runs the App while it is null, and
        /// afterwards only forwards arguments.
        /// </summary>
        private static App app = null;
        internal static string ProgIdPrefix => AppInfo.Current.ProgIdPrefix;
        internal static string WindowTitle => AppInfo.Current.AppName;
        /// <summary>
        /// 程序启动时传过来的参数
        /// </summary>
        public static string[] Args;

        [STAThread]
        private static void Main(string[] args)
        {
            // CantStartSingleInstanceException is swallowed, so Main then returns and the process
            // exits silently.
            try
            {
                SingleInstanceWrapper si = new SingleInstanceWrapper();
                si.Startup += (sender, e) => RunCommand(e.CommandLine.ToArray());//第1次启动
                // Raised off the UI thread, so the launch is handed to the application's dispatcher.
                si.StartupNextInstance += (sender, e) => app.Dispatcher.BeginInvoke(new Action(() => RunCommand(e.CommandLine.ToArray())));//第2次及之后在启动会执行
                si.Run(args);
            }
            catch (CantStartSingleInstanceException)
            {
            }
        }
        private static void RunCommand(string[] args)
        {
            // Overwritten on every launch, so it holds the latest command line.
            Args = args;
            if (app == null)
            {
                app = new App();
                app.Resources.Add("Locator", new ViewModelLocator());
                app.Startup += (sender, e) =>
                {
                    LanguageHelper.LoadLanguage();
                    AppInfo.Current.Init(appInfo =>
                    {
                        appInfo.AppIconPath = "pack://application:,,,/WellaRex;component/zipcpt.ico";
                        appInfo.AppName = LanguageHelper.GetValue("Title_YSG");
                    });

                    // Must follow AppInfo.Current.Init, because StartupInit copies the icon path
                    // and name from AppInfo.Current into the service config.
                    StartupInit();
                    app.MainWindow = new MainWindow();
                    // 窗口不显示
                    if (e.Args.Length > 0)
                    {
                        // AllowsTransparency must be set before the window is first shown, so this
                        // comes before Show; with opacity 0 the window opens unseen.
                        app.MainWindow.Opacity = 0;
                        app.MainWindow.AllowsTransparency = true;
                        // The view model invokes this callback later; app is set by then, so
                        // RunCommand takes the else branch and parses these first-launch
                        // arguments.
                        ViewModelLocator.MainWindowViewModel.RunCommandAction += () => RunCommand(args);
                    }
                    app.MainWindow.Show();
                    if (e.Args.Length > 0)
                    {
                        // Opacity is restored once the window is minimised, so it looks normal
                        // when the user restores it.
                        app.MainWindow.WindowState = WindowState.Minimized;
                        app.MainWindow.Opacity = 1;
                    }
                };
                app.Run();
            }
            else
            {
                // Stays (null, null) for a launch without arguments.
                var pair = new Tuple<string, string[]>(null, null);

                if (args?.Length > 0)
                {
                    pair = GetAppStartUpParams(args);
                }
                else
                {
                    TopMostTool.TopMostWindows();
                }

                ViewModelLocator.MainWindowViewModel.RunCommand(pair.Item1, pair.Item2);
            }
        }
        /// <summary>
        /// Turns arguments into (target, params); callers pass a non-empty array. Only args[0] is
        /// split on '|': C:\a.zip|x|y gives (C:\a.zip, [x, y]). Otherwise, if every argument's
        /// extension is in FileFomatHelper.AssociationFormat, the result is (desktopDeCompress,
        /// args); else it is (args[0], null).
        /// </summary>
        private static Tuple<string, string[]> GetAppStartUpParams(string[] args)
        {
            //"c:/路径/文件|解压"
            string[] argsSplit = args[0].Split('|');
            if (argsSplit.Length > 1)
            {
                string[] param2 = new string[argsSplit.Length - 1];
                Array.Copy(argsSplit, 1, param2, 0, argsSplit.Length - 1);
                return new Tuple<string, string[]>(argsSplit.First(), param2);
            }
            // 桌面上压缩的多个文件作为右击菜单参数
            if (args.Where(x => !FileFomatHelper.AssociationFormat.Contains(System.IO.Path.GetExtension(x))).Count() == 0)
            {
                return new Tuple<string, string[]>("desktopDeCompress", args);
            }
            if (argsSplit.Length == 1)
            {
                return new Tuple<string, string[]>(argsSplit[0], null);
            }
            return new Tuple<string, string[]>(null, null);
        }

        public static void StartupInit() // 一定调用在 主界面显示之前
        {
            AppManager.Current.EnabledDevLogs();
            Torlavex.Common.TorlavexDev.Logger.Info("程序启动", "OnStartup");
            // Registrations nest, so the innermost runs first: account, then data, payment,
            // product and order managers, each taking the container returned by the previous call.
            AppIocEx.RegisterOrderManager<OrderManager>
            (
                AppIocEx.RegisterProductManager<ProductManager>(
                    AppIocEx.RegisterPaymentManager<PaymentManager>(
                        AppIocEx.RegisterDataManager<DataManager>(
                            AppIocEx.RegisterAccountManager<AccountManager>(AppManager.Current.Ioc)
                        )
                    )
                )
            );

            var appInfo = new Torlavex.Models.App.AppInfo
            {
                AppIcon = AppInfo.Current.AppIconPath,
                AppName = AppInfo.Current.AppName,
                Version = AppInfo.Current.Version,
                Package = AppInfo.Current.PackageName,
                Platform = AppInfo.Current.Platform,
                TorlavexApiKey = AppInfo.Current.KEY
            };

            // The installer-name file path resolves under the user's roaming AppData folder.
            var appConfig = new AppConfig()
            {
                AppInfo = appInfo,
                SemInstallerNameFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WonderfulZipInstaller", "DownExeName.txt")
            };
            AppManager.Current.SetAppConfig(appConfig);
            // The store build signs in and pays through the store and opens the store's VIP window.
            if (AppInfo.Current.Platform == Torlavex.Models.App.PublishPlatform.Mic)
            {
                AppManager.Current.Account.RegisterMicrosoftAccount();
                AppManager.Current.Account.UseMicrosoftAccount();
                AppManager.Current.Payment.RegisterMicrosoftPay();
                AppManager.Current.Payment.RegisterGoodsWindow<View.Microsoft.MicNewVIPControl, MicNewVIPViewModel>();
            }
            else
            {
                EmailAccountEx.RegisterEmailAccount(AppManager.Current.Account, null);
                EmailAccountEx.UseEmailAccount(AppManager.Current.Account);
                BrowserCompositePayEx.RegisterBrowserCompositePay(AppManager.Current.Payment, "stripe");
                AppManager.Current.Payment.RegisterGoodsWindow<WebPayNewVIPControl, WebPayNewVIPViewModel>();
            }
            AppManager.Current.Account.RegisterUserWindow(typeof(UserInfo));
        }
    }
}
