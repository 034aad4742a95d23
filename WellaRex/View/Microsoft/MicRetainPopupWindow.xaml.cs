/*
 * Code-behind for a membership retention popup window. The constructor just loads the XAML layout
 * and adds no logic of its own.
 */
using WellaRex.UpgradeVersion.Until;
using WellaRex.UpgradeVersion.Utils;

using System.Windows;
using System.Windows.Controls;


namespace WellaRex.View.Microsoft
{
    /// <summary>
    /// MicRetainPopupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MicRetainPopupWindow : Window
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MicRetainPopupWindow()
        {
            InitializeComponent();
        }
    }
}
