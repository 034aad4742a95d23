// Stand-in for the EasyPay account/payment layer's data types (the account and pay service code
// is not in this repository): only the members the view models use.
namespace EasyPay
{
    public enum Platform
    {
        win32,
        uwp,
    }

    public enum LoginStatus
    {
        Loading,
        Suc,
        Fail,
        // Names the program's other parts use for the same three states.
        Success = Suc,
        Succeed = Suc,
        LoggedIn = Suc,
        LoginSuccess = Suc,
        LoginSuccessed = Suc,
        LoginFailed = Fail,
        Out = Fail,
        Wait = Loading,
        Untreated = Loading,
    }

    public enum PrivilegeStatus
    {
        Loading,
        Suc,
        Fail,
    }

    public enum LoginType
    {
        Wechat,
        ALI,
    }

    public class UserInfo
    {
        public bool IsVIP { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// End of the VIP time as date text.
        /// </summary>
        public string ExpiredDate { get; set; }
    }

    public enum UserAccountType
    {
        None,
        Microsoft,
    }

    /// <summary>
    /// One priced offer from the store. Price is the price text without a currency sign.
    /// </summary>
    public class PrivilegeItem
    {
        public string Key { get; set; }

        public string Title { get; set; }

        public string Price { get; set; }

        public double DigitalPrice { get; set; }

        public string Unit { get; set; }

        public int? VIPType { get; set; }
    }

    public class PayResult
    {
        public bool IsSuccess { get; set; }

        /// <summary>
        /// On success, the payment link that the QR dialog encodes.
        /// </summary>
        public string SuccessMessage { get; set; }

        public string PurchaseOrder { get; set; }
    }
}
