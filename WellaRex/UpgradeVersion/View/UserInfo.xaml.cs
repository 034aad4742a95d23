/*
 * Code-behind for a user info window whose button closes the window and opens the VIP or purchase
 * view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torlavex.AppBase;
using Torlavex.Common.Helpers;
using Newtonsoft.Json;

using WellaRex.Common.Helper;
using WellaRex.Help;
using WellaRex.UpgradeVersion;


namespace WellaRex.UpgradeVersion.View
{
    /// <summary>
    /// UserInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UserInfo : Window
    {
        public UserInfo()
        {
            InitializeComponent();
        }
        private void TbAboutUs_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // The window is already closed here, and with no window passed, ShowVipView uses the
            // main window as owner.
            UserAccountHelper.ShowVipView("首页进入");
        }
    }
}
