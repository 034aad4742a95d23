/*
 * Supplies localized company details and the product list. Captions such as Developer and
 * PrivacyPolicy come from a per-language TitleModel dictionary that is filled on a worker thread
 * during construction, with en-US used for languages it lacks. The matching *_Value properties
 * return fixed texts, and only the policy and agreement links change for zh-CN. Products are read
 * from Products.json, localized, and added to an observable collection on the UI thread. When
 * SettingService raises its language event, the service updates its language, re-raises the
 * caption notifications and relocalizes every product.
 */
namespace WellaRex.Help
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows;

    /// <summary>
    /// 产品服务
    /// </summary>
    public class ProductService : BaseService
    {

        #region 字段
        /// <summary>
        /// The current language is taken when the field is initialised and again in the
        /// constructor; after that, only LanguageChangedEventHandler changes it.
        /// </summary>
        private string _language = SettingService.Instance.Language;
        /// <summary>
        /// Keyed by culture name such as "de-DE"; CompanyInformationInitAsync fills it once.
        /// </summary>
        private Dictionary<string, TitleModel> _companyInformationDictionary = new Dictionary<string, TitleModel>();
        #endregion

        #region 属性

        /// <summary>
        /// 产品集合
        /// </summary>
        public ObservableCollection<ProductModel> ProductsObservableCollection { get; set; } = new ObservableCollection<ProductModel>();

        #region 公司信息

        /// <summary>
        /// 开发者
        /// </summary>
        public string Developer
        {
            get
            {
                return this.CompanyInformationData?.Developer;
            }
        }

        /// <summary>
        /// 开发者-值
        /// </summary>
        public string Developer_Value
        {
            get
            {
                return "Example Software Co., Ltd.";
            }
        }

        /// <summary>
       /// 产品官网
       /// </summary>
        public string WebSite
        {
            get
            {
                return this.CompanyInformationData?.WebSite;
            }
        }

        /// <summary>
        /// 产品官网-值
        /// </summary>
        public string WebSite_Value
        {
            get
            {
                return "https://www.apps.example/cn";
            }
        }

        /// <summary>
         /// 邮箱
         /// </summary>
        public string Email
        {
            get
            {
                return this.CompanyInformationData?.Email;
            }
        }

        /// <summary>
        /// 邮箱-值
        /// </summary>
        public string Email_Value
        {
            get
            {
                return "support@apps.example";
            }
        }

        /// <summary>
        /// 电话
        /// </summary>
        public string Phone
        {
            get
            {
                return this.CompanyInformationData?.Phone;
            }
        }

        /// <summary>
        /// 电话-值
        /// </summary>
        public string Phone_Value
        {
            get
            {
                return "+00 000 0000 0000";
            }
        }

        /// <summary>
        /// 软件版本
        /// </summary>
        public string AppVersion
        {
            get
            {
                return "V" + Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
            }
        }

        /// <summary>
        /// 隐私政策
        /// </summary>
        public string PrivacyPolicy
        {
            get
            {
                return this.CompanyInformationData?.PrivacyPolicy;
            }
        }

        /// <summary>
        /// 隐私政策-值
        /// </summary>
        public string PrivacyPolicy_Value
        {
            get
            {
                // Only the exact code "zh-CN" selects the Chinese page; every other language,
                // including other Chinese codes, gets the English one.
                if (_language == "zh-CN")
                    return "https://www.apps.example/moreapps/privacy_policy/ZIP/policy_cn.html";

                return "https://www.apps.example/moreapps/privacy_policy/ZIP/policy_en.html";

            }
        }

        /// <summary>
        /// 用户协议
        /// </summary>
        public string UserAgreement
        {
            get
            {
                return this.CompanyInformationData?.UserAgreement;
            }
        }

        /// <summary>
        /// 用户协议-值
        /// </summary>
        public string UserAgreement_Value
        {
            get
            {
                if (_language == "zh-CN")
                    return "https://www.apps.example/protocol/audioEditor/protocol_cn.html";

                return "https://www.apps.example/protocol/audioEditor/protocol_en.html";
            }
        }

        /// <summary>
        /// 我们的产品
        /// </summary>
        public string OurProducts
        {
            get
            {
                return this.CompanyInformationData?.OurProducts;
            }
        }

        /// <summary>
        /// 公息信息集合
        /// </summary>
        private TitleModel CompanyInformationData
        {
            get
            {
                // Example: for language "it-IT", which has no entry, the English captions are
                // returned; until the dictionary is filled, null is returned.
                lock (this._companyInformationDictionary)
                {
                    if (this._companyInformationDictionary.ContainsKey(_language))
                        return this._companyInformationDictionary[_language];
                    else if (this._companyInformationDictionary.ContainsKey("en-US"))
                        return this._companyInformationDictionary["en-US"];
                    else
                        return null;
                }
            }
        }

        #endregion

        #endregion

        #region 构造函数

        public ProductService()
        {
            // Handlers are attached before loading starts, so every product added later raises the
            // collection notification.
            ProductsObservableCollection.CollectionChanged += this.ProductsUpdated;
            SettingService.Instance.LanguageChangedHandler += LanguageChangedEventHandler;
            _language = SettingService.Instance.Language;

            // Both loaders are async void and return at their first await, so the constructor
            // finishes before the dictionary or the product list is filled.
            this.CompanyInformationInitAsync();
            this.ProductsInitAsync();
        }

        #endregion

        #region 方法

        /// <summary>
        /// 公司信息初始化
        /// </summary>
        private async void CompanyInformationInitAsync()
        {

            // Eleven language entries are added on a thread-pool thread; en-US must be among them
            // because CompanyInformationData falls back to it.
            await Task.Run(() =>
            {
                lock (_companyInformationDictionary)
                {
                    _companyInformationDictionary.Add("zh-CN", new TitleModel("开发者", "产品官网", "邮箱", "电话", "隐私政策", "用户协议", "我们的产品"));
                    _companyInformationDictionary.Add("en-US", new TitleModel("Developer", "Product official website", "Mailbox", "Phone", "Privacy Policy", "User Agreement", "Our products"));
                    _companyInformationDictionary.Add("fr-FR", new TitleModel("Les développeurs", "Site officiel du produit", "Boites aux lettres", "Téléphone", "Politique de confidentialité", "Accord de l'utilisateur", "Nos produits"));
                    _companyInformationDictionary.Add("de-DE", new TitleModel("Entwickler", "Produkt offizielle Website", "Briefkasten", "Telefon", "Datenschutz-Bestimmungen", "Nutzungsbedingungen", "Unsere Produkte"));
                    _companyInformationDictionary.Add("vi-VN", new TitleModel("Nhà phát triển", "Trang web chính thức của sản phẩm", "Hộp thư", "Điện thoại", "Chính sách bảo mật", "sự thỏa thuận của người dùng", "Sản phẩm của chúng tôi"));
                    _companyInformationDictionary.Add("pt-PT", new TitleModel("Desenvolvedores", "Site oficial do produto", "Caixa de correio", "telefone", "Política de Privacidade", "Termo de Acordo do Usuário", "Nossos produtos"));
                    _companyInformationDictionary.Add("ru-RU", new TitleModel("Разработчики", "Официальный сайт продукта", "Почтовый ящик", "Телефон", "политика конфиденциальности", "Пользовательское Соглашение", "Наши продукты"));
                    _companyInformationDictionary.Add("ja-JP", new TitleModel("開発者", "製品公式サイト", "メールボックス", "電話", "個人情報保護方針", "ユーザー規約", "当社の製品"));
                    _companyInformationDictionary.Add("es-ES", new TitleModel("Desarrolladores", "Sitio web oficial del producto", "Buzón", "Teléfono", "Política de privacidad", "Acuerdo del Usuario", "Nuestros productos"));
                    _companyInformationDictionary.Add("ko-KR", new TitleModel("개발자", "제품 공식 웹 사이트", "사서함", "전화", "개인 정보 정책", "사용자 동의", "우리의 제품"));
                    _companyInformationDictionary.Add("th-TH", new TitleModel("นักพัฒนา", "เว็บไซต์อย่างเป็นทางการของผลิตภัณฑ์", "ตู้จดหมาย", "โทรศัพท์", "นโยบายความเป็นส่วนตัว", "ข้อตกลงการใช้", "ผลิตภัณฑ์ของเรา"));
                }
            });
            this.OnPropertyChanged("Developer");
            this.OnPropertyChanged("WebSite");
            this.OnPropertyChanged("Email");
            this.OnPropertyChanged("Phone");
            this.OnPropertyChanged("PrivacyPolicy");
            this.OnPropertyChanged("UserAgreement");
            this.OnPropertyChanged("OurProducts");
        }

        /// <summary>
        /// 产品列表初始化
        /// </summary>
        private async void ProductsInitAsync()
        {
            await Task.Run(() =>
            {
                // Each JSON entry needs a MultiLanguageDictionary with an en-US key, which is used
                // whenever the chosen language has no entry.
                IEnumerable<ProductModel> products = JsonConvert.DeserializeObject<IEnumerable<ProductModel>>(File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"\Products.json"));

                string language = SettingService.Instance.Language;
                if (string.IsNullOrEmpty(language))
                {
                    // When no language is set yet, the operating system's UI culture name, such as
                    // "fr-FR", is used instead.
                    language = CultureInfo.CurrentUICulture.Name;
                }

                foreach (ProductModel product in products)
                {
                    if (product.MultiLanguageDictionary.ContainsKey(language))
                    {
                        product.DisplayName = product.MultiLanguageDictionary[language].DisplayName;
                        product.Description = product.MultiLanguageDictionary[language].Description;
                    }
                    else
                    {
                        product.DisplayName = product.MultiLanguageDictionary["en-US"].DisplayName;
                        product.Description = product.MultiLanguageDictionary["en-US"].Description;
                    }
                    // Each product is added through the dispatcher because the bound collection
                    // must change on the UI thread; Invoke waits for each add to finish.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.ProductsObservableCollection.Add(product);
                    });
                }
            });
        }

        /// <summary>
        /// 集合中元素改变事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void ProductsUpdated(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Raised for every collection change, so the collection property is notified again
            // once per added product.
            this.OnPropertyChanged("ProductsObservableCollection");
        }

        /// <summary>
        /// 语言改编事件
        /// </summary>
        /// <param name="region">地域(地域)</param>
        private void LanguageChangedEventHandler(string region)
        {
            // The language is updated even before any product has loaded; products not yet
            // loaded are localized when they are read.
            this._language = region;
            // Captions that depend on _language are notified again; the fixed *_Value texts
            // and AppVersion are not, except the two links that switch on zh-CN.
            this.OnPropertyChanged("Developer");//开发者
            this.OnPropertyChanged("WebSite");//产品官网
            this.OnPropertyChanged("Email");//邮箱
            this.OnPropertyChanged("Phone");//电话
            this.OnPropertyChanged("PrivacyPolicy");//隐私政策
            this.OnPropertyChanged("PrivacyPolicy_Value");//隐私政策-值
            this.OnPropertyChanged("UserAgreement");//用户协议
            this.OnPropertyChanged("UserAgreement_Value");//用户协议-值
            this.OnPropertyChanged("OurProducts");//我们的产品
            // Each product's setters raise their own PropertyChanged, so list items refresh
            // without the collection being replaced.
            foreach (ProductModel product in this.ProductsObservableCollection)
            {
                // Region is the value that was passed to SettingService.Language, which may
                // differ from the stored code when that code was replaced by en-US; a code
                // with no entry falls back to en-US.
                if (product.MultiLanguageDictionary.ContainsKey(region))
                {
                    product.DisplayName = product.MultiLanguageDictionary[region].DisplayName;
                    product.Description = product.MultiLanguageDictionary[region].Description;
                }
                else
                {
                    product.DisplayName = product.MultiLanguageDictionary["en-US"].DisplayName;
                    product.Description = product.MultiLanguageDictionary["en-US"].Description;
                }
            }
        }
        #endregion
    }
}
