// Plain view of the retention dialog (its XAML is not in this repository): shows the
// offer price and the stay / leave buttons of a LeaveViewModel.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using EasyPay.ViewModel;

namespace EasyPay.View
{
    public class LeaveWindow : Border
    {
        public LeaveWindow()
        {
            DataContext = new LeaveViewModel();
            Background = System.Windows.Media.Brushes.White;
            Padding = new Thickness(20);

            var panel = new StackPanel();
            var price = new TextBlock { Margin = new Thickness(0, 0, 0, 10) };
            price.SetBinding(TextBlock.TextProperty, new Binding(nameof(LeaveViewModel.DiscountPrice)));
            panel.Children.Add(price);

            var stay = new Button { Content = "Stay", Margin = new Thickness(0, 0, 0, 5) };
            stay.SetBinding(Button.CommandProperty, new Binding(nameof(LeaveViewModel.StayCommand)));
            panel.Children.Add(stay);

            var leave = new Button { Content = "Leave" };
            leave.SetBinding(Button.CommandProperty, new Binding(nameof(LeaveViewModel.LeaveCommand)));
            panel.Children.Add(leave);

            Child = panel;
        }
    }
}
