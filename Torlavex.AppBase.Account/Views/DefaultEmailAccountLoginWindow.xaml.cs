/*
 * Code-behind for the default email login window: each time the window becomes active, keyboard
 * focus moves to the email box, including when it is reactivated after the reset-password dialog
 * closes. The typed password is handed to the view model as it changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Torlavex.AppBase.Account.Views
{
    /// <summary>
    /// DefaultEmailAccountLoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DefaultEmailAccountLoginWindow : Window
    {
        public DefaultEmailAccountLoginWindow()
        {
            InitializeComponent();
            this.Activated += EmailLoginWindow_Activated;
        }

        private void EmailLoginWindow_Activated(object sender, EventArgs e)
        {
            this.emailTextBox.Focus();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // A password box's text can't be bound, so it is handed to the view model here.
            if (this.DataContext is ViewModels.DefaultEmailAccountLoginWindowViewModel vm)
            {
                vm.Password = ((PasswordBox)sender).Password;
            }
        }
    }
}
