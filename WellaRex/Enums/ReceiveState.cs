/*
 * Progress of a receive step, from not started, which is the default, through success or failure.
 */
namespace WellaRex.Enums
{
    public enum ReceiveState
    {
        /// <summary>
        /// 未开始
        /// </summary>
        None,
        Receiving,
        Success,
        Fail,
    }
}
