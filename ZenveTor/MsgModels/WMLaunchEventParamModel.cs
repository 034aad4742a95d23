/*
 * JSON event parameters for a launch event: first launch, first install and last update as long
 * values, plus the wareNewUser string flag, each written under its JsonProperty key.
 */
using Newtonsoft.Json;

namespace ZenveTor.MsgModels
{
    public class WMLaunchEventParamModel : IEventParamModel
    {
        [JsonProperty("first_launch")]
        public long FirstLauch { get; internal set; }
        [JsonProperty("first_install")]
        public long FirstInstall { get; internal set; }
        [JsonProperty("last_update")]
        public long LastUpdate { get; internal set; }
        [JsonProperty("wareNewUser")]
        public string WareNewUser { get; internal set; }
    }
}
