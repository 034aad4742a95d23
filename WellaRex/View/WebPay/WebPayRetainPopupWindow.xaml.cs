/*
 * Code-behind for a membership retention popup window. Its constructor only loads the XAML layout
 * and adds no logic of its own.
 */
using WellaRex.UpgradeVersion.Until;
using WellaRex.UpgradeVersion.Utils;

using System.Windows;
using System.Windows.Controls;


namespace WellaRex.View.WebPay
{
    /// <summary>
    /// WebPayRetainPopupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WebPayRetainPopupWindow : Window
    {
        public WebPayRetainPopupWindow()
        {
            InitializeComponent();
        }
    }
}
