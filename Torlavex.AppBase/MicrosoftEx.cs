/*
 * Extension methods that connect Windows-store sign-in and Windows-store payment to the app's
 * account and payment managers.
 */
using Torlavex.AppBase.Account;
using Torlavex.AppBase.Microsoft;
using Torlavex.AppBase.Payment;
using Torlavex.AppBase.Shared;
using Torlavex.Models.App;
using System.Windows;

namespace Torlavex.AppBase
{
    public static class MicrosoftEx
    {
        public static void RegisterMicrosoftAccount(this IAccountManager accountManager)
        {
            // The key is the enum name, the same string UseMicrosoftAccount selects.
            accountManager.RegisterAccount(AccountType.Microsoft.ToString(), new MicrosoftAccount());
        }

        public static void UseMicrosoftAccount(this IAccountManager accountManager)
        {
            accountManager.SetCurrentAccount(AccountType.Microsoft.ToString());
        }

        public static void RegisterMicrosoftPay(this IPaymentManager paymentManager)
        {
            // Binds the pay and product-repository interfaces to the store implementations in the
            // app's container.
            AppManager.Current.Ioc.RegisterSingle<IPay, MicrosoftPay>();
            AppManager.Current.Ioc.Register<IProductRepository, MicrosoftProductRepository>();
        }
    }
}
