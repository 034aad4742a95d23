/*
 * Holds one priced offer for the upgrade screen, as strings and display flags that the
 * GoodsTransHelp mapping methods fill in.
 */
using Torlavex.Models.Dtos;


namespace WellaRex.UpgradeVersion.Models
{
    public class PurchaseItem
    {
        private string displayPrice;
    
        private bool isShowTag;

        private string tagText;

        private bool isActive618;  

        public string Name { get; set; } //方案名        

        /// <summary>
        /// Falls back to Price when the stored value is null, empty or whitespace, so it equals
        /// Price unless set on its own.
        /// </summary>
        public string DisplayPrice { get { if (string.IsNullOrWhiteSpace(displayPrice)) { return Price; } else { return displayPrice; } } set { displayPrice = value; } } //显示价格   

        public string Price { get; set; } //价格

        public string RealPrice { get; set; } //实际价格

        public string Deduction { get {
                // DisplayPrice minus Price after removing "¥": "¥128" and "¥98" give "30". If
                // either value fails to parse the result is "0", and an unset DisplayPrice also
                // yields 0.
                if (double.TryParse(DisplayPrice.Replace("¥", ""), out double value1) && double.TryParse(Price.Replace("¥", ""), out double value2))
                {
                    return (value1 - value2).ToString();
                }
                return "0";
            } }

        public string StoreID { get; set; } //微软商店ID

        public bool IsTrail { get; set; } = false;

        private bool isRenw = false;

        public bool IsRecommand { get; set; } //是否推荐

        public bool IsShowBundlingSell { get; set; } //是否显示捆绑项

        /// <summary>
        /// GoodsTransHelp also uses 3, the tier that GetRetainVIPPrices picks out and
        /// OnLevelVIPPrices drops off the Russia variant.
        /// </summary>
        public int? VIPType { get; set; } //会员类型，1代表月会员，12代表年会员，13代表终身会员

        public string FormattedPrice { get; set; }

        public string OriginalPrice { get; set; }

        public double OriginalPriceNum { get; set; }

        public string Describe { get; set; }

        public string SubscriptPath { get; set; }

        public bool IsShowTag { get { return isShowTag; } set { isShowTag = value; } }

        public string TagText { get { return tagText; } set { tagText = value; } }

        public bool IsRenw { get { return isRenw; } set { isRenw = value; } }

        public bool IsActive618
        {
            get
            {
                return isActive618;
            }
            set
            {
                isActive618 = value;
            }
        }
        public string Unit { get; set; }

        public string Symbol { get; set; }

        public string FunctionId { get; set; }

        /// <summary>
        /// The source product; among the shown mappers, only DownLoadGoodsForInternet sets it.
        /// </summary>
        public Torlavex.Models.App.ProductInfo ProductInfo { get; set; }
    }
}
