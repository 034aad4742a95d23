// Stand-in for EasyPay's PurchaseItem model (not in this repository): one row of the VIP price list.
namespace EasyPay.Model
{
    public class PurchaseItem
    {
        private string displayPrice;

        public string Name { get; set; }

        public string Price { get; set; }

        /// <summary>
        /// Equals Price unless set on its own.
        /// </summary>
        public string DisplayPrice
        {
            get { return string.IsNullOrWhiteSpace(displayPrice) ? Price : displayPrice; }
            set { displayPrice = value; }
        }

        public string StoreID { get; set; }

        public int? VIPType { get; set; }

        public bool IsRecommand { get; set; }
    }
}
