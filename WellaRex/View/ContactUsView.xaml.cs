/*
 * Shows the contact panel with a NormalClosableViewModel as its data context. It hides the refund
 * section unless the current platform is GooglePlay or Play.
 */
using Windows.ApplicationModel;
using System.Windows;
using System.Windows.Controls;

using WellaRex.ViewModel;
using EasyPay;

namespace WellaRex.View
{
    /// <summary>
    /// 联系我们窗口
    /// </summary>
    public partial class ContactUsView : UserControl
    {
        public ContactUsView()
        {
            InitializeComponent();
            DataContext = new NormalClosableViewModel();
        }

        // refund
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded event. This code only collapses the refund panel and never
            // makes it visible again.
            if(UserAccountHelper.CurrentPlatform != EasyPay.Enums.DataServicesPlatform.GooglePlay && UserAccountHelper.CurrentPlatform != EasyPay.Enums.DataServicesPlatform.Play)
            {
                refund.Visibility = Visibility.Collapsed;
            }
            
        }
    }
}
