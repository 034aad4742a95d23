/*
 * Code-behind for the user settings control. The constructor only loads the XAML layout and adds
 * no behaviour in code.
 */
using WellaRex.UpgradeVersion.Pay;
using WellaRex.UpgradeVersion.Utils;

using System.Windows;
using System.Windows.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// UserSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class UserSettingsView : UserControl
    {
        public UserSettingsView()
        {
            InitializeComponent();

        }
    }
}
