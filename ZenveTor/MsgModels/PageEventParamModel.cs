/*
 * JSON event parameters for a page visit, carrying the page URL under the key pageUrl.
 */
using Newtonsoft.Json;

namespace ZenveTor.MsgModels
{
    public class PageEventParamModel : IEventParamModel
    {
        /// <summary>
        /// 访问页面URL
        /// </summary>
        [JsonProperty("pageUrl")]
        public string PageURL { get; internal set; }
    }
}
