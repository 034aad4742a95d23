/*
 * Initializes a Border-based compression options panel from its XAML layout.
 */
using WellaRex.Help;
using System.Windows;
using System.Windows.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// CompressControl.xaml 的交互逻辑
    /// </summary>
    public partial class CompressControl : Border
    {
        public CompressControl()
        {
            InitializeComponent();
        }
    }
}
