/*
 * Code-behind for the rating panel user control. The constructor just loads the XAML layout, with
 * no extra logic.
 */
using WellaRex.UpgradeVersion.Pay;
using WellaRex.UpgradeVersion.Utils;

using System.Windows;
using System.Windows.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// UserScoreControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserScoreControl : UserControl
    {
        public UserScoreControl()
        {
            InitializeComponent();
        }
    }
}
