// Stand-in for EasyPay.Utils.UserConfigureHelper (EasyPay's own helper, not in this repository),
// written from its callers: named user settings kept as values of the current user's registry key
// HKEY_CURRENT_USER\Software\<program name>. Values are written as text; a value that is missing or
// cannot be read gives null.
using System;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;

namespace EasyPay.Utils
{
    public static class UserConfigureHelper
    {
        private static string KeyPath => "Software\\" + (Assembly.GetEntryAssembly()?.GetName().Name ?? "EasyPay");

        public static object GetRegistryKeyValue(string name)
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(KeyPath))
                {
                    return key?.GetValue(name);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"[EasyPay] reading setting {name} failed: {ex.Message}");
                return null;
            }
        }

        public static void SetRegistryKey(string name, object value)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
                {
                    key.SetValue(name, value?.ToString() ?? string.Empty);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"[EasyPay] writing setting {name} failed: {ex.Message}");
            }
        }
    }
}
