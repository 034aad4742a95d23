namespace WellaRex.Help
{
    using Newtonsoft.Json;

    /// <summary>
    /// 产品信息对象
    /// </summary>
    public class ProductInformationModel
    {
        /// <summary>
        /// 显示名称
        /// </summary>
        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// 描述信息
        /// </summary>
        [JsonProperty("Description")]
        public string Description { get; set; }
    }
}
