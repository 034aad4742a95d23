/*
 * Tells whether the user is outside mainland China, from this machine's own settings: the
 * Windows region and the local time zone. Either one pointing at China counts as domestic.
 */
using System;
using System.Globalization;

namespace WellaRex.Common.Helper
{
    public static class RegionCheck
    {
        /// <summary>
        /// 是否国际区域
        /// </summary>
        public static bool IsInternationalArea()
        {
            if (RegionInfo.CurrentRegion.TwoLetterISORegionName == "CN")
            {
                return false;
            }
            string zone = TimeZoneInfo.Local.Id;
            return zone != "China Standard Time" && zone != "Asia/Shanghai";
        }
    }
}
