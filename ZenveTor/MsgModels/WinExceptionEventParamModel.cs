/*
 * JSON event parameters for an exception event: the source that failed and its error message text,
 * written under source and errorMsg.
 */
using Newtonsoft.Json;

namespace ZenveTor.MsgModels
{
    public class WinExceptionEventParamModel : IEventParamModel
    {
        /// <summary>
        /// 功能名称
        /// </summary>
        [JsonProperty("source")]
        public string Source { get; set; }
        [JsonProperty("errorMsg")]
        public string ErrorMsg { get; set; }
    }
}
