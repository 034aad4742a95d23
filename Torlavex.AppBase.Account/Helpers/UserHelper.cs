/*
 * Maps the account server's user record onto the app's user.
 */
using Torlavex.Models.App;
using Torlavex.Server.Models;

namespace Torlavex.AppBase.Account.Helpers
{
    public static class UserHelper
    {
        public static User ApiGUserInfo2AccountUser(ApiGUserInfo info)
        {
            return new User
            {
                Id = info.Id,
                Account = info.Email,
                Token = info.Token,
                IsVip = info.IsVip
            };
        }
    }
}
