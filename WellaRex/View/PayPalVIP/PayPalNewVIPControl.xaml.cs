/*
 * Code-behind for a membership-upgrade purchase window. The constructor only loads its XAML and
 * adds no behaviour in code.
 */
using HandyControl.Data;

using WellaRex.UpgradeVersion.Utils;
using WellaRex.UpgradeVersion.Pay;

using System.Windows;

namespace WellaRex.View.PayPalVIP
{
    /// <summary>
    /// PayPalNewVIPControl.xaml 的交互逻辑
    /// </summary>
    public partial class PayPalNewVIPControl : Window
    {
        public PayPalNewVIPControl()
        {
            InitializeComponent();
        }
    }
}
