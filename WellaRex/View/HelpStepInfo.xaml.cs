/*
 * Help-step control that exposes two flags for its markup. One tells whether the app is the
 * Microsoft Store build running in a UWP environment, and the other whether the UI culture is
 * exactly zh-CN.
 */
using System.Windows;
using System.Windows.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// HelpStepInfo.xaml 的交互逻辑
    /// </summary>
    public partial class HelpStepInfo : UserControl
    {
        public HelpStepInfo()
        {
            InitializeComponent();
        }
        public bool IsMicrosoftStore
        {
            get => Common.AppInfo.Current.Platform == Torlavex.Models.App.PublishPlatform.Microsoft && UpgradeVersion.Tool.EnvironmentHelper.IsUWPEnvironment;
        }
        public bool IsMicrosoftChina
        {
            get => Common.AppInfo.Current.UICulture_Name == "zh-CN";
        }
    }
}
