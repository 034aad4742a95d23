/*
 * Refreshes a signed-in email user from the server by exchanging the stored access token for fresh
 * account data. A null user or a failed server reply raises LoginException, with the reply's
 * source content as the message. On success a new User object is built and returned, and the
 * passed-in user is only read.
 */
using Torlavex.AppBase.Account.Helpers;
using Torlavex.AppBase.Account.Impls;
using Torlavex.Models.App;
using Torlavex.Server;
using Torlavex.Server.Models;
using System;
using System.Threading.Tasks;

namespace Torlavex.AppBase.Account
{
    /// <summary>
    /// 邮箱账户
    /// </summary>
    public class EmailAccount : CustomLoginAccount
    {
        public override async Task<User> UpdateUserAsync(User user)
        {
            if (user == null)
            {
                throw new LoginException("User not logged in!");
            }

            var res = await ServerApiHelper.G_LoginByAccessToken(new G_LoginByTokenParams()
            {
                AccessToken = user.Token
            }, AppManager.Current.ServerAppConfig);

            if (!res.IsOk)
            {
                throw new LoginException(res.SourceContent);
            }

            User newUser = UserHelper.ApiGUserInfo2AccountUser(res.Data);
            // LoginId keeps the Id of the user passed in, not the Id found in the refreshed data.
            newUser.LoginId = user.Id;
            newUser.AccountType = AccountType.Email;
            newUser.AccountTypeImage = string.Empty;
            newUser.Tag = null;

            return newUser;
        }
    }
}
