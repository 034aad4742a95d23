/*
 * Code-behind for the preferences page. The constructor only loads the XAML, which holds the
 * layout and bindings.
 */
using System.Windows;
using System.Windows.Controls;
using WellaRex.Common.Helper;

namespace WellaRex.View
{
    /// <summary>
    /// PreferencesView.xaml 的交互逻辑
    /// </summary>
    public partial class PreferencesView : UserControl
    {
        public PreferencesView()
        {
            InitializeComponent();
        }
    }
}
