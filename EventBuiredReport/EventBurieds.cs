/*
 * Defines the catalogue of event names used for usage reporting, each a public string constant
 * grouped by region: membership pages and promotions, compress and extract jobs, refunds, account
 * and sign-in, miscellaneous closes and exits, renewals and operations. The values are plain
 * strings suitable for the eventName parameter of the SendToZenveTor methods. Many come in
 * start/finish pairs, such as Compress and CompressFinish or ImageCompress and
 * ImageCompressFinish. Others come in occurrence/count pairs, such as CloseLoginPage and
 * CloseLoginPageTimes or ExitApp and ExitAppTimes.
 */
namespace EventBuiredReport
{
    /// <summary>
    /// Every member is a const, so its value is copied into each referencing assembly at compile
    /// time; changing a string here reaches code in other assemblies only after they are rebuilt.
    /// The class holds no state, and the members are read as EventBurieds.Name. Values do not
    /// follow a single pattern: most are snake_case, but some are PascalCase
    /// (VipPageSwellImmediately, VipRenewalSuccesss, RenewalLoginPage) and some mix cases
    /// (main_show_vip_Home_page, FileWordPpt_compress_finish). Any code that compares against them
    /// with == must reproduce them character for character, since that comparison is
    /// case-sensitive.
    /// </summary>
    public class EventBurieds
    {
        #region vip事件

        /// <summary>
        /// 主要功能页展示vip弹窗
        /// </summary>
        public const string MainShowVIPPage = "main_show_vip_page";

        /// <summary>
        /// 主要功能页展示vip弹窗
        /// </summary>
        public const string MainShowVIPHomePage = "main_show_vip_Home_page";

        /// <summary>
        /// 主页面
        /// </summary>
        public const string MainPage = "main_page";

        /// <summary>
        /// vip页面总UV（已弹出来的vip总用户数）
        /// </summary>
        public const string VipPage = "vip_page";

        /// <summary>
        /// 弹出挽留弹窗
        /// </summary>
        public const string VipPage_retain = "vip_page_retain";

        /// <summary>
        /// 主动关闭vip页
        /// </summary>
        public const string VipPage_close = "vip_page_close";

        /// <summary>
        /// 关闭挽留弹窗
        /// </summary>
        public const string VipPage_retain_close = "vip_page_retain_close";

        /// <summary>
        /// vip购买成功的用户
        /// </summary>
        public const string VipBuySuccess = "vip_buy_success";

        /// <summary>
        /// 热点vip购买成功 热点查询
        /// </summary>
        public const string RpVipBuySuccess = "rp_vip_buy_success";

        /// <summary>
        /// 登录页展示数量
        /// </summary>
        public const string LoginPage = "login_page";

        /// <summary>
        /// 个人中心的界面
        /// </summary>
        public const string PersonalCenter = "personal_center";

        /// <summary>
        /// 登录成功
        /// </summary>
        public const string LoginSuccess = "login_success";

        /// <summary>
        /// LID登录成功
        /// </summary>
        public const string LIDLoginSuccess = "lid_login_success";

        /// <summary>
        /// 乐有SDK激活结果
        /// </summary>
        public const string LYSDKInitResult = "lysdk_init_result";

        #region 新优惠活动

        /// <summary>
        /// 挽留弹窗
        /// </summary>
        public const string RetainPopupPage = "retain_popup_page";

        /// <summary>
        /// 首页banner弹窗
        /// </summary>
        public const string HomeBanner = "home_banner";

        /// <summary>
        /// 首页礼包弹窗
        /// </summary>
        public const string LaunchDeals = "launch_deals";

        /// <summary>
        /// 启动弹窗立即使用
        /// </summary>
        public const string StartPopupUseNow = "start_popup_usenow";

        /// <summary>
        /// banner立即使用
        /// </summary>
        public const string BannerUseNow = "banner_usenow";

        /// <summary>
        /// banner新用户vip
        /// </summary>
        public const string BannerNewStudentVip = "banner_newStudentVip";

        /// <summary>
        /// vip页面立即抢购
        /// </summary>
        public const string VipPageSwellImmediately = "VipPageSwellImmediately";

        /// <summary>
        /// 提示立即抢购
        /// </summary>
        public const string TipSwellImmediately = "TipSwellImmediately";

        /// <summary>
        /// 为什么开通显示
        /// </summary>
        public const string WhyVipTip = "whyvip_tip";

        /// <summary>
        /// 为什么开通点击
        /// </summary>
        public const string WhyVipClick = "whyvip_click";

        /// <summary>
        /// 为什么开通弹窗
        /// </summary>
        public const string WhyVipPopup = "whyvip_popup";

        /// <summary>
        /// 重置保级tip
        /// </summary>
        public const string ForeverVipTip = "forevervip_tip";

        /// <summary>
        /// 领取优惠券
        /// </summary>
        public const string CouponGet = "coupon_get";

        /// <summary>
        /// 捆绑销售
        /// </summary>
        public const string BundlingSell = "bundling_sell";

        /// <summary>
        /// 捆绑销售卡片点击
        /// </summary>
        public const string BundlingSellClick = "bundling_sell_click";

        /// <summary>
        /// 兑换码销售卡片点击
        /// </summary>
        public const string ExchangeSellClick = "exchange_sell_click";

        /// <summary>
        /// 新人礼包弹窗
        /// </summary>
        public const string NewcomerGiftPack = "newcomer_gift_pack";

        /// <summary>
        /// 新人礼包提交
        /// </summary>
        public const string NewcomerGiftPackSubmit = "newcomer_gift_pack_submit";

