/*
 * Shows a small satisfaction prompt that slides in at the right edge of the work area and slides
 * back out before closing. ShowSatisfactionPopup sets the texts and the function being rated, then
 * shows the window. Window_Loaded runs the entry animation, and its completion starts a
 * three-second timer. The timer, the close image and the two answer images all end in Stop, which
 * runs the exit animation, closes the window and then invokes CloseApp. Hovering pauses the
 * countdown. An answer is reported before the exit starts, and it also opens a follow-up dialog in
 * the "Main" dialog host.
 */
using EasyPay;
using EasyPay.Utils;
using EventBuiredReport;
using HandyControl.Tools.Extension;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Dialog = HandyControl.Controls.Dialog;

namespace WellaRex.View
{
    /// <summary>
    /// 用户满意度弹窗
    /// </summary>
    public partial class SatisfactionPopupWindow : Window
    {
        /// <summary>
        /// Created only after the entry animation finishes, so it stays null until then; Stop and
        /// the mouse handlers both check for null.
        /// </summary>
        private DispatcherTimer timer;
        private bool closing;

        /// <summary>
        /// 关闭app回调
        /// </summary>
        public Action CloseApp;

        /// <summary>
        /// Sent as the function name in the survey report, while the feedback dialog gets the
        /// FunctionType enum name instead.
        /// </summary>
        private string Function_Name { get; set; }

        /// <summary>
        /// Selects which per-function registry key Stop writes when the prompt is dismissed by hand
        /// or answered.
        /// </summary>
        private Enums.FunctionType FunctionType { get; set; }

        /// <summary>
        /// 显示满意度弹出窗
        /// </summary>
        public void ShowSatisfactionPopup(Enums.FunctionType functionType, string message, string decrible, string functionName, Action action = null)
        {
            //处理当工作台大小发生变化时的情况
            SizeChanged += (o, e) =>
            {
                // Keeps the bottom edge on the work-area bottom whenever the height changes, e.g.
                // bottom 1040 and height 200 give Top 840.
                Top = SystemParameters.WorkArea.Bottom - this.ActualHeight;
            };
            this.TbMessage.Text = message;
            this.TbSatisfy.Text = decrible;
            Function_Name = functionName;

            FunctionType = functionType;
            // Kept for Stop, which invokes it after the window closes; null means nothing extra
            // runs.
            CloseApp = action;

            Show();
        }

        public SatisfactionPopupWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Slides Left from the work-area width to the right edge minus the window width, e.g. a
        /// 1920-wide work area at 0 and a 300-wide window move from 1920 to 1620 in 300 ms; HoldEnd
        /// keeps Left at 1620 afterwards.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //动画进入
            DoubleAnimation animation = new DoubleAnimation()
            {
                From = SystemParameters.WorkArea.Width,
                To = SystemParameters.WorkArea.Right - this.ActualWidth,
                Duration = new Duration(TimeSpan.FromMilliseconds(300)),
                EasingFunction = new PowerEase
                {
                    EasingMode = EasingMode.EaseInOut
                },
                FillBehavior = FillBehavior.HoldEnd,
            };

            //动画完成动作
            animation.Completed += (a, b) =>
            {
                // The auto-close countdown begins only once the window is fully in view.
                if (!closing)
                    StartCloseTimer();
            };

            //启动动画
            this.BeginAnimation(Window.LeftProperty, animation, HandoffBehavior.Compose);
        }

        private void ImgClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Closing by hand counts like an answer: the default flag makes Stop write the
            // do-not-ask-again key.
            Stop();
        }

        /// <summary>
        /// 开始关闭定时器
        /// </summary>
        public void StartCloseTimer()
        {
            timer = new DispatcherTimer();
            // Three seconds without hovering before the popup dismisses itself.
            timer.Interval = TimeSpan.FromSeconds(3);
            timer.Tick += TimerTick;
            timer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Timing out passes false, so no registry key is written and the prompt can appear
            // again for this function.
            Stop(false);
        }

        private void Stop(bool flag = true)
        {
            closing = true;
            if (timer != null)
            {
                // Detaching the handler keeps a later tick from running Stop a second time while
                // the exit animation plays.
                timer.Tick -= TimerTick;
                //关闭定时器
                timer.Stop();
                timer = null;
            }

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
                #region 不再提醒
                // Only the close image and the two answer handlers arrive here with flag true.
                if (flag)
                {
                    // Function types not listed here write no key.
                    switch (FunctionType)
                    {
                        case Enums.FunctionType.ImageCompression:
                            UserConfigureHelper.SetRegistryKey("imgCompress_firstScoring", true);
                            break;
                        case Enums.FunctionType.FileCompression:
                            UserConfigureHelper.SetRegistryKey("compress_firstScoring", true);
                            break;
                        case Enums.FunctionType.FileUnzip:
                            UserConfigureHelper.SetRegistryKey("unzip_firstScoring", true);
                            break;
                        case Enums.FunctionType.VideoCompression:
                            UserConfigureHelper.SetRegistryKey("videoCompress_firstScoring", true);
                            break;
                        case Enums.FunctionType.PdfCompress:
                            UserConfigureHelper.SetRegistryKey("pdfCompress_firstScoring", true);
                            break;
                        case Enums.FunctionType.WordCompress:
                            UserConfigureHelper.SetRegistryKey("wordCompress_firstScoring", true);
                            break;
                        case Enums.FunctionType.PptCompress:
                            UserConfigureHelper.SetRegistryKey("pptCompress_firstScoring", true);
                            break;
                    }
                }
                #endregion
                // The window is closed first, so CloseApp runs after this popup is gone.
                this.Close();
                this.CloseApp?.Invoke();
            };

            //启动动画
            this.BeginAnimation(Window.LeftProperty, animation, HandoffBehavior.Compose);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Pausing keeps the popup open while the pointer is over it; leaving starts the
            // countdown again.
            timer?.Stop();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            timer?.Start();
        }

        //满意
        private async void ImgGood_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //满意度上报
            SendToZenveTor.ReportSatisfactionSurvey("true", this.Function_Name, Help.SettingService.Instance.IsVip);

            // Stop only starts the exit animation, so the rating dialog below opens while the
            // popup is still sliding out.
            this.Stop();

            // Only these four platforms get the rating dialog; on any other platform a positive
            // answer is only reported.
            switch (UserAccountHelper.CurrentPlatform)
            {
                case EasyPay.Enums.DataServicesPlatform.EvritraCN:
                case EasyPay.Enums.DataServicesPlatform.LYAPP:
                case EasyPay.Enums.DataServicesPlatform.LYAPP_OEM:
                case EasyPay.Enums.DataServicesPlatform.LSP:

                    //弹出评分组件
                    var result = await DialogExtension.GetResultAsync<bool>(Dialog.Show<EvritraEvaluationView>("Main"));
                    break;
            }
        }

        //不满意
        private async void ImgBad_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //满意度上报
            SendToZenveTor.ReportSatisfactionSurvey("false", this.Function_Name, Help.SettingService.Instance.IsVip);

            // Stop runs with flag true, so a negative answer also suppresses future prompts for
            // this function.
            this.Stop();

            //弹出反馈框
            var re = await DialogExtension.GetResultAsync<bool>(
                Dialog.Show<UnsatisfiedView>("Main").Initialize<ViewModel.UnsatisfiedViewModel>(model =>
                {
                    model.FunctionName = FunctionType.ToString();
                }));
        }
    }
}
