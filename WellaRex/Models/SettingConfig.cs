/*
 * Start-up settings read once per run. FirstLaunchTime is the time of the first launch: the value
 * an installer left in the config file (appSettings "FirstLaunchTime") unless IsIgnoreOldConfig is
 * set, otherwise now. It is stored as "first_launch_time" so later launches find it.
 */
using System;
using System.Configuration;
using EasyPay.Utils;
using WellaRex.Utils;

namespace WellaRex.Models
{
    public class SettingConfig
    {
        private static readonly Lazy<SettingConfig> instance = new Lazy<SettingConfig>(() => new SettingConfig());

        private string firstLaunchTime;

        public static SettingConfig Instance => instance.Value;

        public static bool IsIgnoreOldConfig { get; set; }

        public string FirstLaunchTime
        {
            get
            {
                if (firstLaunchTime == null)
                {
                    string old = IsIgnoreOldConfig ? null : ConfigurationManager.AppSettings["FirstLaunchTime"];
                    firstLaunchTime = DateTime.TryParse(old, out var time) ? old : DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    UserConfigureHelper.SetRegistryKey(UseConfigure.FirstLaunchTime, firstLaunchTime);
                }
                return firstLaunchTime;
            }
        }
    }
}
