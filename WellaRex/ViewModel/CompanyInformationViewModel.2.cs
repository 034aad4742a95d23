/*
 * Backs the about screen. Three commands open the website, privacy policy and user agreement
 * addresses, and a language list lets the user switch the interface language. Picking an entry
 * sets SelectLanguageCode, whose setter calls ChangeLangu. ChangeLangu copies the choice into
 * AppInfo.Current and records it in the registry under maunChangeLanguage. The constructor wires
 * the commands first; CreatUI then fills the list and replaces the culture fields with the values
 * last saved in AppInfo.Current.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using WellaRex.Common;
using WellaRex.Common.Helper;
using WellaRex.Utils;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace WellaRex.ViewModel
{
    public class CompanyInformationViewModel : ViewModelBase
    {
        /// <summary>
        /// Always false, so WebSite always returns the second address.
        /// </summary>
        public bool IsEvritraLYS => false;

        public string WebSite => IsEvritraLYS ? "https://www.zipapp.example/windows/zip/index.html" : "https://www.zipapp.example/zip/";

        #region private

        private ObservableCollection<ArchiveLanguage> archiveLanguages;
        private string selectLanguageCode;  
        /// <summary>
        /// Both fields start from the OS UI culture, but CreatUI overwrites them with
        /// AppInfo.Current values during construction.
        /// </summary>
        private string culture_Name = System.Globalization.CultureInfo.CurrentUICulture.Name; //获取本地当前区域信息
        private string langCode = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;//获取翻译Language_Code

        #endregion


        #region 公共属性

        public ObservableCollection<ArchiveLanguage> ArchiveLanguages
        {
            get => archiveLanguages;
            set
            {
                archiveLanguages = value;
                RaisePropertyChanged(nameof(ArchiveLanguages));
            }
        }

        public string UICulture_Name
        {
            get => culture_Name;
            set
            {
                culture_Name = value;
                RaisePropertyChanged(nameof(UICulture_Name));
            }
        }

        public string LangCode
        {
            get => langCode;
            set
            {
                langCode = value;
                RaisePropertyChanged(nameof(LangCode));
            }
        }

        /// <summary>
        /// Despite its name, this holds an entry's Language text, such as "ja-JP", because
        /// ChangeLangu looks the code up by Language. The setter has no equality check, so every
        /// assignment, even of the same value, reruns ChangeLangu.
        /// </summary>
        public string SelectLanguageCode
        {
            get => selectLanguageCode;
            set
            {
                selectLanguageCode = value;
                RaisePropertyChanged(nameof(SelectLanguageCode));
                ChangeLangu();
            }
        }

        public string PrivacyPolicy
        {
            get
            {
                return "https://www.zipapp.example/moreapps/privacy_policy/zipX/policy_en.html";
            }
        }

        public string UserAgreement => "https://www.zipapp.example/moreapps/privacy_policy/zipX/protocol_en.html";

        #endregion


        #region 公共命令

        public RelayCommand LinkToWebSiteCommand { get; private set; }

        public RelayCommand LinkToPrivacyPolicyCommand { get; private set; }

        public RelayCommand LinkToUserAgreementCommand { get; private set; }

        #endregion

        public CompanyInformationViewModel()
        {
            // Each command passes its address to explorer.exe as the argument.
            LinkToWebSiteCommand = new RelayCommand(() => Process.Start("explorer.exe", WebSite));
            LinkToPrivacyPolicyCommand = new RelayCommand(() => Process.Start("explorer.exe", PrivacyPolicy));
            LinkToUserAgreementCommand = new RelayCommand(() => Process.Start("explorer.exe", UserAgreement));
            CreatUI();
        }
        public void CreatUI()
        {
            // Code is the two-letter language code and Language the culture name. Both Chinese
            // entries share "zh", and the last entry, with Code "0", is the choice that clears the
            // stored language.
            ArchiveLanguages = new ObservableCollection<ArchiveLanguage>()
            {
                new ArchiveLanguage { Code = "ar", Language = "ar-SA" },
                new ArchiveLanguage { Code = "bn", Language = "bn-BD" },
                new ArchiveLanguage { Code = "de", Language = "de-DE" },
                new ArchiveLanguage { Code = "en", Language = "en-US" },
                new ArchiveLanguage { Code = "es", Language = "es-ES" },
                new ArchiveLanguage { Code = "fr", Language = "fr-FR" },
                new ArchiveLanguage { Code = "hi", Language = "hi-IN" },
                new ArchiveLanguage { Code = "id", Language = "id-ID" },
                new ArchiveLanguage { Code = "it", Language = "it-IT" },
                new ArchiveLanguage { Code = "ja", Language = "ja-JP" },
                new ArchiveLanguage { Code = "ko", Language = "ko-KR" },
                new ArchiveLanguage { Code = "pt", Language = "pt-PT" },
                new ArchiveLanguage { Code = "ru", Language = "ru-RU" },
                new ArchiveLanguage { Code = "th", Language = "th-TH" },
                new ArchiveLanguage { Code = "tr", Language = "tr-TR" },
                new ArchiveLanguage { Code = "vi", Language = "vi-VN" },
                new ArchiveLanguage { Code = "zh", Language = "zh-CN" },
                new ArchiveLanguage { Code = "zh", Language = "zh-Hant" },
                new ArchiveLanguage { Code = "0", Language = "取消" },
            };
            // SelectLanguageCode is not set here, so ChangeLangu does not run during construction.
            UICulture_Name = AppInfo.Current.UICulture_Name; //获取上一次修改的翻译语言
            LangCode = AppInfo.Current.LangCode;
        }

        #region 方法
        /// <summary>
        /// 用户手动更改修改语言
        /// </summary>
        public void ChangeLangu()
        {
            // Any exception from the lookup or the registry writes is caught and dropped, so the
            // SelectLanguageCode setter never throws from here.
            try
            {
                // Example: "ja-JP" sets UICulture_Name and AppInfo.Current.UICulture_Name to
                // "ja-JP", sets AppInfo.Current.LangCode to "ja" and stores "ja-JP". "zh-Hant"
                // resolves to "zh", the same as "zh-CN".
                if (SelectLanguageCode != "取消")
                {
                    UICulture_Name = SelectLanguageCode;//获区域资源语言
                    AppInfo.Current.UICulture_Name = SelectLanguageCode;
                    // FirstOrDefault yields null when the value matches no entry's Language, and
                    // that null is what gets written to AppInfo.Current.LangCode.
                    string code = ArchiveLanguages.Where(lang => lang.Language == SelectLanguageCode).Select(lang => lang.Code).FirstOrDefault(); //拿到不同区域的翻译code
                    // Only AppInfo.Current.LangCode changes here; this view model's LangCode keeps
                    // its earlier value.
                    AppInfo.Current.LangCode = code;  //写入不同的区域语言
                    RegistryHelper.SetValue("maunChangeLanguage", SelectLanguageCode);
                }
                else
                {
                    // The cancel entry empties the stored value and leaves AppInfo.Current and the
                    // culture fields unchanged.
                    RegistryHelper.SetValue("maunChangeLanguage", "");
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
