/*
 * Border-based prompt shown when leaving. When its checkbox raises Checked, the handler copies the
 * box's IsChecked value into the shared UserAccountHelper.IsDisplayAdvertisement setting.
 */
using System.Windows;
using System.Windows.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// LeaveWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LeaveWindow : Border
    {
        public LeaveWindow()
        {
            InitializeComponent();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox checkBox = sender as System.Windows.Controls.CheckBox;
            WellaRex.UpgradeVersion.UserAccountHelper.IsDisplayAdvertisement = (bool)checkBox.IsChecked;
        }
    }
}
