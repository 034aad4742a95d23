/*
 * Code-behind for the file-association settings page. It only loads its XAML, which holds the
 * layout and bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// FileAssociationSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class FileAssociationSettingView : UserControl
    {
        public FileAssociationSettingView()
        {
            InitializeComponent();
        }
    }
}
