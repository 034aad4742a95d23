/*
 * Named user settings kept as text values under HKEY_CURRENT_USER\Software\<program name>, or a
 * sub key of it. GetValue gives the default when a value is missing or does not convert.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using Microsoft.Win32;

namespace WellaRex.Common.Helper
{
    public static class RegistryHelper
    {
        private static string KeyPath(string subKey)
        {
            string path = "Software\\" + Assembly.GetExecutingAssembly().GetName().Name;
            return string.IsNullOrEmpty(subKey) ? path : path + "\\" + subKey;
        }

        public static T GetValue<T>(string name, T defaultValue = default, string subKey = "")
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(KeyPath(subKey)))
                {
                    object value = key?.GetValue(name);
                    if (value == null)
                    {
                        return defaultValue;
                    }
                    return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"reading setting {name} failed: {ex.Message}");
                return defaultValue;
            }
        }

        public static void SetValue<T>(string name, T value, string subKey = "")
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(KeyPath(subKey)))
                {
                    key.SetValue(name, Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"writing setting {name} failed: {ex.Message}");
            }
        }
    }
}
