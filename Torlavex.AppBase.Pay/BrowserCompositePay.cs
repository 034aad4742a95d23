/*
 * Opens the hosted payment page in the browser for an order and keeps a modal waiting dialog open
 * until the order manager reports a status change. ExecutePaymentAsync builds the dialog and its
 * view model, starts the browser launch, then blocks in ShowDialog. The status-change handler
 * subscribed in the constructor closes that dialog, which lets ShowDialog return.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Torlavex.AppBase.Pay.Views;
using Torlavex.AppBase.Pay.ViewModels;
using Torlavex.UI;
using Torlavex.UI.Common;
using Torlavex.UI.Mvvm;

namespace Torlavex.AppBase.Pay
{
    public class BrowserCompositePay: PayBase
    {
        public override string PayIcon =>string.Empty;
        public override string PayName => "L_Pay_BrowserComposite";
        public override Color? BrandColor => null;
        /// <summary>
        /// Shared with the status handler, which closes whichever dialog is tracked here; only the
        /// most recent dialog is tracked.
        /// </summary>
        private Window? _waitingWindow;
        private WaitingWindowViewModel? _waitingWindowViewModel;
        private const string _payUrl = "https://www.payments.example/pay";

        /// <summary>
        /// Sent as the payway query parameter; when it is null, the interpolation leaves the value
        /// empty, giving payway=.
        /// </summary>
        public string? DefaultPayWay { get; set; }
        
        public BrowserCompositePay(IOrderManager orderManager):base(orderManager)
        {
            _orderManager.OrderStatusChangedEvent += OrderManager_OrderStatusChangedEvent;
        }

        public override async Task ExecutePaymentAsync(OrderInfo orderInfo, Window? parentWindow = null)
        {
            // A dialog left open by an earlier call is closed before a new one replaces it.
            if (_waitingWindow != null)
            {
                _waitingWindow.Close();
                _waitingWindowViewModel = null;
            }
            _waitingWindow = new WaitingWindow();
            _waitingWindowViewModel = new WaitingWindowViewModel();
            _waitingWindow.DataContext = _waitingWindowViewModel;
            if (parentWindow != null)
            {
                _waitingWindow.Owner = parentWindow;
            }
            // Started before ShowDialog, because ShowDialog blocks until the dialog closes; the
            // dialog text is then updated through RunOnUI.
            var window = _waitingWindow;
            var payTask = GotoBrowserPayAsync(orderInfo);
            _ = payTask.ContinueWith(_ => UIEx.RunOnUI(() => window.Close()), TaskContinuationOptions.OnlyOnFaulted);
            _waitingWindow.ShowDialog();
            if (payTask.IsFaulted)
            {
                await payTask;
            }
            await Task.CompletedTask;
        }

        private async Task GotoBrowserPayAsync(OrderInfo orderInfo)
        {
            UIEx.RunOnUI(()=>
            {
                _waitingWindowViewModel.Message = ResourceReader.GetString("GeneratingPaymentLink");
            });
            // For OutTradeNo A1 and DefaultPayWay card, this ends in
            // ?outTradeNo=A1&package=<package>&language=<code>&payway=card.
            var url = $"{_payUrl}?outTradeNo={orderInfo.OutTradeNo}&package={AppManager.Current.ServerAppConfig.Package}&language={RegionHelper.PrintCountryISO2Code()}&payway={DefaultPayWay}";
            var p = new ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true
            };
            Process.Start(p);
            UIEx.RunOnUI(()=>
            {
                _waitingWindowViewModel.Message = ResourceReader.GetString("CompletePaymentInBrowser");
            });
            // Hands the order to the order manager's status queries; the status change that
            // follows closes the dialog.
            await _orderManager.AddOrderToQueryOrderStatusStack(orderInfo);
        }

        /// <summary>
        /// Closes the current dialog on any status change; the event arguments are not checked.
        /// </summary>
        private void OrderManager_OrderStatusChangedEvent(object? sender, OrderStatusArgs e)
        {
            if (_waitingWindow != null)
            {
                UIEx.RunOnUI(()=>
                {
                    _waitingWindowViewModel = null;
                    _waitingWindow.Close();
                });
            }
        }

    }
    public static class BrowserCompositePayEx
    {
        public static void RegisterBrowserCompositePay(this IPaymentManager mgr, string defaultPayWay = "stripe")
        {
            AppManager.Current.Ioc.RegisterSingle<IPay, BrowserCompositePay>();
            ((BrowserCompositePay)AppManager.Current.Ioc.Resolve<IPay>()).DefaultPayWay = defaultPayWay;
            AppManager.Current.Ioc.Register<IProductRepository, DefaultProductRepository>();
        }
    }
}
