// Stand-in for EasyPay's UserAccountHelper (part of the account layer that is not in this
// repository): the shared account and the channel settings the view models read. Initialize keeps
// the channel and first launch time; the remote config and the 360 account SDK are outside code,
// so no config is loaded and the SDK calls only log.
using System;
using System.Diagnostics;
using EasyPay.Db;
using EasyPay.Enums;

namespace EasyPay
{
    public static class UserAccountHelper
    {
        public static BaseUserAccount DefaultAccount { get; } = new NationUserAccount();

        public static DataServicesPlatform CurrentPlatform { get; set; } = DataServicesPlatform.Official;

        public static bool IsDisplayAdvertisement { get; set; }

        public static string FirstLaunchTime { get; set; }

        /// <summary>
        /// Whole days since the first launch; set by Initialize.
        /// </summary>
        public static int ActiveDay { get; set; }

        /// <summary>
        /// Where the next purchase was started from, for the purchase report.
        /// </summary>
        public static string PurchaseSource { get; set; }

        public static ConfigService ConfigService { get; } = new ConfigService();

        public static ActivityType CurrentActivityType { get; set; } = ActivityType.None;

        /// <summary>
        /// State of the remote config load, for the analytics report.
        /// </summary>
        public static string QnyConfigStateInfo { get; private set; } = "not loaded";

        public static void Initialize(string wechatAppId, string wechatSecret, string aliAppId, string packageName, string key,
            string version, string firstLaunchTime, DataServicesPlatform platform)
        {
            CurrentPlatform = platform;
            FirstLaunchTime = firstLaunchTime;
            if (DateTime.TryParse(firstLaunchTime, out var firstLaunch))
            {
                ActiveDay = (DateTime.Now - firstLaunch).Days;
            }
            QnyConfigStateInfo = "no config server";
            Trace.WriteLine($"[EasyPay] initialised {packageName} {version} on channel {platform}");
        }

        /// <summary>
        /// Takes the channel from the analytics channel enum by member name; a name this enum lacks
        /// leaves the current channel.
        /// </summary>
        public static void Initialize(string wechatAppId, string wechatSecret, string aliAppId, string packageName, string key,
            string channelName, string version, string firstLaunchTime, GoogleAnalysis.Shared.DataServicesPlatform platform)
        {
            var channel = Enum.TryParse(platform.ToString(), out DataServicesPlatform parsed) ? parsed : CurrentPlatform;
            Initialize(wechatAppId, wechatSecret, aliAppId, packageName, key, version, firstLaunchTime, channel);
            Trace.WriteLine($"[EasyPay] channel name {channelName}");
        }

        public static void Init360SDK(DataServicesPlatform platform)
        {
            Trace.WriteLine($"[EasyPay] 360 account SDK not available (channel {platform})");
        }

        public static void Uninit360SDK()
        {
        }
    }
}
