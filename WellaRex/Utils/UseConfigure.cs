/*
 * String constants used as stored value names with UserConfigureHelper.GetRegistryKeyValue and
 * SetRegistryKey. Stored data is found by the string value, not by the constant's name. Changing a
 * value therefore leaves anything already written under the old one unread. In the code shown,
 * UnzipUserdOnce is read and written as a bool, and UseTime is read as an integer count compared
 * with the trial limit. ArchivLanguage supplies the code page for each new ArchiveFile.
 */
namespace WellaRex.Utils
{
    /// <summary>
    /// 用户一些功能标识注册表类
    /// </summary>
    public class UseConfigure
    {
        /// <summary>
        /// 首次启动
        /// </summary>
        public const string FirstLanuch = "first_lanuch";
        /// <summary>
        /// 新年祝福
        /// </summary>
        public const string NewYearBless = "newyear_bless";
        /// <summary>
        /// pdf第一次使用
        /// </summary>
        public const string PdfUserdOnce = "pdfCompress_userdOnce";
        /// <summary>
        /// word第一次使用
        /// </summary>
        public const string WordUserdOnce = "wordCompress_userdOnce";
        /// <summary>
        /// ppt第一次
        /// </summary>
        public const string PptUserdOnce = "pptCompress_userdOnce";
        /// <summary>
        /// 压缩第一次
        /// </summary>
        public const string CompressUserdOnce = "compress_userdOnce";
        /// <summary>
        /// 解压第一次
        /// </summary>
        public const string UnzipUserdOnce = "unzip_userdOnce";
        /// <summary>
        /// 图片
        /// </summary>
        public const string ImgUserdOnce = "imgCompress_userdOnce";
        /// <summary>
        /// 视频
        /// </summary>
        public const string VideoUserdOnce = "videoCompress_usedOnce";

        /// <summary>
        /// 压缩评分是否首次
        /// </summary>
        public const string CompressFirstScoring = "compress_firstScoring";
        /// <summary>
        /// 解压评分是否首次
        /// </summary>
        public const string UnzipFirstScoring = "unzip_firstScoring";
        /// <summary>
        /// 图片压缩评分是否首次
        /// </summary>
        public const string ImgFirstScoring = "imgCompress_firstScoring";
        /// <summary>
        /// 视频压缩评分是否首次
        /// </summary>
        public const string VideoFirstScoring = "videoCompress_firstScoring";
        /// <summary>
        /// pdf压缩评分是否首次
        /// </summary>
        public const string PdfFirstScoring = "pdfCompress_firstScoring";
        /// <summary>
        /// word压缩评分是否首次
        /// </summary>
        public const string WordFirstScoring = "wordCompress_firstScoring";
        /// <summary>
        /// ppt压缩评分是否首次
        /// </summary>
        public const string PptFirstScoring = "pptCompress_firstScoring";


        /// <summary>
        /// 压缩完成是否打开文件夹
        /// </summary>
        public const string OpenFolder = "finish_openFolder";
        /// <summary>
        /// 双击文件解压
        /// </summary>
        public const string DoubleClickDecompress = "dubleClick_decompress";

        /// <summary>
        /// 新功能提示标识
        /// </summary>
        public const string NewFeatureTips = "new_feature_tips";
        /// <summary>
        /// 免费时间
        /// </summary>
        public const string FreeTime = "free_time";

        /// <summary>
        /// 压缩软件压缩包语言
        /// </summary>
        public const string ArchivLanguage = "achive_language";

        /// <summary>
        /// 压缩软件压缩包权益兑换数据
        /// </summary>
        public const string EquityExchangeData = "equity_exchange_data";

        /// <summary>
        /// 第一次启动时间
        /// </summary>
        public const string FirstLaunchTime = "first_launch_time";

        /// <summary>
        /// 文件关联的后缀名
        /// </summary>
        public const string Extensions = "extensions";

        /// <summary>
        /// Every member here is a const, so the compiler copies its text into each assembly that
        /// uses it. A changed value reaches another assembly only once that assembly is rebuilt,
        /// and the stored entry under the previous text stays where it was.
        /// </summary>
        public const string ImageCustomOutPath = "image_custom_outPath";

        ///跳转好评标识
        public const string GoRateStore = "go_store_rate";

        /// <summary>
        /// vip3天到期提示时间
        /// </summary>
        public const string TrialVipExpirationTime = "Trial_vip_expiration_time";

        /// <summary>
        /// 上次使用时间
        /// </summary>
        public const string LastUseTime = "last_use_time";
        /// <summary>
        /// 新增的统计用户一共使用了多少次功能
        /// </summary>
        public const string UseTime = "usetime";

        /// <summary>
        /// 不在提醒vip升级，升级vip后去除标志
        /// </summary>
        public const string VipUpgradeRemind = "noremind_vip_upgrade";
    }
}
