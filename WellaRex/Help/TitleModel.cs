/*
 * Holds one language's seven captions for the company-details area; ProductService keeps one
 * instance per culture name and picks the current one.
 */
namespace WellaRex.Help
{
    /// <summary>
    /// 底部标题对象
    /// </summary>
    internal class TitleModel
    {
        /// <summary>
        /// 开发者
        /// </summary>
        public string Developer { get; set; }
        /// <summary>
        /// 官网
        /// </summary>
        public string WebSite { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }


        /// <summary>
        /// 电话
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// 隐私政策
        /// </summary>
        public string PrivacyPolicy { get; set; }
        /// <summary>
        /// 用户协议
        /// </summary>
        public string UserAgreement { get; set; }

        /// <summary>
        /// 我们的产品
        /// </summary>
        public string OurProducts { get; set; }

        /// <summary>
        /// The arguments are positional and all strings, so passing them in any order other than
        /// Developer, WebSite, Email, Phone, PrivacyPolicy, UserAgreement, OurProducts would
        /// silently put captions under the wrong labels.
        /// </summary>
        public TitleModel(string developer,string website, string email, string phone,string privacyPolicy,string userAgreement, string ourProducts)
        {
            this.Developer = developer;
            this.WebSite = website;
            this.Email = email;
            this.Phone = phone;
            this.PrivacyPolicy = privacyPolicy;
            this.UserAgreement = userAgreement;
            this.OurProducts = ourProducts;
        }
    }
}