        #endregion

        #endregion vip事件

        #region 核心事件

        #region 压缩解压

        /// <summary>
        /// 开始解压
        /// </summary>
        public const string Decompress = "decompress";

        /// <summary>
        /// 结束解压
        /// </summary>
        public const string DecompressFinish = "decompress_finish";

        /// <summary>
        /// 开始压缩
        /// </summary>
        public const string Compress = "compress";

        /// <summary>
        /// 结束压缩
        /// </summary>
        public const string CompressFinish = "compress_finish";

        /// <summary>
        /// 开始预览
        /// </summary>
        public const string Preview = "file_preview";

        #region 压缩子页面

        /// <summary>
        /// 图片开始压缩
        /// </summary>
        public const string ImageCompress = "image_compress";

        /// <summary>
        /// 图片结束压缩
        /// </summary>
        public const string ImageCompressFinish = "image_compress_finish";

        /// <summary>
        /// 视频开始压缩
        /// </summary>
        public const string VideoCompress = "video_compress";

        /// <summary>
        /// 视频结束压缩
        /// </summary>
        public const string VideoCompressFinish = "video_compress_finish";

        /// <summary>
        /// pdf文档开始压缩
        /// </summary>
        public const string PdfCompress = "pdf_compress";

        /// <summary>
        /// pdf文档结束压缩
        /// </summary>
        public const string PdfCompressFinish = "pdf_compress_finish";

        /// <summary>
        /// Word文档开始压缩
        /// </summary>
        public const string WordCompress = "word_compress";

        /// <summary>
        /// Word文档结束压缩
        /// </summary>
        public const string WordCompressFinish = "word_compress_finish";

        /// <summary>
        /// PPT文档开始压缩
        /// </summary>
        public const string PptCompress = "ppt_compress";

        /// <summary>
        /// word，ppt，pdf文档开始压缩
        /// </summary>
        public const string FileWordPptCompress = "wordPpt_compress";

        /// <summary>
        /// PPT文档结束压缩
        /// </summary>
        public const string PptCompressFinish = "ppt_compress_finish";

        /// <summary>
        /// word，ppt，pdf文档结束压缩
        /// </summary>
        public const string FileWordPptCompressFinish = "FileWordPpt_compress_finish";

        #endregion 压缩子页面

        #endregion 压缩解压   

        #region 退款

        /// <summary>
        /// 退款提示
        /// </summary>
        public const string RefundedTip = "refunded_tip";

        #endregion 退款   

        #region 账户密码相关

        /// <summary>
        /// 注册账号页面
        /// </summary>
        public const string RegisteredUser = "registered_user";

        /// <summary>
        /// 完成注册
        /// </summary>
        public const string RegisteredUserSuccess = "registered_user_success";

        /// <summary>
        /// 忘记密码
        /// </summary>
        public const string ForgetPassword = "forget_password";

        /// <summary>
        /// 手机登录管理
        /// </summary>
        public const string PhoneLogin = "phone_login";

        /// <summary>
        /// 修改密码
        /// </summary>
        public const string ModifyPassword = "modify_password";

        /// <summary>
        /// 修改密码成功
        /// </summary>
        public const string ModifyPasswordSuccess = "modify_password_success";

        /// <summary>
        /// 进入验证码登录
        /// </summary>
        public const string VerificationCodeLogin = "verificationcode_login";

        /// <summary>
        /// 进入密码登录
        /// </summary>
        public const string PasswordLogin = "password_login";

        /// <summary>
        /// 验证码登录成功
        /// </summary>
        public const string VerificationCodeLoginSuccess = "verificationcode_login_success";

        /// <summary>
        /// 密码登录成功
        /// </summary>
        public const string PasswordLoginSuccess = "password_login_success";

        /// <summary>
        /// 获取验证码
        /// </summary>
        public const string GetVerificationCode = "get_verificationode";

        /// <summary>
        /// 获取验证码成功
        /// </summary>
        public const string GetVerificationCodeSuccess = "get_verificationode_success";

        #endregion 账户密码相关

        #region 其他

        /// <summary>
        /// 纯净版关闭登录页
        /// </summary>
        public const string CloseLoginPage = "close_login_page";

        /// <summary>
        /// 非会员关闭会员页
        /// </summary>
        public const string CloseVipPage = "close_vip_page";

        /// <summary>
        /// 非会员用户弹出退出应用确认框
        /// </summary>
        public const string ExitApp = "exit_app";

        /// <summary>
        /// AI助手点击关闭按钮，或点击对应会员提示链接
        /// </summary>
        public const string AIAssistant = "AIAssistant";

        /// <summary>
        /// 纯净版关闭登录页次数
        /// </summary>
        public const string CloseLoginPageTimes = "close_login_page_times";

        /// <summary>
        /// 非会员关闭会员页次数
        /// </summary>
        public const string CloseVipPageTimes = "close_vip_page_times";

        /// <summary>
        /// 非会员用户弹出退出应用确认框次数
        /// </summary>
        public const string ExitAppTimes = "exit_app_times";

        #endregion 其他

        #region 会员续费率监测

        /// <summary>
        /// 续费成功
        /// </summary>
        public const string VipRenewalSuccesss = "VipRenewalSuccesss";

        #endregion 会员续费率监测

        #region 运营数据埋点需求

        /// <summary>
        /// 续费页登录界面展示量
        /// </summary>
        public const string RenewalLoginPage = "RenewalLoginPage";

        #endregion 运营数据埋点需求

        #endregion 核心事件
    }
}
