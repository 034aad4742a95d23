/*
 * Buys an order's product through the Windows store purchase dialog, using the product's store id.
 * On success it starts a user refresh without waiting, sends a payment analytics event built from
 * the order's product, marks the order as a store payment and reports it paid to the order
 * manager. Any other outcome is only logged.
 */
using Torlavex.Analysis;
using Torlavex.Analysis.Models;
using Torlavex.AppBase.Account;
using Torlavex.AppBase.Payment;
using Torlavex.AppBase.Shared;
using Torlavex.Models.App;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Windows.ApplicationModel.Store.Preview.InstallControl;
using Windows.Services.Store;

namespace Torlavex.AppBase.Microsoft
{
    public class MicrosoftPay : PayBase
    {
        public override string PayIcon => "";

        public override string PayName => "微软支付";

        public override Color? BrandColor => default;

        public MicrosoftPay(IOrderManager orderManager) : base(orderManager)
        {

        }

        public override async Task ExecutePaymentAsync(OrderInfo orderInfo, Window parentWindow = null)
        {
            StoreContext storeContext = MicrosoftStoreHelper.GetDefaultStoreContext();

            // The product's store-platform config supplies the store id passed to the purchase
            // request.
            StorePurchaseResult result = await storeContext.RequestPurchaseAsync(orderInfo.Product.PlatformConfigs.FirstOrDefault(x => x.Platform == PayType.MicrosoftStore.ToString()).PlatformId);


            // Success needs both a Succeeded status and no extended error. Statuses such as
            // AlreadyPurchased or NotPurchased take the logging branch.
            if (result.Status == StorePurchaseStatus.Succeeded && result.ExtendedError == null)
            {
                // The task is discarded, so marking the order paid does not wait for the account
                // refresh.
                _ = AccountManagerEx.TryUpdateUserAsync(AppManager.Current.Account);
                AppManager.Current.Analysis.SendOrderPayEvent(new OrderPayEventParams()
                {
                    PurchaseLength = orderInfo.Product.PurchaseLength,
                    PurchasingType = orderInfo.Product.PurchasingType,
                    Amount = orderInfo.Product.Price,
                    Unit = orderInfo.Product.Unit,
                    Platform = AppManager.Current.AppInfo.Platform,
                    OrderId = orderInfo.OutTradeNo,
                    State = true,
                    Times = orderInfo.Product.BuyCount,
                    InstallTime = AppManager.Current.AppInfo.FirstInstall,
                    LastUpdateTime = AppManager.Current.AppInfo.LastUpdate
                });
                // Set before the status event is raised, so listeners see the store payment type.
                orderInfo.PayType = PayType.MicrosoftStore;
                _orderManager.OnOrderStatusChanged(new OrderStatusArgs()
                {
                    State = PayState.Paid,
                    OrderInfo = orderInfo
                });
            }
            else
            {
                Common.TorlavexDev.Logger.Error($"Ms收银台错误：{result.ExtendedError}", nameof(ExecutePaymentAsync));
            }

        }
    }
}
