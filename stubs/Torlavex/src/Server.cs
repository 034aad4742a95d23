/*
 * Stand-in for the maker's shared base library (Torlavex), outside code that is not served here.
 * The maker's account server is a sign-in service that is not here: every call is refused.
 */
namespace Torlavex.Server.Models
{
    public class ServerAppConfig
    {
        public string Package { get; set; }
        public string ApiKey { get; set; }
    }

    public class G_LoginByTokenParams
    {
        public string AccessToken { get; set; }
    }

    public class LoginByEmailParams
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }

    public class G_ResetPasswordParams
    {
        public string Email { get; set; }
        public string Code { get; set; }
        public string NewPassword { get; set; }
    }

    public class G_SendVerifyCodeParams
    {
        public string Email { get; set; }
        public string ProductName { get; set; }
    }

    public class ApiGUserInfo
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string Token { get; set; }
        public bool IsVip { get; set; }
    }
}

namespace Torlavex.Server
{
    using System.Threading.Tasks;
    using Torlavex.Server.Models;

    public class ApiResult<T>
    {
        public bool IsOk { get; set; }
        public string Message { get; set; }
        public string SourceContent { get; set; }
        public T Data { get; set; }
    }

    public static class ServerApiHelper
    {
        private const string Refused = "The account server is not available.";

        private static Task<ApiResult<T>> Refuse<T>()
            => Task.FromResult(new ApiResult<T> { IsOk = false, Message = Refused, SourceContent = Refused });

        public static Task<ApiResult<ApiGUserInfo>> G_LoginByAccessToken(G_LoginByTokenParams p, ServerAppConfig config) => Refuse<ApiGUserInfo>();

        public static Task<ApiResult<ApiGUserInfo>> G_LoginByEmailAsync(LoginByEmailParams p, ServerAppConfig config) => Refuse<ApiGUserInfo>();

        public static Task<ApiResult<object>> G_ResetPassword(G_ResetPasswordParams p, ServerAppConfig config) => Refuse<object>();

        public static Task<ApiResult<object>> G_SendVerifyCode(G_SendVerifyCodeParams p, ServerAppConfig config) => Refuse<object>();
    }
}
