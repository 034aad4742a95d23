// Stand-in for the EasyPay user account (the account, store and pay services are outside code,
// not served here). Sign-in always refuses, the price list cannot be loaded and every purchase
// answers unpaid, so the user stays a guest without VIP. ShowPurchaseView and UseNewDiscountCoupon
// open the EasyPay project's purchase window, so they are in EasyPay/PurchaseView.cs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace EasyPay
{
    public class BaseUserAccount
    {
        private Func<LoginType> win32PayType = () => LoginType.Wechat;

        public Platform CurrentPlatform { get; set; } = Platform.win32;

        public UserInfo User { get; private set; } = new UserInfo();

        /// <summary>
        /// The LY (national channel) account; null while nobody is signed in there.
        /// </summary>
        public UserInfo LYAccount { get; private set; }

        public UserAccountType AccountType { get; private set; } = UserAccountType.None;

        public LoginStatus CurrentLoginStatus { get; private set; } = LoginStatus.Fail;

        public PrivilegeStatus CurrentLPrivilegeStatus { get; private set; } = PrivilegeStatus.Fail;

        public List<PrivilegeItem> Privileges { get; private set; } = new List<PrivilegeItem>();

        public event Action<LoginStatus> CurrentLoginStatusChanged;

        public event Action<PrivilegeStatus> CurrentPrivilegeStatusChanged;

        /// <summary>
        /// Amount, currency, VIP type, pay channel, order number and whether it was paid.
        /// </summary>
        public event Action<int, string, int, string, string, bool> VipPurchased;

        public event Action RefreshVipState;

        public event Action ContactUs;

        /// <summary>
        /// Loads the price list, or the given item IDs. No store answers here, so the status ends
        /// as Fail with an empty list.
        /// </summary>
        public Task GetAllPrivilegeItem(string[] itemIds = null)
        {
            SetPrivilegeStatus(PrivilegeStatus.Loading);
            Privileges = new List<PrivilegeItem>();
            SetPrivilegeStatus(PrivilegeStatus.Fail);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sign-in is refused: the status ends as Fail and the user stays a guest.
        /// </summary>
        public Task UserLoginAsync()
        {
            SetLoginStatus(LoginStatus.Loading);
            User = new UserInfo();
            SetLoginStatus(LoginStatus.Fail);
            return Task.CompletedTask;
        }

        public Task DefaultUserLoginAsync(bool showLoading)
        {
            return UserLoginAsync();
        }

        /// <summary>
        /// Loads the offer with the given ID; null when the store does not list it.
        /// </summary>
        public async Task<PrivilegeItem> GetSpecifyIdPrivilegeItem(string id)
        {
            await GetAllPrivilegeItem(new[] { id });
            return Privileges.FirstOrDefault(p => p.Key == id);
        }

        /// <summary>
        /// Sign-in is refused (see UserLoginAsync).
        /// </summary>
        public void ShowLoginView()
        {
            UserLoginAsync();
        }

        public void ShowVipInfo()
        {
            Trace.WriteLine($"[EasyPay] VIP info: {(User?.IsVIP == true ? "VIP until " + User.ExpiredDate : "no VIP")}");
        }

        public void SetWin32PayType(Func<LoginType> payType)
        {
            win32PayType = payType ?? win32PayType;
        }

        /// <summary>
        /// The store answers unpaid.
        /// </summary>
        public Task<PayResult> Purchase(PrivilegeItem privilege)
        {
            return Task.FromResult(new PayResult { IsSuccess = false });
        }

        public void NotifyPurchased(int amount, string currency, int vipType, string payChannel, string purchaseOrder, bool isSuccess)
        {
            Trace.WriteLine($"[EasyPay] purchase {(isSuccess ? "paid" : "not paid")}: {amount} {currency}, VIP type {vipType}, {payChannel}, order {purchaseOrder}");
            VipPurchased?.Invoke(amount, currency, vipType, payChannel, purchaseOrder, isSuccess);
        }

        private void SetLoginStatus(LoginStatus status)
        {
            CurrentLoginStatus = status;
            CurrentLoginStatusChanged?.Invoke(status);
        }

        private void SetPrivilegeStatus(PrivilegeStatus status)
        {
            CurrentLPrivilegeStatus = status;
            CurrentPrivilegeStatusChanged?.Invoke(status);
        }
    }
}
