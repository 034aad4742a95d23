/*
 * Sends one telemetry event named by the first command-line argument. It finds the install folder
 * from a machine-wide registry value and checks that the main executable exists there. It then
 * reads that executable's product version and a channel setting from its config file, and reports
 * an app launch followed by the custom event. With no argument, no registry value or no
 * executable, nothing is reported, and any exception is swallowed.
 */
using Microsoft.Win32;
using ZenveTorUnite;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Configuration;

namespace ModuleBuriedManage
{
    class Program
    {
        static async Task Main(string[] args)
        {
            try
            {
                if (args.Length > 0)
                {


                    var path = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\evdavo\Zip压缩", "Path", null)?.ToString();
                    if (path != null)
                    {
                        var exePath = Path.Combine(path, "WellaRex.exe");
                        if (File.Exists(exePath))
                        {
                            //获取平台
                            var platform = GetCurrentPlatform(path);
                            FileVersionInfo info = FileVersionInfo.GetVersionInfo(exePath);
                            ZenveTorManager.ReportAppLaunch("windows.torlavex.unzip", new Version(info.ProductVersion).ToString(3), platform, 0, 0, "unzip", false, false);
                            ZenveTorManager.ReportCustomEvent(args[0], null);
                            Console.WriteLine("已发送" + args[0] + "事件");
                            await Task.Delay(500);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Maps the config's PackageChannel value onto an enum member, falling back to
        /// WindowsV3Nomal when the file or value is missing or empty; an unknown name makes the
        /// case-sensitive Enum.Parse throw, which reaches Main's catch.
        /// </summary>
        public static DataServicesPlatform GetCurrentPlatform(string path)
        {
            var config = Path.Combine(path, "WellaRex.exe.config");
            if (File.Exists(config))
            {
                var str = GetKey(config, "PackageChannel");
                if (!string.IsNullOrEmpty(str))
                {
                    return (DataServicesPlatform)Enum.Parse(typeof(DataServicesPlatform), str);
                }
            }
            return DataServicesPlatform.WindowsV3Nomal;
        }

        public static string GetKey(string configPath, string key)
        {

            // Opens any given file path as an executable config, so GetKey works on another
            // program's settings; an absent key yields an empty string.
            ExeConfigurationFileMap map = new ExeConfigurationFileMap() { ExeConfigFilename = configPath };
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            if (config.AppSettings.Settings[key] != null)
                return config.AppSettings.Settings[key].Value;
            else
                return string.Empty;
        }
    }
}
