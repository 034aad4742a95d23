/*
 * Registers the email account with an account manager and lets it be made the current account.
 * RegisterEmailAccount fills an options object with default window and view-model types and lets
 * the caller override them. It then registers a new EmailAccount under the text of
 * AccountType.Email and hands the chosen types to CustomAccountEx.Init. UseEmailAccount selects
 * that same key, so registration must come first.
 */
using Torlavex.AppBase.Account.Views;
using Torlavex.AppBase.Account.ViewModels;
using Torlavex.Models.App;
using System;

namespace Torlavex.AppBase.Account
{
    /// <summary>
    /// 邮箱账户拓展类
    /// </summary>
    public static class EmailAccountEx
    {
        /// <summary>
        /// 注册邮箱账户
        /// </summary>
        /// <param name="accountManager"></param>
        /// <param name="initFunc"></param>
        public static void RegisterEmailAccount(this IAccountManager accountManager, InitFunction<EmailLoginWindowOptions> initFunc = null)
        {
            EmailLoginWindowOptions options = new EmailLoginWindowOptions();

            if (initFunc != null)
            {
                // The callback runs before registration, so any types it sets are the ones passed
                // on below.
                initFunc(options);
            }

            EmailAccount emailAccount = new EmailAccount();
            accountManager.RegisterAccount($"{AccountType.Email}", emailAccount);

            CustomAccountEx.Init(emailAccount, (o1) =>
            {
                o1.WindowType = options.WindowType;
                o1.VmType = options.VmType;
            });

        }

        /// <summary>
        /// 使用邮箱账户
        /// </summary>
        /// <param name="accountManager"></param>
        public static void UseEmailAccount(this IAccountManager accountManager)
        {
            accountManager.SetCurrentAccount(AccountType.Email.ToString());
        }

    }

    public class EmailLoginWindowOptions
    {
        public Type WindowType { get; set; } = typeof(DefaultEmailAccountLoginWindow);
        public Type VmType { get; set; } = typeof(DefaultEmailAccountLoginWindowViewModel);
    }
}
