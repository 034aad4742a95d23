/*
 * Code-behind for a membership-upgrade purchase window. The constructor only loads its XAML and
 * adds no behaviour in code.
 */
using HandyControl.Data;

using WellaRex.UpgradeVersion.Pay;
using WellaRex.UpgradeVersion.Utils;

using System.Windows;


namespace WellaRex.View.WebPay
{
    /// <summary>
    /// WebPayNewVIPControl.xaml 的交互逻辑
    /// </summary>
    public partial class WebPayNewVIPControl : Window
    {

        public WebPayNewVIPControl()
        {
            InitializeComponent();

        }
    }
}
