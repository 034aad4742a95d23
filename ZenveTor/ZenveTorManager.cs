/*
 * Static entry points that the host application calls to report events. Each one gets a payload
 * from BelviLixParamFactory, serializes it with Json.NET and passes the string to PostClient,
 * which sends it on its own thread, so these calls do not wait for the network. ReportAppLaunch
 * initializes the factory. ReportPurchase leaves the VIP flag as it is, while the other reports
 * refresh it before building their payload.
 */
using ZenveTor.MsgModels;
using ZenveTor.Utils;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace ZenveTor
{
    public static class ZenveTorManager
    {
        /// <summary>
        /// 渠道类型
        /// </summary>
        public enum DataServicesPlatform
        {
            /// <summary>
            /// Each Description gives a display name for the channel; only the member name, via
            /// ToString, is sent.
            /// </summary>
            [Description("微软应用商店")]
            MicrosoftStore,
            [Description("华军软件园")]
            Onlinedown,
            [Description("360软件管家")]
            Qihu360,
            [Description("腾讯软件中心")]
            Tencent,
            [Description("联想软件中心")]
            Evritra,
            [Description("CNET")]
            CNET,
            [Description("多特软件站")]
            DuoTe,
            [Description("金山软件管家")]
            Kingsoft,
            [Description("太平洋下载")]
            Pconline,
            [Description("ZOL下载")]
            ZOL,
            [Description("PC6下载")]
            PC6,
            [Description("非凡软件站")]
            Crsky,
            [Description("Softpedia")]
            Softpedia,
            [Description("UptoDown")]
            UptoDown,
            [Description("Soft32")]
            Soft32,
            [Description("官网")]
            Official,
            [Description("华为")]
            Huawei,
            [Description("投放")]
            Put,
            [Description("百助")]
            Bz,
            [Description("百度SEM")]
            BaiduSEM,
        }

        /// <summary>
        /// Must run before any other report, because BelviLixParamFactory.Instance throws
        /// InvalidOperationException until Initialize has been called.
        /// </summary>
        public static void ReportAppLaunch(string appName, string appVersion, DataServicesPlatform channelName, long firstInstall, long lastUpdate, string wareNewUser, bool isVip, string signMd5)
        {
            // The enum member name, such as "Official", becomes the channel string, not its
            // Description.
            BelviLixParamFactory.Initialize(appName, appVersion, channelName.ToString(), firstInstall, lastUpdate, wareNewUser, isVip, signMd5);
             
            // The first model build also runs LocalInfoReader's one-time read. The first Post
            // creates PostClient, which replays today's stored failures and starts its thread.
            var model = BelviLixParamFactory.Instance.GetModelByLaunchEvent();
            var json = JsonConvert.SerializeObject(model);        
            PostClient.Instance.Post(json);
        }

        public static void ReportTracking(string name, bool isVip)
        {
            // Setting the VIP flag needs no initialization, so this line succeeds even when the
            // next one throws.
            BelviLixParamFactory.InitializeVipStatus(isVip);
            var json = JsonConvert.SerializeObject(BelviLixParamFactory.Instance.GetModelByPageLoaded(name));
            PostClient.Instance.Post(json);
        }

        /// <summary>
        /// Leaves the VIP flag as it is, so the payload carries whichever value was set last.
        /// </summary>
        public static void ReportPurchase(PurchaseEventParamModel.PurchaseCategory category, int amount, string unit, string channel, string orderNo, bool suc, string purchaseSource)
        {
            var json = JsonConvert.SerializeObject(BelviLixParamFactory.Instance.GetModelByPurchase(category, amount, unit, channel, orderNo, suc, purchaseSource));
            PostClient.Instance.Post(json);
        }

        public static void ReportException(Exception exception, bool isVip)
        {
            BelviLixParamFactory.InitializeVipStatus(isVip);
            // An InvalidOperationException from an uninitialized factory is thrown from inside
            // this reporting call, not caught.
            var json = JsonConvert.SerializeObject(BelviLixParamFactory.Instance.GetModelByException(exception));
            PostClient.Instance.Post(json);
        }

        public static void ReportSatisfactionSurvey(string degreeofsatisfaction, string function, bool isVip)
        {
            BelviLixParamFactory.InitializeVipStatus(isVip);
            var json = JsonConvert.SerializeObject(BelviLixParamFactory.Instance.GetModelBySatisfactionSurvey(degreeofsatisfaction, function));
            PostClient.Instance.Post(json);
        }
    }
}
