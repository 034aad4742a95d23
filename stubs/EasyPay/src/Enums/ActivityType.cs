// Stand-in for EasyPay.Enums.ActivityType (part of EasyPay's account layer, not in this
// repository): the sales activity whose countdown CountdownHelper reports.
namespace EasyPay.Enums
{
    public enum ActivityType
    {
        None,
        TenCoupon,
        LoopCountdown,
        AndroidVIP,
    }
}
