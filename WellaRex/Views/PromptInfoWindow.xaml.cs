/*
 * Shared, self-closing modal tip window. ShowTipInfo fills in the message, duration and callback,
 * starts a timer, then blocks in ShowDialog. When the timer fires, the window fades out, closes
 * and then runs the callback. Closing, by the timer or by hand, clears the shared instance so the
 * next access builds a new window.
 */
using WellaRex.Common.Helper;
using WellaRex.Utils;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace WellaRex.Views
{
    /// <summary>
    /// PromptInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PromptInfoWindow : Window
    {
        public Action TimerOverAction;

        public static PromptInfoWindow Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PromptInfoWindow();
                }
                return instance;
            }
            set { instance = value; }
        }
        public int Second = 2;
        private static PromptInfoWindow instance;
        private PromptInfoWindow()
        {
            InitializeComponent();
            Closed += (s, e) => { if (instance == this) instance = null; };
        }

        public void ShowTipInfo(string message, int second = 2, Action action = null)
        {
            TopMostTool.TopMostWindows();
            Owner = Application.Current.MainWindow;
            tbInfo.Text = message;
            tbInfo.ToolTip = message;
            Second = second;
            TimerOverAction = action;
            StartCloseTimer();
            // The timer starts before this call because ShowDialog blocks until the window closes.
            Instance?.ShowDialog();
        }


        public void StartCloseTimer()
        {
            DispatcherTimer timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(Second),
            };
            timer.Tick += TimerTick;

            timer.Start();
        }
        private void TimerTick(object sender, EventArgs e)
        {
            var timer = (DispatcherTimer)sender;
            timer.Stop();
            timer.Tick -= TimerTick;
            // Example: second = 2 closes the tip about 2.5 seconds after it opens, which is the 2
            // s wait plus this 0.5 s fade.
            var animationDoubleOut = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(0.5)));
            animationDoubleOut.Completed += (a, b) =>
             {
                 // This tip's own window closes, not one shown after it was closed by hand.
                 Close();
                 TimerOverAction?.Invoke();
             };
            BeginAnimation(OpacityProperty, animationDoubleOut);
        }
    }
}
