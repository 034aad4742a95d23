// Stand-in for the EasyPay user account (the account, store and pay services are outside code,
// not served here). Sign-in always refuses, the price list cannot be loaded and every purchase
// answers unpaid, so the user stays a guest without VIP.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace EasyPay
{
    public class BaseUserAccount
    {
        private Func<LoginType> win32PayType = () => LoginType.Wechat;

        public Platform CurrentPlatform { get; set; } = Platform.win32;

        public UserInfo User { get; private set; } = new UserInfo();

        public LoginStatus CurrentLoginStatus { get; private set; } = LoginStatus.Fail;

        public PrivilegeStatus CurrentLPrivilegeStatus { get; private set; } = PrivilegeStatus.Fail;

        public List<PrivilegeItem> Privileges { get; private set; } = new List<PrivilegeItem>();

        public event Action<LoginStatus> CurrentLoginStatusChanged;

        public event Action<PrivilegeStatus> CurrentPrivilegeStatusChanged;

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
