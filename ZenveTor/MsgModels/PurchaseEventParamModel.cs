using Newtonsoft.Json;

namespace ZenveTor.MsgModels
{
    /// <summary>
    /// Purchase payload. PurchaseCategory is declared here but no property uses it, so it never
    /// appears in the JSON from this class.
    /// </summary>
    public class PurchaseEventParamModel : IEventParamModel
    {
        /// <summary>
        /// 产品购买类型
        /// </summary>
        public enum PurchaseCategory
        {
            /// <summary>
            /// 1周
            /// </summary>
            one_week,
            /// <summary>
            /// 1月
            /// </summary>
            one_month,
            /// <summary>
            /// 3月
            /// </summary>
            three_month,
            /// <summary>
            /// 1年
            /// </summary>
            one_year,
            /// <summary>
            /// 永久
            /// </summary>
            permanent,
            /// <summary>
            /// Spelled as shown; if the enum is ever serialized by name this exact text is sent.
            /// </summary>
            unknow
        }

        /// <summary>
        /// 实际购买价格
        /// </summary>
        [JsonProperty("purchase_amount")]
        public int PurchaseAmount { get; set; }
        /// <summary>
        /// 产品时长
        /// </summary>
        [JsonProperty("purchase_length")]
        public string PurchaseLength { get; set; }
        /// <summary>
        /// 产品时间单位
        /// </summary>
        [JsonProperty("purchase_unit")]
        public string PurchaseUnit { get; set; }
        /// <summary>
        /// 此次使用优惠券价格
        /// </summary>
        [JsonProperty("purchase_discount")]
        public double PurchaseDiscount { get; set; }
        /// <summary>
        /// Vip订单购买次数
        /// </summary>
        [JsonProperty("purchase_times")]
        public int PurchaseTime { get; set; }

        /// <summary>
        /// 购买状态 pending,completed,failed
        /// </summary>
        [JsonProperty("purchase_state")]
        public string PurchaseState { get; set; }

        /// <summary>
        /// 购买来源 tao_bao,wx_mini
        /// </summary>
        [JsonProperty("purchase_source")]
        public string PurchaseSource { get; set; }

        /// <summary>
        /// 购买方式 alipay、wechat、card 
        /// </summary>
        [JsonProperty("purchase_mode")]
        public string PurchaseMode { get; set; }

        /// <summary>
        /// 购买类型 first_buy、activity_buy、renewal 
        /// </summary>
        [JsonProperty("purchase_type")]
        public string PurchaseType { get; set; }
        /// <summary>
        /// App订单ID
        /// </summary>
        [JsonProperty("purchase_order")]
        public string PurchaseOrder { get; set; }
        /// <summary>
        /// 兑换卡原始订单ID，如果是淘宝订单，则为淘宝订单号
        /// </summary>
        [JsonProperty("purchase_origin_order")]
        public string PurchaseOriginOrder { get; set; }

        /// <summary>
        ///【新增】本次购买绑定设备 第一次安装的时间
        /// </summary>
        [JsonProperty("install_time")]
        public long InstallTime { get; set; }

        /// <summary>
        ///  【新增】本次购买绑定设备 最后一次更新的时间
        /// </summary>
        [JsonProperty("last_update_time")]
        public long LastUpdateTime { get; set; }

        /// <summary>
        ///【新增】首次购买/新用户标记"true":购买App的新用户限时折扣/"false"则是点击1元网赚用户的4月份新用户活动购买
        /// </summary>
        [JsonProperty("wareNewUser")]
        public string WareNewUser { get; set; }



    }

}
