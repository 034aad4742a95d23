/*
 * Code-behind for the code-entry window, which sends a verification code as soon as it loads. The
 * caller must set a VerifyYourCodeWindowViewModel as DataContext before showing it; with any other
 * DataContext, no code is sent.
 */
using Torlavex.AppBase.Account.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Torlavex.AppBase.Account.Views
{
    /// <summary>
    /// VerifyYourIdentityWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VerifyYourIdentityWindow : Window
    {
        public VerifyYourIdentityWindow()
        {
            InitializeComponent();
            // 向重置密码的邮箱发送验证码
            this.Loaded += VerifyYourIdentityWindow_Loaded;
        }

        private void VerifyYourIdentityWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is VerifyYourCodeWindowViewModel vm)
            {
                vm.SendVerifyCodeCommand.Execute(null);
            }
        }
    }
}
