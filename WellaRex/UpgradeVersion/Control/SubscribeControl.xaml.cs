/*
 * User control with no logic of its own. Its content and behaviour come entirely from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace WellaRex.UpgradeVersion.Control
{
    /// <summary>
    /// SubscribeControl.xaml 的交互逻辑
    /// </summary>
    public partial class SubscribeControl : UserControl
    {
        public SubscribeControl()
        {
            InitializeComponent();
        }
    }
}
