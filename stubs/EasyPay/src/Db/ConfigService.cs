// Stand-in for EasyPay.Db's account settings store (part of EasyPay's account layer, not in this
// repository): the way the user last signed in. No sign-in succeeds here, so nothing stores one.
namespace EasyPay.Db
{
    public enum LoginWay
    {
        None,
        LY,
    }

    public class ConfigService
    {
        public LoginWay CurrentLoginWay { get; set; } = LoginWay.None;
    }
}
