/*
 * Defines the JSON envelope sent with an event: user, app, device, session and geo data, plus an
 * event name, an event time and an event-specific parameter object. Newtonsoft.Json writes each
 * property under the key in its JsonProperty attribute, so renaming a C# property leaves the wire
 * format alone but editing an attribute string changes it. Setters marked internal let only code
 * in this assembly fill those fields, and Newtonsoft can still set them on deserialization because
 * the properties carry JsonProperty. The nested classes group related fields into the userInfo,
 * appInfo, deviceInfo and geoInfo sub-objects.
 */
using Newtonsoft.Json;

namespace ZenveTor.MsgModels
{
    /// <summary>
    /// With JsonObject and default opt-out member handling, every public property is serialized;
    /// here each one also carries JsonProperty, so none falls back to its C# name.
    /// </summary>
    [JsonObject]
    public class ZenveTorParamModel
    {
        /// <summary>
        /// Top-level user ID, kept separate from the loginId key inside userInfo.
        /// </summary>
        [JsonProperty("userId")]
        public string UserID { get; internal set; }

        /// <summary>
        /// Public setter, unlike most envelope fields, so code outside the assembly can attach or
        /// replace the user info block.
        /// </summary>
        [JsonProperty("userInfo")]
        public UserInfoModel UserInfo { get; set; }

        /// <summary>
        /// Getter-only from outside the assembly, yet the nested AppInfoModel has public setters,
        /// so its fields can still be edited once an instance exists.
        /// </summary>
        [JsonProperty("appInfo")]
        public AppInfoModel AppInfo { get; internal set; }

        /// <summary>
        /// Current channel name, distinct from AppInfo.FirstActiveChannelName, which holds the
        /// channel of first install.
        /// </summary>
        [JsonProperty("channelName")]
        public string ChannelName { get; set; }
        /// <summary>
        /// Every field of DeviceInfoModel has an internal setter, so only code in this assembly can
        /// fill the device block.
        /// </summary>
        [JsonProperty("deviceInfo")]
        public DeviceInfoModel DeviceInfo { get; internal set; }

        [JsonProperty("sessionId")]
        public string SessionID { get; internal set; }

        /// <summary>
        /// Name of the event; the object in eventParam is one of the IEventParamModel classes, such
        /// as PageEventParamModel or PurchaseEventParamModel.
        /// </summary>
        [JsonProperty("eventName")]
        public string EventName { get; internal set; }

        [JsonProperty("eventTime")]
        public long EventTime { get; internal set; }

        /// <summary>
        /// Declared as the interface, but Newtonsoft serializes the runtime object, so the concrete
        /// class's own keys (for example pageUrl or purchase_amount) appear nested under
        /// eventParam; the public setter lets callers supply any implementation.
        /// </summary>
        [JsonProperty("eventParam")]
        public IEventParamModel EventParam { get; set; }

        /// <summary>
        /// Location block whose coordinates are strings, not numbers, so they are written as JSON
        /// strings.
        /// </summary>
        [JsonProperty("geoInfo")]
        public GeoInfoModel GeoInfo { get; internal set; }

        /// <summary>
        /// 用户信息模型
        /// </summary>
        public class UserInfoModel
        {
            [JsonProperty("loginId")]
            public string LoginID { get;}

            /// <summary>
            /// 用户IP地址
            /// </summary>
            [JsonProperty("userIp")]
            public string UserIP { get; set; }

            /// <summary>
            /// 会员时长（vip_duration:1周|1个月|3个月|1年）
            /// </summary>
            [JsonProperty("vip_duration")]
            public string VIPDuration { get; }
            /// <summary>
            /// 会员权限集合（vip_functions:A|B|C）
            /// </summary>
            [JsonProperty("vip_functions")]
            public string VIPFunctions { get; set; }

            /// <summary>
            /// Boolean VIP flag, written as JSON true or false alongside the pipe-separated
            /// vip_duration and vip_functions strings.
            /// </summary>
            [JsonProperty("isVip")]
            public bool IsVip { get; set; }
            
        }

        /// <summary>
        /// App identity sub-object whose JSON keys differ from the property names: AppName is
        /// written as appBundle and AppVersionName as appVersion.
        /// </summary>
        public class AppInfoModel
        {
            [JsonProperty("appBundle")]
            public string AppName { get; set; }
            [JsonProperty("appVersion")]
            public string AppVersionName { get; set; }

