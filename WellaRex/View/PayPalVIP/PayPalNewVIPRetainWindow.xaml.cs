/*
 * Code-behind for a membership-upgrade retention window. Its constructor only loads the XAML
 * layout and adds no logic of its own.
 */
using WellaRex.UpgradeVersion.Until;
using WellaRex.UpgradeVersion.Utils;
using WellaRex.UpgradeVersion.Pay;

using System.Windows;
using System.Windows.Controls;
namespace WellaRex.View.PayPalVIP
{
    /// <summary>
    /// PayPalNewVIPRetainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PayPalNewVIPRetainWindow : Window
    {
        public PayPalNewVIPRetainWindow()
        {
            InitializeComponent();
        }
    }
}
