// Stand-in for EasyPay's purchase web view (the web store page and its pay service are outside
// code, not served here): a window that loads the price list through the account, lists the offers
// it got (none, as no store answers) and can only be closed. Nothing can be bought in it.
using System.Windows;
using System.Windows.Controls;

namespace EasyPay.WebView
{
    public class PurchaseWebView : Window
    {
        public PurchaseWebView(BaseUserAccount account)
        {
            Title = "VIP";
            Width = 360;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var panel = new StackPanel { Margin = new Thickness(20) };
            var offers = new ItemsControl { DisplayMemberPath = nameof(PrivilegeItem.Title) };
            var state = new TextBlock { Text = "Loading the price list...", Margin = new Thickness(0, 0, 0, 10) };
            var close = new Button { Content = "Close" };
            close.Click += (s, e) => Close();
            panel.Children.Add(state);
            panel.Children.Add(offers);
            panel.Children.Add(close);
            Content = panel;

            Loaded += async (s, e) =>
            {
                await account.GetAllPrivilegeItem();
                offers.ItemsSource = account.Privileges;
                state.Text = account.Privileges.Count == 0 ? "The store is not available; nothing can be bought." : "Offers:";
            };
        }
    }
}
