/*
 * Code-behind for a membership-upgrade retention window. Its constructor only loads the XAML
 * layout and adds no logic, event handling or state of its own.
 */
using WellaRex.UpgradeVersion.Until;
using WellaRex.UpgradeVersion.Utils;
using WellaRex.UpgradeVersion.Pay;

using System.Windows;
using System.Windows.Controls;


namespace WellaRex.View.Microsoft
{
    /// <summary>
    /// MicNewVIPRetainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MicNewVIPRetainWindow : Window
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MicNewVIPRetainWindow()
        {
            InitializeComponent();
        }
    }
}
