/*
 * Slide-in corner popup that asks whether a feature met the user's needs. ShowSatisfactionPopup
 * stores the feature type, its report name and an optional callback, then shows the window. The
 * window slides in over 300 ms and a 3-second auto-close timer starts, which hovering pauses and
 * leaving restarts. Clicking a rating image reports the answer together with the VIP state and
 * slides the popup out; a bad rating also opens the unsatisfied dialog. A slide-out started by a
 * click marks that feature as rated in the registry, but a timeout does not.
 */
using Torlavex.AppBase.Account;
using WellaRex.Common;
using WellaRex.Common.Helper;
using WellaRex.Enums;
using HandyControl.Tools.Extension;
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
    /// SatisfactionPopupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SatisfactionPopupWindow : Window
    {
        DispatcherTimer timer;
        bool closing;
        public Action CloseApp;

        /// <summary>
        /// Set by ShowSatisfactionPopup. It is sent with the survey report.
        /// </summary>
        private string Function_Name { get; set; }
        /// <summary>
        /// Chooses the registry key written on a click-driven close, and its enum name becomes the
        /// unsatisfied dialog's function name.
        /// </summary>
        private FunctionType FunctionType { get; set; }

        public void ShowSatisfactionPopup(FunctionType functionType, string message, string decrible, string functionName, Action action = null)
        {
            // Keeps the bottom edge on the work area's bottom whenever the size changes.
            this.SizeChanged += (o, e) => { Top = SystemParameters.WorkArea.Bottom - this.ActualHeight; };
            TbMessage.Text = message;
            TbSatisfy.Text = decrible;
            Function_Name = functionName;
            FunctionType = functionType;
            CloseApp = action;
            this.Show();
        }
        public SatisfactionPopupWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Slides Left from the work-area width to its right edge minus the window width; for
            // example, 1920 to 1560 for a 360-wide window.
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
            this.BeginAnimation(Window.LeftProperty, doubleAnimation, HandoffBehavior.Compose);
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Stop();
        }
        /// <summary>
        /// Starts only after the slide-in has completed, so the timer stays null until then.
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
            // Passing false means a popup that timed out without an answer leaves its firstScoring
            // flag unset.
            Stop(false);
        }

        /// <summary>
        /// Because flag defaults to true, the close image and both rating clicks record the feature
        /// as rated.
        /// </summary>
        private void Stop(bool flag = true)
        {
            closing = true;
            // The timer is null if closing starts before the slide-in has completed.
            if (timer != null)
            {
                timer.Tick -= TimerTick;
                timer.Stop();
                timer = null;
            }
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
                if (flag)
                {
                    // Each feature has its own key, set to true. A FunctionType not listed here
                    // writes nothing, but the window still closes.
                    switch (FunctionType)
                    {
                        case FunctionType.ImageCompression:
                            RegistryHelper.SetValue("imgCompress_firstScoring", true);
                            break;

                        case FunctionType.FileCompression:
                            RegistryHelper.SetValue("compress_firstScoring", true);
                            break;

                        case FunctionType.FileUnzip:
                            RegistryHelper.SetValue("unzip_firstScoring", true);
                            break;

                        case FunctionType.VideoCompression:
                            RegistryHelper.SetValue("videoCompress_firstScoring", true);
                            break;

                        case FunctionType.PdfCompress:
                            RegistryHelper.SetValue("pdfCompress_firstScoring", true);
                            break;

                        case FunctionType.WordCompress:
                            RegistryHelper.SetValue("wordCompress_firstScoring", true);
                            break;

                        case FunctionType.PptCompress:
                            RegistryHelper.SetValue("pptCompress_firstScoring", true);
                            break;
                    }
                }
                // Close comes before the callback, so CloseApp runs after this window is gone.
                this.Close();
                CloseApp?.Invoke();
            };
            this.BeginAnimation(Window.LeftProperty, doubleAnimation, HandoffBehavior.Compose);
        }
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Stopping only pauses the timer, and Start on mouse leave runs a full 3-second
            // interval again. For example, leaving after hovering 2 s into the countdown still
            // allows 3 s more.
            timer?.Stop();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Before the slide-in completes, and after Stop, the timer is null, so leaving does
            // nothing.
            timer?.Start();
        }

        private async void ImgGood_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Reports "true" with the function name and the current VIP state before the slide-out
            // begins.
            EventBuiredReport.SendToZenveTor.ReportSatisfactionSurvey("true", Function_Name,Help.SettingService.Instance.IsVip);
            Stop();
        }

        private async void ImgBad_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            EventBuiredReport.SendToZenveTor.ReportSatisfactionSurvey("false", Function_Name, Help.SettingService.Instance.IsVip);
            // Stop only starts the slide-out animation, so the unsatisfied dialog opens while this
            // window is still leaving.
            Stop();

            // Opens UnsatisfiedView in the dialog host with the token "Main", passes
            // FunctionType's enum name to its view model, and awaits its bool result.
            await HandyControl.Controls.Dialog.Show<UnsatisfiedView>("Main")
            .Initialize<ViewModel.UnsatisfiedViewModel>(x =>
            {
                x.FunctionName = FunctionType.ToString();
            }).GetResultAsync<bool>();
        }
    }
}
