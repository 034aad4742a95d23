using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using EasyPay.Tool;
using Microsoft.Win32;
using ZenveTor;
using WellaRex.Help;
using WellaRex.Models;
using WellaRex.Utils;
using Newtonsoft.Json;
using GoogleAnalysis.Shared;
using System.Windows.Threading;
using System.Security.Cryptography;
using GalaSoft.MvvmLight.Messaging;

namespace WellaRex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static string[] AssociateFiles=null;
        public static string ExeAction = null;
        public static GoogleAnalysis.Shared.DataServicesPlatform platform;
        const string SOURCE = "/source:";
        const string TARGET = "/target:";
        const string FORMAT = "/format:"; //导出格式
        /// <summary>
        /// 应用程序构造函数。
        /// </summary>
        public App()
        {
            //注册通知
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<AlertMessage>(this, OnErrorMessage);
            var settingConfig = SettingConfig.Instance;
            //注册捕获异常
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                var builder = new StringBuilder();
                if (e.IsTerminating)
                {
                    builder.Append("程序发生致命错误，将终止，请联系运营商！\n");
                }
                builder.Append("捕获未处理异常：");
                if (e.ExceptionObject is Exception)
                {
                    builder.Append((e.ExceptionObject as Exception).ToString());
                }
                else
                {
                    builder.Append(e.ExceptionObject);
                }
                AnalysisServices.SendExceptionTrack(builder.ToString());

                ZenveTor.ZenveTorManager.ReportException((Exception)e.ExceptionObject, SettingService.Instance.IsVip);
            }
            catch
            {
            }
        }


        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                var builder = new StringBuilder();
                builder.Append("捕获线程内未处理异常：");
                builder.Append(e.Exception.ToString());
                e.SetObserved();
                AnalysisServices.SendExceptionTrack(builder.ToString());

                ZenveTor.ZenveTorManager.ReportException(e.Exception, SettingService.Instance.IsVip);
            }
            catch
            {
            }
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                e.Handled = true;
                AnalysisServices.SendExceptionTrack(e.Exception.ToString());
                ZenveTor.ZenveTorManager.ReportException(e.Exception, SettingService.Instance.IsVip);
            }
            catch
            {
            }
        }


        private static string DESKey = "<DESKEY>";

        protected override void OnStartup(StartupEventArgs e)
        {
            // The interface language last chosen in the settings (by default the system's) holds
            // from before the Startup handlers look up the first string.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Common.AppInfo.Current.UICulture_Name);
            base.OnStartup(e);
            try
            {
                Process[] myproc = Process.GetProcessesByName("WellaRex");
                if (myproc.Count() > 1)
                {
                    int currentId = Process.GetCurrentProcess().Id;
                    Process running = myproc.FirstOrDefault(x => x.Id != currentId) ?? myproc[0];
                    IntPtr handle = running.MainWindowHandle;
                    TopMostTool.ShowWindowAsync(handle, 1);
                    TopMostTool.SetForegroundWindow(handle);
                    System.Environment.Exit(0);
                }
                else
                {
                    platform = (GoogleAnalysis.Shared.DataServicesPlatform)Enum.Parse(typeof(GoogleAnalysis.Shared.DataServicesPlatform), ConfigurationManager.AppSettings["PackageChannel"].ToString());
                    if (e.Args != null && e.Args.Length > 0)
                    {
                        if (platform == GoogleAnalysis.Shared.DataServicesPlatform.Torlavex)
                        {

                            ExeAction = "decompress";
                            AssociateFiles = e.Args.Select(x => x).ToArray();
                        }
                        else
                        {

                            string[] arr = string.Join("", e.Args.Select(x => x).ToArray()).Split(';');
                            ExeAction = arr[0];
                            AssociateFiles = new string[arr.Length - 1];
                            for (int i = 0; i < arr.Skip(1).Count(); i++)
                            {
                                AssociateFiles[i] = DESDecrypt(arr[i + 1]);
                            }
                        }

                    }
                    var currentCulture = Thread.CurrentThread.CurrentUICulture;
                    SettingService.Instance.Language = currentCulture.Name;
                    AppDomain.CurrentDomain.SetData("ChannelName", (int)platform);
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void ProcessCommandLineArgs()
        {

            String[] args = Environment.GetCommandLineArgs();

            List<string> sourseFiles = new List<string>();
            if (args.Length > 1)
            {
                args = args.Skip(1).Select(x => x.ToLower()).ToArray();

                foreach (var item in args)
                {
                    if (item.StartsWith(SOURCE))
                    {
                        sourseFiles.Add(item.Replace(SOURCE, String.Empty));
                    }

                    else if (item.StartsWith(TARGET))
                    {
                        var destDir = item.Replace(TARGET, String.Empty);
                    }
                    else if (item.StartsWith(FORMAT))
                    {
                        var format = item.Replace(FORMAT, String.Empty);
                    }

                }

                int n = sourseFiles.Count;
            }

        }

        /// <summary>
        /// 原来的消息弹窗逻辑
        /// </summary>
        /// <param name="obj"></param>
        private void OnErrorMessage(AlertMessage obj)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (this.MainWindow.OwnedWindows.Count > 0)
                {
                    MessageBox.Show(this.MainWindow.OwnedWindows[0], obj.Message, obj.Title);
                    return;
                }
                MessageBox.Show(this.MainWindow, obj.Message, obj.Title);
            }));
        }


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

        public static string DESEncrypt(string value, string _deskey = null)
        {

            if (string.IsNullOrEmpty(_deskey))
            {
                _deskey = DESKey;
            }
            byte[] keyBytes = Encoding.UTF8.GetBytes(_deskey);
            byte[] inputBytes = Encoding.UTF8.GetBytes(value);
            var des = new DESCryptoServiceProvider()
            {
                Key = keyBytes,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7,
            };
            var outputBytes = des.CreateEncryptor().TransformFinalBlock(inputBytes, 0, inputBytes.Length);
            return Convert.ToBase64String(outputBytes, 0, outputBytes.Length);
        }

        public T GetEnumByDescription<T>() where T : Enum
        {
            var categoryType = typeof(T);
            string value = ConfigurationManager.AppSettings["PackageChannel"].ToString();
            foreach (var fieldInfo in categoryType.GetFields())
            {
                var attributes = fieldInfo.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    if ((attributes[0] as System.ComponentModel.DescriptionAttribute).Description == value)
                    {
                        return (T)fieldInfo.GetValue(null);
                    }
                }
            }
            throw new ArgumentException(string.Format("{0} 未能找到对应的枚举.", value), "Description");
        }


        protected void SetRegistryValue(string path, string paramName)
        {
            try
            {
                RegistryKey Zkey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft", true);
                RegistryKey key = Zkey.OpenSubKey(path, true);
                if (key == null)
                {
                    Zkey.CreateSubKey(path, true);
                    key = Zkey.OpenSubKey(path, true);
                }

                key.SetValue(paramName, AppDomain.CurrentDomain.BaseDirectory);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Test:" + ex.Message);
            }
        }
    }
}
