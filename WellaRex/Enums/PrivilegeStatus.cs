/*
 * Three states of a privilege check: Loading, which is 0 and the default, then success and
 * failure.
 */
namespace WellaRex.Enums
{
    public enum PrivilegeStatus
    {
        /// <summary>
        /// 加载中
        /// </summary>
        Loading,
        /// <summary>
        /// 成功
        /// </summary>
        Suc,
        /// <summary>
        /// 失败
        /// </summary>
        Fail,
    }
}
