/*
 * Opens either the purchase window or the account window depending on VIP state, and records a
 * custom analytics event before an upsell. UserAccountHelper also holds process-wide static state.
 * Initialize sets the first launch time and the active-day count, and CountdownHelper reads
 * CurrentActivityType on every tick.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Torlavex.AppBase;
using Torlavex.Defines;
using Torlavex.Models.Account;
using Torlavex.Models.Device;
using Torlavex.Models.Helpers;
using Torlavex.Models.Pay;
using Torlavex.Models.Products;
using WellaRex.Common.Helper;
using WellaRex.Extensions;
using WellaRex.UpgradeVersion.Models;
using WellaRex.UpgradeVersion.Until.Enums;
using Newtonsoft.Json;

namespace WellaRex.UpgradeVersion
{
    public class TorlaVexEventReport
    {
        /// <summary>
        /// Sends the event with an empty parameter set. Every exception is swallowed, so a
        /// reporting failure never interrupts the caller.
        /// </summary>
        public static void SendCustomReport(string eventName)
        {
            try
            {
                var customEventParams = new Torlavex.Analysis.Models.CustomEventParams
                {
                   
                };
                Torlavex.AppBase.AppManager.Current.Analysis.SendEvent(new Torlavex.Analysis.Models.CustomEventData
                {
                    EventName = eventName,
                    Params = customEventParams
                });
            }
            catch (Exception)
            {
            }
        }
    }


    public class UserAccountHelper
    {
        public static string FirstLaunchTime { get; set; }
        public static string FirstEnterVipTime { get; set; }
        public static int ActiveDay { get; set; } //激活天数
        public static bool IsDisplayAdvertisement = false;
        public static ActivityType CurrentActivityType = ActivityType.None;
        public static event Action<object, EventArgs> CountdownTask;

        /// <summary>
        /// Example: a first launch 3 days and 5 hours ago gives ActiveDay 3, because Days drops the
        /// partial day. A date that cannot be parsed leaves ActiveDay at its previous value.
        /// </summary>
        public static void Initialize(string versionCode, string dateTime)
        {
            
            FirstLaunchTime = dateTime;
            if (DateTime.TryParse(FirstLaunchTime, out var firstLaunchtime))
            {
                ActiveDay = (DateTime.Now - firstLaunchtime).Days;
            }
        }

        /// <summary>
        /// 购买列表
        /// </summary>
        public static List<PurchaseItem> GoodsPurchaseList { get; set; }

        /// <summary>
        /// 挽留购买列表
        /// </summary>
        public static List<PurchaseItem> GoodsRetainPurchaseList { get; set; }
        public static string PurchaseSource { get; set; } = "direct_purchase";

        /// <summary>
        /// VIP users get the account window and no report. Other users report eventName, then the
        /// goods window opens, owned by the given window or by the main window when none is given.
        /// </summary>
        public static void ShowVipView(string eventName = "", System.Windows.Window window = null)
        {
            if (Torlavex.AppBase.AppManager.Current.Account.User.IsVip)
            {
                Torlavex.AppBase.AppManager.Current.Account.ShowUserWindow();
            }
            else
            {
                TorlaVexEventReport.SendCustomReport(eventName);

                if (window == null)
                {
                    window = System.Windows.Application.Current.MainWindow;
                }
                Torlavex.AppBase.AppManager.Current.Payment.OpenGoodsWindow(window);
            }
        }
    }
}
