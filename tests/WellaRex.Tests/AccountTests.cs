using System.Threading.Tasks;
using Torlavex.AppBase.Account;
using Torlavex.Models.App;
using Xunit;

namespace WellaRex.Tests
{
    public class AccountTests
    {
        [Fact]
        public async Task EmailUserRefreshFailsWithoutUserOrAcceptedToken()
        {
            var account = new EmailAccount();
            await Assert.ThrowsAsync<LoginException>(() => account.UpdateUserAsync(null));
            // The account server refuses the token, so the user is not refreshed into a VIP.
            await Assert.ThrowsAsync<LoginException>(() => account.UpdateUserAsync(new User { Id = "1", Token = "t" }));
        }
    }
}
