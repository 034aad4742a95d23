using EasyPay;
using EasyPay.Enums;
using GalaSoft.MvvmLight.Command;
using WellaRex.Help;
using System;
using System.Diagnostics;
using System.Reflection;

namespace WellaRex.ViewModel
{
    /// <summary>
    /// "公司信息"ViewModel
    /// </summary>
    public class CompanyInformationViewModel
    {
        #region Properties

        /// <summary>
        /// 获取或设置当前程序的版本号
        /// </summary>
        public string AppVersion => "V" + Assembly.GetExecutingAssembly().GetName().Version.ToString(3);

        /// <summary>
        /// 当前渠道是否为联译
        /// </summary>
        public bool IsEvritraLY => UserAccountHelper.CurrentPlatform == DataServicesPlatform.LYAPP;

        /// <summary>
        /// 当前渠道是否为联译商用
        /// </summary>
        public bool IsEvritraLYS => UserAccountHelper.CurrentPlatform == DataServicesPlatform.LYAPP_OEM
            || UserAccountHelper.CurrentPlatform == DataServicesPlatform.LSP
            || UserAccountHelper.CurrentPlatform == DataServicesPlatform.LSP_OEM;

        /// <summary>
        /// 超级解压软件官方网站
        /// </summary>
        public string WebSite
        {
            get
            {
                // The three platforms covered by IsEvritraLYS get one site, and every other
                // platform gets the other.
                return IsEvritraLYS ? "https://www.zipvendor.example/windows/zip/index.html" : "https://www.zipvendor.example/zip/";
            }
        }

        /// <summary>
        /// 超级解压软件官方隐私条款
        /// </summary>
        public string PrivacyPolicy
        {
            get
            {
                // Those platforms get a single Chinese policy whatever the language; elsewhere
                // only the exact value zh-CN selects the Chinese page, and anything else, such as
                // zh-TW, gets English.
                return IsEvritraLYS ? "https://www.zipvendor.example/moreapps/privacy_policy/zip2/policy_cn.html"
                    : SettingService.Instance.Language == "zh-CN" ? "https://www.zipvendor.example/moreapps/privacy_policy/ZIP/policy_cn.html" :
                    "https://www.zipvendor.example/moreapps/privacy_policy/ZIP/policy_en.html";
            }
        }

        /// <summary>
        /// 超级解压软件官方用户协议
        /// </summary>
        public string UserAgreement
        {
            get
            {
                // Depends only on the language, not on the platform.
                return SettingService.Instance.Language == "zh-CN" ? "https://www.zipvendor.example/protocol/audioEditor/protocol_cn.html"
                    : "https://www.zipvendor.example/protocol/audioEditor/protocol_en.html";
            }
        }

        /// <summary>
        /// 获取或设置打开官方网站Url的命令
        /// </summary>
        public RelayCommand LinkToWebSiteCommand { get; private set; }

        /// <summary>
        /// 获取或设置打开官方隐私条款Url的命令
        /// </summary>
        public RelayCommand LinkToPrivacyPolicyCommand { get; private set; }

        /// <summary>
        /// 获取或设置打开官方用户协议Url的命令
        /// </summary>
        public RelayCommand LinkToUserAgreementCommand { get; private set; }

        #endregion Properties

        public CompanyInformationViewModel()
        {
            // Process.Start with a URL hands it to the system's default handler on .NET Framework;
            // the false argument is MVVM Light's keepTargetAlive flag, so the command keeps only a
            // weak reference to the lambda's target.
            LinkToWebSiteCommand = new RelayCommand(() => { Process.Start(WebSite); }, false);

            LinkToPrivacyPolicyCommand = new RelayCommand(() => { Process.Start(PrivacyPolicy); }, false);

            LinkToUserAgreementCommand = new RelayCommand(() => { Process.Start(UserAgreement); }, false);
        }
    }
}
