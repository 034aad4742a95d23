// Stand-in for EasyPay.Utils.CountdownHelper (part of EasyPay's account layer, not in this
// repository), written from its callers: while a sales activity runs
// (UserAccountHelper.CurrentActivityType), a UI timer reports the activity and the time left to
// CountdownTask. A VIP user or no activity stops it.
using System;
using System.Windows.Threading;
using EasyPay.Enums;

namespace EasyPay.Utils
{
    public static class CountdownHelper
    {
        /// <summary>
        /// Length in hours of the TenCoupon activity, counted from the first launch.
        /// </summary>
        public static int Hour = 24;

        private static DispatcherTimer timer;

        public static event Action<ActivityType, TimeSpan> CountdownTask;

        public static void StartTimer()
        {
            if (timer != null && timer.IsEnabled)
            {
                return;
            }
            timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(30) };
            timer.Tick += (s, e) =>
            {
                if (UserAccountHelper.DefaultAccount.User?.IsVIP == true)
                {
                    StopTimer();
                    return;
                }
                switch (UserAccountHelper.CurrentActivityType)
                {
                    case ActivityType.TenCoupon:
                        if (DateTime.TryParse(UserAccountHelper.FirstLaunchTime, out var firstLaunch) && firstLaunch.AddHours(Hour) > DateTime.Now)
                        {
                            CountdownTask?.Invoke(ActivityType.TenCoupon, firstLaunch.AddHours(Hour) - DateTime.Now);
                        }
                        else
                        {
                            StopTimer();
                        }
                        break;
                    case ActivityType.LoopCountdown:
                    case ActivityType.AndroidVIP:
                        var now = DateTime.Now;
                        CountdownTask?.Invoke(UserAccountHelper.CurrentActivityType, now.AddDays(1).Date - now);
                        break;
                    default:
                        StopTimer();
                        break;
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Stops the timer and tells the listeners that no activity runs any more.
        /// </summary>
        public static void StopTimer()
        {
            timer?.Stop();
            CountdownTask?.Invoke(ActivityType.None, TimeSpan.Zero);
        }
    }
}
