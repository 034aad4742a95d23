/*
 * The running promotion whose countdown CountdownHelper drives; None when there is none.
 */
namespace WellaRex.UpgradeVersion.Until.Enums
{
    public enum ActivityType
    {
        None,
        TenCoupon,
        LoopCountdown
    }
}
