/*
 * Holds the string keys under which settings, counters and once-only flags are stored, and
 * UnzipHelper passes them to RegistryHelper.GetValue. Changing a key's value leaves any data
 * stored under the old string unread.
 */
namespace WellaRex.Utils
{
    /// <summary>
    /// The class has only constants, so the stored type of each key is set by the code that reads
    /// it. UnzipHelper reads UseTime as an int and compares it with
    /// SettingService.Instance.TrialCount to gate extraction. It reads ArchivLanguage as a string
    /// and uses it as the archive code page.
    /// </summary>
    public class UseConfigure
    {
        /* 首次启动网站 */
        public const string FirstLanuch = "first_lanuch";
        public const string NewYearBless = "newyear_bless";
        /* PDF压缩 */
        public const string PdfUserdOnce = "pdfCompress_userdOnce";
        /* word压缩 */
        public const string WordUserdOnce = "wordCompress_userdOnce";
        public const string File_word_pptUserdOnce = "file_word_pptCompress_userdOnce";
        /* ppt压缩 */
        public const string PptUserdOnce = "pptCompress_userdOnce";
        /* 文件压缩 */
        public const string CompressUserdOnce = "compress_userdOnce";
        /* 文件解压 */
        public const string UnzipUserdOnce = "unzip_userdOnce";
        /* 图片压缩 */
        public const string ImgUserdOnce = "imgCompress_userdOnce";
        /* 视频压缩 */
        public const string VideoUserdOnce = "videoCompress_usedOnce";
        /* 文件压缩评分 */
        public const string CompressFirstScoring = "compress_firstScoring";
        /* 文件解压评分 */
        public const string UnzipFirstScoring = "unzip_firstScoring";
        /* 图片压缩评分 */
        public const string ImgFirstScoring = "imgCompress_firstScoring";

        /* 视频压缩评分 */
        public const string VideoFirstScoring = "videoCompress_firstScoring";

        /* pdf压缩评分 */
        public const string PdfFirstScoring = "pdfCompress_firstScoring";

        /* word压缩评分 */
        public const string WordFirstScoring = "wordCompress_firstScoring";

        /* ppt压缩评分 */
        public const string PptFirstScoring = "pptCompress_firstScoring";
        /* file_word_ppt压缩评分 */
        public const string FileWordPptFirstScoring = "fileWordPptCompress_firstScoring";
        /* 压缩打开文件夹评分 */
        public const string OpenFolder = "finish_openFolder";
        /* 双击打开解压文件夹 */
        public const string DoubleClickDecompress = "dubleClick_decompress";
        /*新功能提示*/
        public const string NewFeatureTips = "new_feature_tips";
        /* 网站白嫖次数 */
        public const string FreeTime = "free_time";
        /*解压语言*/
        public const string ArchivLanguage = "achive_language";
        public const string EquityExchangeData = "equity_exchange_data"; //权益兑换数据
        /*首次启动时间*/
        public const string FirstLaunchTime = "first_launch_time";
        /*最后使用时间*/
        public const string LastUseTime = "last_use_time";
        /*压缩包扩展名*/
        public const string Extensions = "extensions";
        /* 自定图片输出地址 */
        public const string ImageCustomOutPath = "image_custom_outPath";
        /* 通过好评 */
        public const string GoRateStore = "go_store_rate";
        /* 通过Mac评论 */
        public const string GoMicRateStore = "go_mirc_store_rate";
        /* vip过期时间 */
        public const string TrialVipExpirationTime = "Trial_vip_expiration_time";
        /*最后一天使用时间*/
        public const string UseTime = "usetime";
        /*不再提示升级Vip */
        public const string VipUpgradeRemind = "noremind_vip_upgrade";
        /* 关联文件保存值 */
        public const string TipAssociation = "tip_association";
        //会员担保试用
        public const string TrialByOneDayTimes = "trialByOneDayTimes";
        /*手动修改过语言*/
        public const string MaunChangeLanguage = "maunChangeLanguage";

        /// <summary>
        /// This holds the same string as Price_Mic_Rusiass, so both names read and write one
        /// stored value.
        /// </summary>
        public const string MicPrice_250326 = "PriceMircRusiass";

        public const string Price_Mic_Rusiass = "PriceMircRusiass";
    }
}
