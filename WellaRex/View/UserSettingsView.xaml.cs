/*
 * Code-behind that only loads the settings view's markup and holds no logic of its own.
 */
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
