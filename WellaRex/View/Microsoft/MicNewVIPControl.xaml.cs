/*
 * Code-behind for a membership-upgrade purchase window. The constructor only loads the XAML layout
 * and adds no code behaviour of its own.
 */
using HandyControl.Data;

using WellaRex.UpgradeVersion.Pay;
using WellaRex.UpgradeVersion.Utils;

using System.Windows;


namespace WellaRex.View.Microsoft
{
    /// <summary>
    /// MicNewVIPControl.xaml 的交互逻辑
    /// </summary>
    public partial class MicNewVIPControl : Window
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MicNewVIPControl()
        {
            InitializeComponent();
        }
    }
}
