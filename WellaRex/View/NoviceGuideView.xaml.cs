/*
 * First-use guide that plays an animated GIF and closes itself when playback ends. The constructor
 * picks the GIF: the Microsoft Store build in a UWP environment gets a zh-CN or en-US clip based
 * on UI culture, and every other build gets the general guide clip.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using XamlAnimatedGif;

namespace WellaRex.View
{
    /// <summary>
    /// NoviceGuideView.xaml 的交互逻辑
    /// </summary>
    public partial class NoviceGuideView : UserControl
    {
        public bool IsMircosoft
        {
            get => Common.AppInfo.Current.Platform == Torlavex.Models.App.PublishPlatform.Microsoft && UpgradeVersion.Tool.EnvironmentHelper.IsUWPEnvironment;
        }
        public NoviceGuideView()
        {
            InitializeComponent();
            if (IsMircosoft)
            {
                if (Common.AppInfo.Current.UICulture_Name== "zh-CN")
                {
                    // Only the exact name zh-CN matches here. Any other culture, such as zh-TW,
                    // falls back to the en-US clip.
                    AnimationBehavior.SetSourceUri(ImgAnimate, new Uri("/Image/zh-CN.gif", UriKind.Relative));
                }
                else
                {
                    AnimationBehavior.SetSourceUri(ImgAnimate, new Uri("/Image/en-US.gif", UriKind.Relative));
                }
            }
            else
            {
                AnimationBehavior.SetSourceUri(ImgAnimate, new Uri("/Image/NoviceGuideGif.gif", UriKind.Relative));
            }
        }

        private void ImgAnimate_AnimationCompleted(DependencyObject d, AnimationCompletedEventArgs e)
        {
            // Closing goes through the close button's command, so the end of the animation acts
            // like a click. Nothing happens if no command is bound.
            btnClose.Command?.Execute(null);
        }
    }
}
