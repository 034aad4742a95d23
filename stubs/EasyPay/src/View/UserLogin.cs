// Stand-in for EasyPay's sign-in view (the sign-in service is outside code, not served here): it
// says sign-in is not available and can only be closed.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using EasyPay.ViewModel;

namespace EasyPay.View
{
    public class UserLogin : UserControl
    {
        public UserLogin()
        {
            DataContext = new UserLoginViewModel();
            Background = System.Windows.Media.Brushes.White;
            Padding = new Thickness(20);

            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = "Sign-in is not available.", Margin = new Thickness(0, 0, 0, 10) });
            var close = new Button { Content = "Close" };
            close.SetBinding(Button.CommandProperty, new Binding(nameof(UserLoginViewModel.CloseCommand)));
            panel.Children.Add(close);
            Content = panel;
        }
    }
}
