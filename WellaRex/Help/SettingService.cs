/*
 * Holds application-wide settings in one lazily created instance. Setting Language picks an entry
 * from LanguageList, which is built once from the LanguageAttribute-marked fields of LanguageType,
 * and falls back to en-US when none matches. It then moves the matching XAML resource dictionary
 * to the end of the application's merged dictionaries so its strings take effect, and raises
 * LanguageChangedHandler and PropertyChanged. CurrentItem lets a binding select a LanguageModel,
 * which routes back through Language. IsOpenFolder reads a stored user setting.
 */
namespace WellaRex.Help
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;

    /// <summary>
    /// 设置服务
    /// </summary>
    public class SettingService : BaseService
    {
        private static SettingService _instance;

        private List<LanguageModel> _languageList;

        private string _language;

        private LanguageModel _currentItem;

        /// <summary>
        /// 是否是会员
        /// </summary>
        public bool IsVip { get; set; } = false;
        /// <summary>
        /// 免费试用字数
        /// </summary>
        public int TrialCount = 3;

        /// <summary>
        /// 语言变更事件
        /// </summary>
        /// <param name="region">语言缩写名</param>
        public delegate void LanguageChangedEvent(string region);

        /// <summary>
        /// 语言变更事件
        /// </summary>
        public event LanguageChangedEvent LanguageChangedHandler;

        public static SettingService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance= new SettingService();
                }

                return _instance;
            }
        }


        /// <summary>
        /// Google统计ID
        /// </summary>
        public readonly string GAID = "YOUR_GA_ID";

        public readonly string LYGAID = "YOUR_LY_GA_ID";

        public readonly string GAName = "解压缩软件";

        public readonly string PACKAGE_NAME = "windows.torlavex.unzip";
        /// <summary>
        /// 支付宝App加密key
        /// </summary>
        public readonly string KEY = "YOUR_ALIPAY_KEY";
        /// <summary>
        /// 支付宝AppId
        /// </summary>
        public readonly string ALIAPPID = "YOUR_ALIPAY_APPID";
        /// <summary>
        /// 微信APPID
        /// </summary>
        public readonly string WECHATAPPID = "YOUR_WECHAT_APPID";
        /// <summary>
        /// 微信Secret
        /// </summary>
        public readonly string WECHATSECRET = "YOUR_WECHAT_SECRET";
        /// <summary>
        /// 语言列表
        /// </summary>
        public IEnumerable<LanguageModel> LanguageList
        {
            get
            {
                if (this._languageList == null)
                {
                    this._languageList = new List<LanguageModel>();

                    Type type = typeof(LanguageType);

                    foreach (object item in Enum.GetValues(type))
                    {
                        object[] objs = type.GetField(item.ToString()).GetCustomAttributes(typeof(LanguageAttribute), false);

                        // Enum fields without a LanguageAttribute are left out; the list is built
                        // once, cached, and then ordered by FieldName through
                        // LanguageModel.CompareTo.
                        if (objs != null && objs.Length > 0)
                        {
                            LanguageAttribute attribute = (LanguageAttribute)objs[0];
                            this._languageList.Add(
                                new LanguageModel()
                                {
                                    Val = (int)item,
                                    FieldName = item.ToString(),
                                    DisplayName = attribute.DisplayName,
                                    RegionCode = attribute.RegionCode
                                });
                        }
                    }

                    this._languageList.Sort();
                }

                return this._languageList;
            }
        }

        /// <summary>
        /// 语言地区
        /// </summary>
        public string Language
        {
            get
            {
                return this._language;
            }

            set
            {
                this._language = value;

                // Only the part before the first hyphen is matched, against any region code that
                // contains it. For example "en-GB" gives "en" and may select an entry such as
                // en-US. _language still holds "en-GB", though, so the exact-code lookups below
                // may find nothing and the en-US file is used instead.
                var region = value.Split('-')[0];
                var selectedLanuage = this.LanguageList.FirstOrDefault(item => item.RegionCode.Contains(region));
                if (selectedLanuage == null)//如果急用设置里列表里面没有默认en-US
                {
                    this._language = "en-US";
                    // CurrentItem is given a string here, which only looks the entry up and does
                    // not set Language again, so this does not recurse.
                    this.CurrentItem = this._language;
                }
                else if (selectedLanuage != this.CurrentItem)
                {
                    this.CurrentItem = this._language;
                }

                List<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();
                foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
                {
                    dictionaryList.Add(dictionary);
                }
                string requestedCulture = $@"Resources/Globalization/{this._language}.xaml";
                ResourceDictionary resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source?.OriginalString == requestedCulture);
                if (resourceDictionary == null)
                {
                    requestedCulture = @"Resources/Globalization/en-US.xaml";
                    resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source?.OriginalString == requestedCulture);
                }

                // Removing and then re-adding puts the dictionary last; WPF searches merged
                // dictionaries from last to first, so its keys override those of the other
                // language files. The dictionary LanguageHelper.LoadLanguage merges has no Source,
                // so with no file of that name merged the loaded strings stay as they are.
                if (resourceDictionary != null)
                {
                    Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                    Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
                }

                // Handlers receive the value as passed in, not the en-US replacement chosen above.
                LanguageChangedHandler?.Invoke(value);

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 当前项
        /// </summary>
        public object CurrentItem
        {
            get
            {
                if (this._currentItem == null)
                {
                    // While nothing has been selected, the entry whose RegionCode equals Language
                    // exactly is used, or null if there is none.
                    this._currentItem = this.LanguageList.FirstOrDefault(item => item.RegionCode.Equals(Language));
                }

                return this._currentItem;
            }

            set
            {
                if (value is string regionCode)
                {
                    this._currentItem = this.LanguageList.FirstOrDefault(item => item.RegionCode.Equals(regionCode));
                }
                else if (value is LanguageModel languageModel)
                {
                    // Setting Language first swaps the resources and reassigns _currentItem by
                    // region code; the next line then stores the exact model that was selected.
                    Language        = languageModel.RegionCode;
                    this._currentItem = languageModel;
                }

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 解压成功后是否打开文件夹
        /// </summary>
        public bool IsOpenFolder
        {
            get
            {
                // The stored value is read as text. A missing value means true, and text other
                // than "true" or "false" (in any letter case) gives false because TryParse leaves
                // isOpen false.
                var descriptionString = EasyPay.Utils.UserConfigureHelper.GetRegistryKeyValue("finish_openFolder");
                if(descriptionString == null)
                {
                    return true;
                }
                 
                bool.TryParse(descriptionString.ToString(), out bool isOpen);
                return isOpen;
            }
        }
    }
}
