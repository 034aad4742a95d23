// Stand-in for EasyPay.Utils.EvritraStoreHelp (EasyPay's own helper, not in this repository),
// written from its callers: they open the Evritra app store through its "leashop:" link, so the
// store counts as installed when that link scheme is registered on this machine.
using System;
using Microsoft.Win32;

namespace EasyPay.Utils
{
    public static class EvritraStoreHelp
    {
        public static bool IsInstallStore()
        {
            try
            {
                using (var key = Registry.ClassesRoot.OpenSubKey("leashop"))
                {
                    return key?.GetValue("URL Protocol") != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
