/*
 * Signs in as the first Windows user who is both locally authenticated and a local user, and maps
 * that user's properties onto the app's user record. Refreshing the user repeats the same lookup,
 * and logging out does nothing.
 */
using Torlavex.AppBase.Account.Impls;
using Torlavex.Models.App;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Windows.System;
using User = Torlavex.Models.App.User;

namespace Torlavex.AppBase
{
    class MicrosoftAccount : AccountBase
    {
        private Windows.System.User _msUser;

        /// <summary>
        /// Get-only with no initializer and no constructor here, so it stays false.
        /// </summary>
        public override bool IsKeepLogin { get; }

        public override async Task<User> LoginAsync(Window parentWindow = null)
        {
            var users = await Windows.System.User.FindAllAsync();

            // Overwritten on every call, including with null when no user matches.
            _msUser = users.FirstOrDefault(m => m.AuthenticationStatus == UserAuthenticationStatus.LocallyAuthenticated && m.Type == UserType.LocalUser);

            if (_msUser == null)
            {
                return null;
            }
            return new User
            {
                Id = await _msUser.GetPropertyAsync(KnownUserProperties.AccountName) as string,
                Account = await _msUser.GetPropertyAsync(KnownUserProperties.DisplayName) as string
            };
        }

        public override async Task<User> UpdateUserAsync(User user)
        {
            return await LoginAsync();
        }

        public override Task LogoutAsync()
        {
            return Task.CompletedTask;
        }
    }
}
