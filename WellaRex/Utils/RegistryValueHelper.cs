/*
 * Typed readers and a writer over UserConfigureHelper's stored values. Each reader parses the
 * stored value's text and returns a fallback instead of throwing.
 */
using EasyPay.Utils;
using System;

namespace WellaRex.Utils
{
    /// <summary>
    /// 注册表辅助类
    /// </summary>
    public class RegistryValueHelper 
    {
        /// <summary>
        /// 获取int型的数据，其他返回0
        /// </summary>
        /// <param name="key"></param>
        public static int GetIntKeyValue(string key)
        {
            // A missing value gives null, so TryParse fails and 0 is returned; a missing key and a
            // stored 0 read the same, and "3.5" also gives 0.
            if (int.TryParse(UserConfigureHelper.GetRegistryKeyValue(key)?.ToString(), out var vaule))
            {
                return vaule;
            }
            return 0;
        }

        /// <summary>
        /// 获取datetime
        /// </summary>
        /// <param name="key"></param>
        public static DateTime? GetDateTimeKeyValue(string key)
        {
            // DateTime.TryParse uses the current culture, so text written under another culture
            // may not parse and yields null.
            if (DateTime.TryParse(UserConfigureHelper.GetRegistryKeyValue(key)?.ToString(), out var vaule))
            {
                return vaule;
            }
            return null;
        }

        /// <summary>
        ///设置值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SetKeyValue(string key,string value)
        {
            UserConfigureHelper.SetRegistryKey(key, value);
        }
    }
}
