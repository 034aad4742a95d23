/*
 * Stand-in for the maker's shared base library (Torlavex), outside code that is not served here.
 * The older analytics manager (namespaces spelled TorlaVex): events, purchases and exceptions are
 * written to the developer log; there is no analytics server here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torlavex.Common;

namespace TorlaVex.Common.Enums
{
    /// <summary>Install channel; the same members as the analytics service's channel enum
    /// (GoogleAnalysis.Shared.DataServicesPlatform). Callers map the app's channel by name.</summary>
    public enum DataServicesPlatform
    {
        MicrosoftStore,
        Onlinedown,
        Qihu360,
        Tencent,
        Evritra,
        CNET,
        DuoTe,
        Kingsoft,
        Pconline,
        ZOL,
        PC6,
        Crsky,
        Softpedia,
        UptoDown,
        Soft32,
        Official,
        Huawei,
        Put,
        Bz,
        BaiduSEM,
        Torlavex,
        Windows,
    }
}

namespace TorlaVex.Analysis
{
    using TorlaVex.Common.Enums;

    /// <summary>What a purchase bought. The values are the purchase kinds the app's account reports
    /// (1, 3, 12, 13); any other kind is reported as None.</summary>
    public enum PrivilegeCategory
    {
        None = 0,
        OpenPremium = 1,
        PermanentMember = 3,
        MonthlyMembership = 12,
        AnnualMembership = 13,
    }

    public static class AnalysisManager
    {
        private static string _packageName;
        private static string _version;
        private static DataServicesPlatform _platform;
        private static long _firstOpenTime;
        private static long _latestOpenTime;
        private static bool _isVip;
        private static string _exceptionTrackingId;
        private static bool _exceptionsHooked;

        /// <summary>Keeps the app's identity for later events; reportLaunch also logs a launch event.</summary>
        public static void Initialize(string packageName, string version, DataServicesPlatform platform,
            long firstOpenTime, long latestOpenTime, bool isVip, bool reportLaunch)
        {
            _packageName = packageName;
            _version = version;
            _platform = platform;
            _firstOpenTime = firstOpenTime;
            _latestOpenTime = latestOpenTime;
            _isVip = isVip;
            if (reportLaunch)
            {
                ReportCustomEvent("app_launch", new Dictionary<string, object>
                {
                    { "first_open_time", _firstOpenTime },
                    { "latest_open_time", _latestOpenTime },
                });
            }
        }

        /// <summary>Reports the app's unhandled and unobserved exceptions under the given tracking id.</summary>
        public static void RegisterThrowExceptionToGA(string trackingId, string appName)
        {
            _exceptionTrackingId = string.IsNullOrEmpty(appName) ? trackingId : $"{appName}/{trackingId}";
            if (_exceptionsHooked) return;
            _exceptionsHooked = true;
            AppDomain.CurrentDomain.UnhandledException += (s, e) => ReportFormalException(e.ExceptionObject as Exception);
            TaskScheduler.UnobservedTaskException += (s, e) => ReportFormalException(e.Exception);
        }

        public static void NotifyVipChanged(bool isVip) => _isVip = isVip;

        public static void ReportCustomEvent(string eventName, IEnumerable<KeyValuePair<string, object>> parameters = null)
        {
            var text = parameters == null ? "" : string.Join(", ", parameters.Select(p => $"{p.Key}={p.Value}"));
            TorlavexDev.Logger.Info($"{eventName} [{_packageName} {_version} {_platform} vip={_isVip}] {text}", nameof(ReportCustomEvent));
        }

        public static void ReportFormalException(Exception exception)
        {
            if (exception == null) return;
            TorlavexDev.Logger.Error($"{_exceptionTrackingId} [{_packageName} {_version} {_platform} vip={_isVip}] {exception}", nameof(ReportFormalException));
        }

        public static void ReportPurchase(PrivilegeCategory category, int amount, string unit, string channel,
            string orderNo, bool success, string purchaseSource)
        {
            ReportCustomEvent("purchase", new Dictionary<string, object>
            {
                { "category", category },
                { "amount", amount },
                { "unit", unit },
                { "channel", channel },
                { "order_no", orderNo },
                { "success", success },
                { "purchase_source", purchaseSource },
            });
        }
    }
}
