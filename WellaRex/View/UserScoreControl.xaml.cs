/*
 * Code-behind that only loads the control's markup and holds no logic of its own.
 */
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
