// Stand-in for EasyPay's NationUserAccount (the account of the national channels, with the LY
// sign-in; the account and store services are outside code, not served here). The LY sign-in
// refuses like every sign-in here.
using System.Diagnostics;
using System.Threading.Tasks;

namespace EasyPay
{
    public class NationUserAccount : BaseUserAccount
    {
        public Task LYDefaultUserLoginAsync(bool showLoading, bool silent)
        {
            return UserLoginAsync();
        }

        /// <summary>
        /// Notes the offer the uninstall dialog shows; the uninstall service is not here.
        /// </summary>
        public void SetUninstallDynamic(PrivilegeItem item)
        {
            Trace.WriteLine($"[EasyPay] uninstall offer: {item?.Key ?? "none"}");
        }
    }
}
