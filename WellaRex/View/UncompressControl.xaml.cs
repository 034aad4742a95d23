/*
 * Code-behind for a Border-based extraction options control whose constructor only loads its XAML
 * layout.
 */
using WellaRex.UpgradeVersion.Utils;

using System.Windows.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// UncompressControl.xaml 的交互逻辑
    /// </summary>
    public partial class UncompressControl : Border
    {
        public UncompressControl()
        {
            InitializeComponent();
        }
    }
}
