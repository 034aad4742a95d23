/*
 * Wraps the international-area check so that any failure reads as false.
 */
using WellaRex.Common.Helper;
using System;

namespace WellaRex.UpgradeVersion.Tool
{
    public class SafeRegionCheck
    {
        /// <summary>
        /// Returns the RegionCheck.IsInternationalArea() result, and any exception thrown in the
        /// block yields false.
        /// </summary>
        public static bool IsInternational()
        {
            try
            {
                if (RegionCheck.IsInternationalArea())
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
