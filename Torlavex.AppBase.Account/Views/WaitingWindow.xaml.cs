/*
 * Code-behind for the Google sign-in waiting window; creating its view model starts the Google
 * login at once.
 */
using Torlavex.AppBase.Account.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Torlavex.AppBase.Account.Views
{
    /// <summary>
    /// WaitingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WaitingWindow : Window
    {
        public WaitingWindow()
        {
            InitializeComponent();
            DataContext = new WaitingWindowViewModel(this);
        }
    }
}
