/*
 * Code-behind for a Border-based password dialog that only loads its markup. Its content and
 * behavior come from the XAML and its bindings.
 */
using System.Windows;
using System.Windows.Controls;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using WellaRex.ViewModel;

namespace WellaRex.View
{
    /// <summary>
    /// DocumentPasswordDialog.xaml 的交互逻辑
    /// </summary>
    public partial class DocumentPasswordDialog : Border
    {
        public DocumentPasswordDialog()
        {
            InitializeComponent();
        }
    }
}