            /// <summary>
            /// The version code is held as a string, so it is sent as a JSON string rather than a
            /// number.
            /// </summary>
            [JsonProperty("appVersionCode")]
            public string AppVersionCode { get; set; }

            /// <summary>
            /// 安装来源
            /// </summary>
            [JsonProperty("installSource")]
            public string InstallSource { get; set; }

            /// <summary>
            /// 首次安装渠道
            /// </summary>
            [JsonProperty("firstActiveChannelName")]
            public string FirstActiveChannelName { get; set; }

            /// <summary>
            /// 是否正版
            /// </summary>
            [JsonProperty("isGenuine")]
            public bool IsGenuine { get; set; }

            /// <summary>
            /// 文件数字签名
            /// </summary>
            [JsonProperty("signMd5")]
            public string SignMd5 { get; set; }
        }


        /// <summary>
        /// Device sub-object; its first_install and last_update keys match those in
        /// WMLaunchEventParamModel, and both hold long values.
        /// </summary>
        public class DeviceInfoModel
        {
            /// <summary>
            /// 设备唯一ID
            /// </summary>
            [JsonProperty("deviceId")]
            public string DeviceID { get; internal set; }
            #region 设备硬件标识

            /// <summary>
            /// 系统匿名设备号
            /// </summary>
            [JsonProperty("oaid")]
            public string OAID { get; internal set; }

            /// <summary>
            /// UWP的电脑属性码
            /// </summary>
            [JsonProperty("wmDeviceId")]
            public string WMDeviceID { get; internal set; }
            #endregion
            /// <summary>
            /// 设备类型
            /// </summary>
            [JsonProperty("category")]
            public string Category { get; internal set; }

            /// <summary>
            /// 操作系统
            /// </summary>
            [JsonProperty("os")]
            public string OS { get; internal set; }

            /// <summary>
            /// 版本号
            /// </summary>
            [JsonProperty("osVersion")]
            public string OSVersion { get; internal set; }

            /// <summary>
            /// 操作系统语言
            /// </summary>
            [JsonProperty("language")]
            public string Language { get; internal set; }

            /// <summary>
            /// 设备厂商
            /// </summary>
            [JsonProperty("deviceBrand")]
            public string DeviceBrand { get; internal set; }

            /// <summary>
            /// 设备型号（AMD Ryzen 5 3400G，枣红色）
            /// </summary>
            [JsonProperty("deviceModels")]
            public string DeviceModels { get; internal set; }

            /// <summary>
            /// 物理内存
            /// </summary>
            [JsonProperty("physicalMemory")]
            public string PhysicalMemory { get; internal set; }

            /// <summary>
            /// 屏幕高度
            /// </summary>
            [JsonProperty("screenHeight")]
            public int ScreenHeight { get; internal set; }

            /// <summary>
            /// 屏幕宽度
            /// </summary>
            [JsonProperty("screenWidth")]
            public int ScreenWidth { get; internal set; }

            /// <summary>
            /// 屏幕分辨率
            /// </summary>
            [JsonProperty("screen")]
            public string ScreenResolution { get; internal set; }

            /// <summary>
            /// 首次安装时间string ，1686750539386
            /// </summary>
            [JsonProperty("first_install")]
            public long FirstInstall { get; internal set; }

            /// <summary>
            /// 最近更新时间14315150627733
            /// </summary>
            [JsonProperty("last_update")]
            public long LastUpdate { get; internal set; }
        }

        /// <summary>
        /// 地理数据模型
        /// </summary>
        public class GeoInfoModel
        {
            /// <summary>
            /// 时区
            /// </summary>
            [JsonProperty("zone")]
            public string Zone { get; internal set; }
            /// <summary>
            /// 国家
            /// </summary>
            [JsonProperty("country")]
            public string Country { get; internal set; }
            /// <summary>
            /// 省份
            /// </summary>
            [JsonProperty("provice")]
            public string Provice { get; internal set; }
            /// <summary>
            /// 城市
            /// </summary>
            [JsonProperty("city")]
            public string City { get; internal set; }
            /// <summary>
            /// 街道地址
            /// </summary>
            [JsonProperty("street")]
            public string Street { get; internal set; }
            /// <summary>
            /// 经度
            /// </summary>
            [JsonProperty("longitude")]
            public string Longitude { get; internal set; }
            /// <summary>
            /// 纬度
            /// </summary>
            [JsonProperty("latitude")]
            public string Latitude { get; internal set; }
        }
    }
}
