// Stand-ins for EasyPay's uninstall-offer and VIP-renewal purchase dialogs (their XAML and the pay
// service are outside code, not in this repository): each shows the offer in SelectedPrivilegeItem
// with a buy button and a close button. Buying goes through the account's Purchase, which answers
// unpaid, so the dialog result stays false.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using EasyPay.ViewModel;

namespace EasyPay.View
{
    public class UninstallPurchaseView : UserControl
    {
        public UninstallPurchaseView()
        {
            DataContext = new UninstallPurchaseViewModel();
            Content = PurchaseDialogContent.Build();
        }
    }

    public class VIPRenewalPurchaseView : UserControl
    {
        public VIPRenewalPurchaseView()
        {
            DataContext = new VIPRenewalPurchaseViewModel();
            Content = PurchaseDialogContent.Build();
        }
    }

    internal static class PurchaseDialogContent
    {
        public static UIElement Build()
        {
            var panel = new StackPanel { Margin = new Thickness(20), Background = System.Windows.Media.Brushes.White };
            var title = new TextBlock();
            title.SetBinding(TextBlock.TextProperty, new Binding("SelectedPrivilegeItem.Title"));
            var price = new TextBlock { Margin = new Thickness(0, 5, 0, 5) };
            price.SetBinding(TextBlock.TextProperty, new Binding("SelectedPrivilegeItem.Price"));
            var message = new TextBlock { Margin = new Thickness(0, 0, 0, 10) };
            message.SetBinding(TextBlock.TextProperty, new Binding("Message"));
            var buy = new Button { Content = "Buy", Margin = new Thickness(0, 0, 0, 5) };
            buy.SetBinding(Button.CommandProperty, new Binding("BuyCommand"));
            var close = new Button { Content = "Close" };
            close.SetBinding(Button.CommandProperty, new Binding("CloseCommand"));
            panel.Children.Add(title);
            panel.Children.Add(price);
            panel.Children.Add(message);
            panel.Children.Add(buy);
            panel.Children.Add(close);
            return panel;
        }
    }
}
