/*
 * Code-behind for the modal waiting dialog; InitializeComponent loads the XAML, whose text binds
 * to Message.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torlavex.AppBase.Pay.Views
{
    /// <summary>
    /// WaitingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WaitingWindow : Window
    {
        public WaitingWindow()
        {
            InitializeComponent();
        }
    }
}
