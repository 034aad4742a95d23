/*
 * Slide-in notice pinned to the bottom-right of the work area that shows a message and then
 * dismisses itself. ShowGrowSuccessInfo sets the text and an optional callback, then shows the
 * window. On load the window slides in from the right over 300 ms, and when that finishes a
 * 3-second timer starts. Either the timer tick or a click on the close image runs Stop, which
 * slides the window back out, closes it and then invokes the callback.
 */
using Torlavex.AppBase.Account;
using WellaRex.Common;
using WellaRex.Common.Helper;
using WellaRex.SubscribeService;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using XamlAnimatedGif;

namespace WellaRex.View
{
    /// <summary>
    /// GrowSuccessInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GrowSuccessInfoWindow : Window
    {
        DispatcherTimer timer;
        bool closing;
        public Action CloseApp;
        public void ShowGrowSuccessInfo(string message, Action action = null)
        {
            Owner = Application.Current.MainWindow;
            // Whenever the size changes, the bottom edge is moved back onto the work area's
            // bottom, so the window sits just above the taskbar.
            this.SizeChanged += (o, e) => { Top = SystemParameters.WorkArea.Bottom - this.ActualHeight; };
            TbMessage.Text = message;
            CloseApp = action;
            this.Show();
        }
        public GrowSuccessInfoWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Left moves from the work-area width to its right edge minus the window width. For
            // example, a 1920-wide work area and a 360-wide window slide Left from 1920 to 1560.
            DoubleAnimation doubleAnimation = new DoubleAnimation()
            {
                //X轴对应的数值（水平对应）
                From = SystemParameters.WorkArea.Width,
                To = SystemParameters.WorkArea.Right - this.ActualWidth,
                //动画执行的时间
                Duration = new Duration(TimeSpan.FromMilliseconds(300)),
                EasingFunction = new PowerEase() { EasingMode = EasingMode.EaseInOut },
                FillBehavior = FillBehavior.HoldEnd
            };
            doubleAnimation.Completed += (a, b) =>
            {
                if (!closing)
                    StartCloseTimer();
            };
            // Compose adds this animation after any Left animation already running instead of
            // cutting it off.
            this.BeginAnimation(Window.LeftProperty, doubleAnimation, HandoffBehavior.Compose);
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Stop();
        }
        /// <summary>
        /// Runs once the slide-in finishes. After 3 s the tick calls Stop, which is the same path
        /// as clicking the close image.
        /// </summary>
        public void StartCloseTimer()
        {
            // 创建并配置计时器
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(3);
            timer.Tick += TimerTick;
            timer.Start();
        }
        void TimerTick(object sender, EventArgs e)
        {
            Stop();
        }

        private void Stop()
        {
            closing = true;
            // The timer is null when closing starts before the slide-in has finished, because it
            // is created only after the slide-in.
            if (timer != null)
            {
                timer.Stop();
                // 清除事件处理程序
                timer.Tick -= TimerTick;
            }
            // This reverses the slide-in. FillBehavior.Stop releases the animated Left afterwards,
            // which has no visible effect because the window closes.
            DoubleAnimation doubleAnimation = new DoubleAnimation()
            {
                From = SystemParameters.WorkArea.Right - this.ActualWidth,
                To = SystemParameters.WorkArea.Width,
               Duration = new Duration(TimeSpan.FromMilliseconds(300)),
                EasingFunction = new PowerEase() { EasingMode = EasingMode.EaseInOut },
                FillBehavior = FillBehavior.Stop
            };
            doubleAnimation.Completed += (a, b) =>
            {
                // Close runs before the callback, so CloseApp runs after this window is gone.
                Close();
                CloseApp?.Invoke();
            };
            this.BeginAnimation(Window.LeftProperty, doubleAnimation, HandoffBehavior.Compose);
        }
    }
}
