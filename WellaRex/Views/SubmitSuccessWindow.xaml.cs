/*
 * Modal notice that closes itself. The message constructor starts a one-second timer, after which
 * the window fades out over half a second and closes, so ShowDialog callers resume about 1.5
 * seconds later. The parameterless constructor starts no timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Windows.Threading;


namespace WellaRex.Views
{
    /// <summary>
    /// SubmitSuccessWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SubmitSuccessWindow : Window
    {
        public SubmitSuccessWindow( )
        {
            InitializeComponent();
        }
        public SubmitSuccessWindow(string info)
        {
            InitializeComponent();
            tbInfo.Text = info;
            StartCloseTimer();
        }

        public void StartCloseTimer()
        {
            DispatcherTimer timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1)
            };
            timer.Tick += TimerTick;

            timer.Start();
        }
        private void TimerTick(object sender, EventArgs e)
        {
            var timer = (DispatcherTimer)sender;
            timer.Stop();
            // Stopping and unsubscribing makes this tick run only once.
            timer.Tick -= TimerTick;
            var animationDoubleOut = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(0.5)));
            animationDoubleOut.Completed += (a, b) => Close();
            BeginAnimation(OpacityProperty, animationDoubleOut);
        }
    }
}
