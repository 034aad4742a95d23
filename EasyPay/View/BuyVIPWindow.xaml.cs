using System.ComponentModel;
using System.Windows;
using EasyPay.ViewModel;

namespace EasyPay.View
{
    /// <summary>
    /// VIP purchase window. Its grid hosts the "BuyVIP" dialogs (sign-in, QR payment, leave offer)
    /// of its BuyVIPViewModel, which closes it through CloseAction.
    /// </summary>
    public partial class BuyVIPWindow : Window
    {
        private bool closedByViewModel;

        public BuyVIPViewModel ViewModel => (BuyVIPViewModel)DataContext;

        public BuyVIPWindow()
        {
            InitializeComponent();
            ViewModel.CloseAction = () =>
            {
                closedByViewModel = true;
                Close();
            };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.LoadCommand.Execute(null);
        }

        /// <summary>
        /// The title bar's close button closes through the view model too, which may offer the
        /// leave dialog first.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!closedByViewModel)
            {
                e.Cancel = true;
                ViewModel.CloseCommand.Execute(null);
            }
        }
    }
}
