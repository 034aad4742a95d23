/*
 * Code-behind for the feedback form user control. Its constructor only loads the XAML layout and
 * adds no logic of its own.
 */
using WellaRex.UpgradeVersion.Model;
using WellaRex.UpgradeVersion.Until;
using WellaRex.UpgradeVersion.Utils;

using System.Windows.Controls;

using UserControl = System.Windows.Controls.UserControl;

namespace WellaRex.View
{
    /// <summary>
    /// UnsatisfiedView.xaml 的交互逻辑
    /// </summary>
    public partial class UnsatisfiedView : UserControl
    {
        public UnsatisfiedView()
        {
            InitializeComponent();
        }
    }
}
