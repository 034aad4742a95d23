/*
 * Tells whether a non-VIP user is inside an open VIP-feature trial. The trial is the one the
 * rating dialog grants (UserScoreViewModel writes Trial_vip_expiration_time four hours ahead once
 * a rating is confirmed); it is open until that time passes. Without a stored time there is no
 * trial, and the callers fall back to their own free-use count or the purchase view.
 */
using System;
using WellaRex.Utils;

namespace WellaRex.Help
{
    public static class FeatureTrialHelp
    {
        /// <summary>
        /// True while the stored trial expiry lies in the future. A missing or unreadable value
        /// gives false.
        /// </summary>
        public static bool IsCanTrial()
        {
            DateTime? expiration = RegistryValueHelper.GetDateTimeKeyValue(UseConfigure.TrialVipExpirationTime);
            return expiration.HasValue && DateTime.Now < expiration.Value;
        }
    }
}
