// Stand-in for ZenveTorUnite.ZenveTorManager (outside event-report library, not served here).
// Hands every report on to the product's own client, ZenveTor (its factory and PostClient).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZenveTor.Utils;

namespace ZenveTorUnite
{
    public static class ZenveTorManager
    {
        /// <summary>
        /// Must run before any other report, as with ZenveTor. The last flag has no counterpart in
        /// ZenveTor and is not passed on; no file signature is sent (signMd5 stays null).
        /// </summary>
        public static void ReportAppLaunch(string appName, string appVersion, DataServicesPlatform channelName, long firstInstall, long lastUpdate, string wareNewUser, bool isVip, bool flag)
        {
            if (Enum.TryParse(channelName.ToString(), out global::ZenveTor.ZenveTorManager.DataServicesPlatform channel))
            {
                global::ZenveTor.ZenveTorManager.ReportAppLaunch(appName, appVersion, channel, firstInstall, lastUpdate, wareNewUser, isVip, null);
                return;
            }

            // A channel ZenveTor's enum lacks is sent by name through the same factory.
            BelviLixParamFactory.Initialize(appName, appVersion, channelName.ToString(), firstInstall, lastUpdate, wareNewUser, isVip, null);
            PostClient.Instance.Post(JsonConvert.SerializeObject(BelviLixParamFactory.Instance.GetModelByLaunchEvent()));
        }

        public static void NotifyVipChanged(bool isVip)
        {
            BelviLixParamFactory.InitializeVipStatus(isVip);
        }

        /// <summary>
        /// ZenveTor has no custom event, so the standard envelope of its factory is taken and the
        /// event name and parameters are put in; a null parameter list sends an empty object.
        /// </summary>
        public static void ReportCustomEvent(string eventName, IEnumerable<KeyValuePair<string, object>> eventParams = null)
        {
            var model = JObject.FromObject(BelviLixParamFactory.Instance.GetModelByPageLoaded(eventName));
            var param = new JObject();
            if (eventParams != null)
            {
                foreach (var p in eventParams)
                {
                    param[p.Key] = p.Value == null ? JValue.CreateNull() : JToken.FromObject(p.Value);
                }
            }
            model["eventName"] = eventName;
            model["eventParam"] = param;
            PostClient.Instance.Post(model.ToString(Formatting.None));
        }
    }
}
