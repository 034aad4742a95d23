// The account's ShowPurchaseView and UseNewDiscountCoupon (EasyPay's account layer, whose stand-in
// is in stubs/EasyPay): they open this project's purchase window, which the stand-in below this
// project cannot reach, so they are written here as extensions of the account.
using System.Diagnostics;
using EasyPay.View;

namespace EasyPay
{
    public static class PurchaseView
    {
        /// <summary>
        /// Opens the VIP purchase window; source names the place it was opened from. Opened from an
        /// activity, the window buys its recommended offer at once.
        /// </summary>
        public static void ShowPurchaseView(this BaseUserAccount account, bool fromActivity = false, string source = null)
        {
            Trace.WriteLine($"[EasyPay] purchase view from {source ?? "unknown"} (activity: {fromActivity})");
            var window = new BuyVIPWindow();
            window.ViewModel.IsRightNowBuy = fromActivity;
            window.Show();
        }

        /// <summary>
        /// The new-user coupon is used at purchase, so this opens the purchase window.
        /// </summary>
        public static void UseNewDiscountCoupon(this BaseUserAccount account)
        {
            account.ShowPurchaseView(true, "new_discount_coupon");
        }
    }
}
