/*
 * Stand-in for the maker's shared base library (Torlavex), outside code that is not served here.
 * Plain records the app's account, product and order code passes around.
 */
using System;
using System.Collections.Generic;

namespace Torlavex.Models.App
{
    public delegate void InitFunction<T>(T options);

    public enum AccountType { None, Email, Google, Microsoft }

    public enum PayType { None, MicrosoftStore, BrowserComposite }

    public enum PayState { Unpaid, Paid, Failed, Cancelled }

    /// <summary>Logged is the name some of the app's screens use for LoggedIn; both are one state.</summary>
    public enum LoginState { LoggedOut, LoggingIn, LoggedIn, Logged = LoggedIn }

    /// <summary>Where the app is published. Mic and Microsoft are the names some of the app's
    /// screens use for the Microsoft Store; all three are one platform.</summary>
    public enum PublishPlatform { None, MicrosoftStore, GooglePlay, Microsoft = MicrosoftStore, Mic = MicrosoftStore }

    public class User
    {
        public string Id { get; set; }
        public string LoginId { get; set; }
        public string Account { get; set; }
        public string Token { get; set; }
        public bool IsVip { get; set; }
        public AccountType AccountType { get; set; }
        public string AccountTypeImage { get; set; }
        public object Tag { get; set; }
    }

    public class PlatformConfig
    {
        public string Platform { get; set; }
        public string PlatformId { get; set; }
    }

    public class ProductInfo
    {
        public string Id { get; set; }
        public int BuyCount { get; set; }
        public string Name { get; set; }
        public string OrgName { get; set; }
        public decimal Price { get; set; }
        public decimal OrgPrice { get; set; }
        public bool Recommended { get; set; }
        public string Unit { get; set; }
        public string FormattedPrice { get; set; }
        public string Symbol { get; set; }
        public string PurchasingType { get; set; }
        public int PurchaseLength { get; set; }
        public List<PlatformConfig> PlatformConfigs { get; set; } = new List<PlatformConfig>();
    }

    public class OrderInfo
    {
        public string OutTradeNo { get; set; }
        public ProductInfo Product { get; set; }
        public PayType PayType { get; set; }
    }

    public class AppInfo
    {
        public string AppIcon { get; set; }
        public string AppName { get; set; }
        public string Version { get; set; }
        public string Package { get; set; }
        public PublishPlatform Platform { get; set; }
        public string TorlavexApiKey { get; set; }
        public DateTime FirstInstall { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
