/*
 * Drives a 30 ms DispatcherTimer that reports the time left in the current promotion to
 * CountdownTask subscribers. CanStartTimer both decides whether a timer may start and sets the
 * activity to LoopCountdown. Each tick reads UserAccountHelper.CurrentActivityType and
 * FirstLaunchTime, so both must be set before StartTimer runs.
 */
using Torlavex.AppBase;
using Torlavex.Defines;
using Torlavex.Models.App;
using AppInfo = WellaRex.Common.AppInfo;
using WellaRex.Common;
using WellaRex.Common.Helper;
using WellaRex.Extensions;
using WellaRex.UpgradeVersion.Until.Enums;
using WellaRex.Utils;
using System;
using System.Windows.Threading;

namespace WellaRex.UpgradeVersion.Until
{
    /// <summary>
    /// 倒计时帮助类
    /// </summary>
    public class CountdownHelper
    {
        /// <summary>
        /// The length in hours of the TenCoupon window, counted from the first launch time.
        /// </summary>
        public static int Hour = 24;
        public static DispatcherTimer CouponCountDownTimer = null;
        private static TimeSpan CountDownTimeSpan;


        public static event Action<ActivityType, TimeSpan> CountdownTask;

        /// <summary>
        /// 倒计时开启
        /// </summary>
        public static void StartTimer()
        {
            // A new timer is created only when CanStartTimer allows it, which rules out an enabled
            // timer that already exists.
            if (CanStartTimer())
            {
                CouponCountDownTimer = new DispatcherTimer
                {
                    Interval = new TimeSpan(0, 0, 0, 0, 30)
                };
                CouponCountDownTimer.Tick += (a, b) =>
                {
                    if (AppManager.Current.Account.User.IsVip)
                    {
                        StopTimer();
                        return;
                    }
                    switch (UpgradeVersion.UserAccountHelper.CurrentActivityType)
                    {
                        case ActivityType.None:
                            StopTimer();
                            break;
                        case ActivityType.TenCoupon:
                            var firstLaunchTime = UpgradeVersion.UserAccountHelper.FirstLaunchTime;
                            if (DateTime.TryParse(firstLaunchTime, out var firstLaunchtime))
                            {
                                // Example: with a first launch at 10:00 yesterday, a current time
                                // of 09:00 today and Hour 24, the span sent is 1 hour. From 10:00
                                // on, the tick calls StopTimer. A time that cannot be parsed sends
                                // nothing.
                                if (firstLaunchtime.AddHours(Hour) > DateTime.Now)
                                {
                                    CountDownTimeSpan = firstLaunchtime.AddHours(Hour) - DateTime.Now;
                                    CountdownTask?.Invoke(ActivityType.TenCoupon, CountDownTimeSpan);
                                }
                                else
                                {
                                    StopTimer();
                                }
                            }

                            break;
                        case ActivityType.LoopCountdown:
                            DateTime currDate = DateTime.Now;
                            // The time until the next midnight: at 21:30 the span is 2 h 30 min.
                            CountDownTimeSpan = currDate.AddDays(1).Date - currDate;
                            CountdownTask?.Invoke(ActivityType.LoopCountdown, CountDownTimeSpan);
                            break;
                    }
                };
                CouponCountDownTimer.Start();
            }
        }

        /// <summary>
        /// 倒计时停止
        /// </summary>
        public static void StopTimer()
        {
            // With no subscribers, this stops the timer. With subscribers, it leaves the timer
            // running and sends them ActivityType.None and a zero span.
            if (CountdownTask == null)
                CouponCountDownTimer?.Stop();
            else
                CountdownTask?.Invoke(ActivityType.None, new TimeSpan(0));
        }

        /// <summary>
        /// 是否开启倒计时
        /// </summary>
        public static bool CanStartTimer()
        {
            // Refuses when an enabled timer exists, or on GooglePlay when the UI culture is not
            // zh-cn. Otherwise it sets CurrentActivityType, so calling it only as a check still
            // has that effect.
            if ((CouponCountDownTimer != null && CouponCountDownTimer.IsEnabled) || (AppInfo.Current.Platform == Torlavex.Models.App.PublishPlatform.GooglePlay && AppInfo.Current.UICulture_Name.ToLower() != "zh-cn")) return false;
            UpgradeVersion.UserAccountHelper.CurrentActivityType = ActivityType.LoopCountdown;

            return true;
        }
    }
}
