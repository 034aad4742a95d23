/*
 * Code-behind for the reset-password window: it builds its own ResetPasswordWindowViewModel,
 * passing itself so the view model can close it or set its dialog result, and it puts focus on the
 * email box whenever the window is activated. The typed new password is handed to the view model.
 */
using Torlavex.AppBase.Account.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Torlavex.AppBase.Account.Views
{
    /// <summary>
    /// ResetPasswordWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ResetPasswordWindow : Window
    {
        public ResetPasswordWindow()
        {
            InitializeComponent();
            this.DataContext = new ResetPasswordWindowViewModel(this);
            this.Activated += ForgetPasswordWindow_Activated;
        }

        private void ForgetPasswordWindow_Activated(object sender, EventArgs e)
        {
            this.emailTextBox.Focus();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // A password box's text can't be bound, so the new password is handed on here.
            ((ResetPasswordWindowViewModel)this.DataContext).NewPassword = ((PasswordBox)sender).Password;
        }
    }
}
