/*
 * Password prompt window that, after loading its XAML, subscribes the Loaded handler of its
 * WindowViewModelBase data context to the window's Loaded event.
 */
using System.Windows;
using System.Windows.Controls;
using HandyControl.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// PasswordDialog.xaml 的交互逻辑
    /// </summary>
    public partial class PasswordDialog : System.Windows.Window
    {
        public PasswordDialog()
        {
            InitializeComponent();
            Loaded += ((UpgradeVersion.Until.WindowViewModelBase)this.DataContext).Loaded;
        }
    }
}
