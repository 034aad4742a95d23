/*
 * Fixed snake_case identifiers for pages, purchase outcomes and promotional entry points. Each one
 * is const, so its value is copied into the code that uses it when that code is compiled, and code
 * in other assemblies keeps the old value until it is rebuilt.
 */
namespace EventBuiredReport
{
    public class EventBurieds
    {
        public const string MainPage = "main_page";//主界面
        public const string VipPage = "vip_page";  //会员购买界面

        public const string VipBuySuccess = "vip_buy_success";  //会员购买成功
        public const string RpVipBuySuccess = "rp_vip_buy_success";  //会员后台购买成功

        /// <summary>
        /// 亚马逊会员登录界面
        /// </summary>
        public const string LoginPage = "login_page";
        /// <summary>
        /// 挽留弹窗
        /// </summary>
        public const string RetainPopupPage = "retain_popup_page";

        public const string HomeBanner = "home_banner";
        public const string LaunchDeals = "launch_deals";
        public const string StartPopupUseNow = "start_popup_usenow";
        public const string BannerUseNow = "banner_usenow";

    }
}
