/*
 * Code-behind for the default email login window: each time the window becomes active, keyboard
 * focus moves to the email box, including when it is reactivated after the reset-password dialog
 * closes.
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
    }
}
