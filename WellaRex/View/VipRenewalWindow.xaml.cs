/*
 * Offers a membership renewal in a popup that slides in at the bottom right once a price item has
 * been fetched. The date constructor picks a price key from how many days remain before the given
 * date. Window_Loaded then fetches the matching privilege item, shows its price, animates the
 * window in and starts an eight-second timer. The timer, the image click and the renew button all
 * leave through timer_Tick. It saves the do-not-remind checkbox, closes the window and invokes
 * CloseApp unless renewal was chosen. Choosing renewal then opens the purchase dialog for VIP
 * users.
 */
using EasyPay;
using EasyPay.Utils;
using EasyPay.View;
using EasyPay.ViewModel;
using HandyControl.Tools.Extension;
using TorlaVex.Analysis;
using WellaRex.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Dialog = HandyControl.Controls.Dialog;
using Window = System.Windows.Window;

namespace WellaRex.View
{
    /// <summary>
    /// VipRenewalWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VipRenewalWindow : Window
    {
        private DispatcherTimer timer;
        /// <summary>
        /// 关闭事件
        /// </summary>
        public Action CloseApp;
        /// <summary>
        /// Fallback key used when the date matches none of the six day offsets.
        /// </summary>
        public string PriceKey { get; set; } = "0542";
        /// <summary>
        /// Index i is used when the given date is i + 1 days after today, so 1 day left picks the
        /// first key and 6 days left picks the last.
        /// </summary>
        string[] priceKeys = new string[] { "0547", "0546", "0545", "0544", "0543", "0542", };
        public string Price
        {
            get { return (string)GetValue(PriceProperty); }
            set { SetValue(PriceProperty, value); }
        }

        public int Day
        {
            get { return (int)GetValue(DayProperty); }
            set { SetValue(DayProperty, value); }
        }
        /// <summary>
        /// These defaults show until Window_Loaded replaces Price with the fetched item's price.
        /// </summary>
        public static readonly DependencyProperty PriceProperty =
            DependencyProperty.Register("Price", typeof(string), typeof(VipRenewalWindow), new PropertyMetadata("14.9"));
        public static readonly DependencyProperty DayProperty =
      DependencyProperty.Register("Day", typeof(int), typeof(VipRenewalWindow), new PropertyMetadata(1));

        public PrivilegeItem PrivilegeItem { get; set; }

        public VipRenewalWindow()
        {
            InitializeComponent();
        }

        public VipRenewalWindow(DateTime date, Action action)
        {
            InitializeComponent();
            CloseApp = action;
            for (var i = 0; i < priceKeys.Length; i++)
            {
                // Compares calendar dates only; e.g. a date 3 days after today matches at i = 2,
                // and Day becomes 2 or 3 depending on the date's time of day, because Days
                // truncates.
                if ((DateTime.Now.AddDays(i)).Date == date.Date.AddDays(-1))
                {
                    this.PriceKey = priceKeys[i];
                    this.Day = (date - DateTime.Now).Days;
                    // Without a match, PriceKey keeps its default and Day stays 1.
                    return;
                }
            }
        }

        /// <summary>
        /// Set by the renew button so that the exit path skips CloseApp.
        /// </summary>
        public bool IsClickRenewal { get; set; } = false;

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => this.timer_Tick(null, null);

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Hidden until the fetch returns an item; if none comes back, the window stays hidden
            // and no timer starts.
            this.Visibility = Visibility.Hidden;

            var pivilige = await UserAccountHelper.DefaultAccount?.GetSpecifyIdPrivilegeItem(this.PriceKey);
            if (pivilige != null)
            {
                this.PrivilegeItem = pivilige;
                this.Visibility = Visibility.Visible;
                this.Price = pivilige.Price;

                var width = SystemParameters.WorkArea.Width;
                var height = SystemParameters.WorkArea.Height;
                // Aligns the bottom edge with the work area before sliding in.
                this.Top = SystemParameters.WorkArea.Bottom - this.ActualHeight;

                //动画进入
                DoubleAnimation animation = new DoubleAnimation
                {
                    From = width,
                    To = width - this.Width,
                    Duration = TimeSpan.FromSeconds(0.5),
                };
                animation.Completed += (a, b) => { this.StartCloseTimer(); };
                // Slides Left from the work-area width to that width minus the window's Width over
                // half a second.
                var storyboard = new Storyboard();
                storyboard.Children.Add(animation);

                Storyboard.SetTarget(animation, this);
                Storyboard.SetTargetProperty(animation,
                    new PropertyPath(Window.LeftProperty));
                storyboard.Begin();
            }


        }

        public void StartCloseTimer()
        {
            // Created once and reused, so repeated calls attach no extra Tick handlers.
            if (timer == null)
            {
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(8);
                timer.Tick += timer_Tick;
            }
            //如果定时器在非运行状态
            if (!timer.IsEnabled)
            {
                //开启定时器
                timer.Start();
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            //动画退出
            DoubleAnimation animation = new DoubleAnimation()
            {
                From = SystemParameters.WorkArea.Right - this.ActualWidth,
                To = SystemParameters.WorkArea.Width,
                Duration = new Duration(TimeSpan.FromMilliseconds(300)),
                EasingFunction = new PowerEase
                {
                    EasingMode = EasingMode.EaseInOut
                },
                FillBehavior = FillBehavior.Stop,
            };
            //动画完成动作
            animation.Completed += (a, b) =>
            {
                // Stops further ticks once the window has left, since the Tick handler stays
                // attached.
                timer?.Stop();
                // Stores the checkbox state each time the window leaves, however it was dismissed.
                UserConfigureHelper.SetRegistryKey("noremind_vip_upgrade", this.cbRemind.IsChecked);
                this.Close();
                if (!this.IsClickRenewal)
                {
                    CloseApp?.Invoke();
                }
            };
            //启动动画
            this.BeginAnimation(Window.LeftProperty, animation, HandoffBehavior.Compose);
        }

        private async void BtnRenewal_Click(object sender, RoutedEventArgs e)
        {
            // Must be set before timer_Tick runs, so the exit does not invoke CloseApp.
            IsClickRenewal = true;
            TopMostTool.TopMostWindows();
            await System.Threading.Tasks.Task.Delay(200);
            AnalysisManager.ReportCustomEvent("RenewNow", null);
            // Starts the exit animation; the purchase dialog below is shown without waiting for it
            // to finish.
            this.timer_Tick(null, null);
            //弹出续费
            if ((UserAccountHelper.DefaultAccount.User != null && UserAccountHelper.DefaultAccount.User.IsVIP) ||
          (UserAccountHelper.DefaultAccount.LYAccount != null && UserAccountHelper.DefaultAccount.LYAccount.IsVIP))
            {
                //弹出续费
                DialogExtension.GetResultAsync<bool>(Dialog.Show<VIPRenewalPurchaseView>("Main").Initialize<VIPRenewalPurchaseViewModel>(model =>
                {
                    model.SelectedPrivilegeItem = this.PrivilegeItem;
                }));
            }
        }
    }
}
