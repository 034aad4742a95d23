/*
 * Builds the list of products to buy by matching the app's own product records against the add-ons
 * the Windows store reports for this app. The base records supply ids, purchase lengths and
 * original prices. Each store add-on whose store id appears in a record's store-platform config
 * becomes an entry with the store's title, list price, currency code and formatted price. When the
 * store reports no add-ons, an empty array is returned.
 */
using Torlavex.Common;
using Torlavex.Models.App;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Windows.Services.Store;

namespace Torlavex.AppBase
{
    public class MicrosoftProductRepository : ProductRepositoryBase
    {
        public override async Task<ProductInfo[]> GetProductsAsync(string groupId = "default")
        {
            TorlavexDev.Logger.Debug($"商品获取参数groupId是 {groupId}", nameof(GetProductsAsync));
            var products = await base.GetProductsAsync(groupId);

            // Keeps one store id per base record that has a store-platform config; for example,
            // three records with two such configs give two ids.
            var productIds = products
                .Select(x => x.PlatformConfigs.FirstOrDefault(m => m.Platform == PayType.MicrosoftStore.ToString())?.PlatformId)
                .Where(id => id != null)
                .ToList();

            var finalProductList = new List<ProductInfo>();

            var storeContext = MicrosoftStoreHelper.GetDefaultStoreContext();

            //Durable、Consumable 和 Subscription。
            StoreProductQueryResult associatedProductsResult = await storeContext.GetAssociatedStoreProductsAsync(new[] { "Durable", "Consumable", "Subscription" });

            if (associatedProductsResult.Products.Count == 0)
            {
                TorlavexDev.Logger.Debug("微软商品获取到了0", nameof(GetProductsAsync));
                return finalProductList.ToArray();
            }

            // The order comes from the first SKU's custom developer data, compared as strings in
            // descending order, not from the base list.
            foreach (var item in associatedProductsResult.Products.OrderByDescending(x => x.Value.Skus[0].CustomDeveloperData))
            {
                StoreProduct product = item.Value;
                TorlavexDev.Logger.Debug($"微软商品{product.StoreId}", nameof(GetProductsAsync));


                if (productIds.Contains(product.StoreId))
                {
                    // The earlier Contains check means a matching base record exists here.
                    ProductInfo service = products.ToList().FirstOrDefault(x => x.PlatformConfigs.Any(m => m.Platform == PayType.MicrosoftStore.ToString() && m.PlatformId == product.StoreId));

                    // The numeric list price is read from the store's extended JSON: first display
                    // SKU availability, then first availability, then its order-management price.
                    // FormattedPrice below keeps the localized text.
                    double orgPrice = Windows.Data.Json.JsonObject.Parse(product.ExtendedJsonData)["DisplaySkuAvailabilities"].GetArray()[0].GetObject()["Availabilities"].GetArray()[0].GetObject()["OrderManagementData"].GetObject()["Price"].GetObject()["ListPrice"].GetNumber();

                    // Price comes from the store and OrgPrice from the base record; every entry
                    // gets purchasing type "subscribe" and a buy count of zero.
                    ProductInfo addProduct = new ProductInfo()
                    {
                        Id = service.Id,
                        BuyCount = 0,
                        Name = product.Title,
                        OrgName = product.Title,
                        Price = (decimal)orgPrice,
                        OrgPrice = service.OrgPrice,
                        Recommended = false,
                        Unit = product.Price.CurrencyCode,
                        FormattedPrice = product.Price.FormattedPrice,
                        Symbol = ExtractCurrencySymbol(product.Price.FormattedPrice),
                        PurchasingType = "subscribe",
                        PurchaseLength = service.PurchaseLength,
                        PlatformConfigs = service.PlatformConfigs
                    };
                    finalProductList.Add(addProduct);
                }

            }
            return finalProductList.ToArray();
        }

        /// <summary>
        /// Returns the first character that is not a digit, dot, comma or whitespace, so "€9.99" and "9,99 €" give "€".
        /// Null input makes Regex.Match throw, and the catch turns that into an empty string.
        /// </summary>
        public string ExtractCurrencySymbol(string input)
        {
            try
            {
                System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(input, @"[^\d.,\s]");
                if (match.Success)
                {
                    return match.Value;
                }

                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Replaces every number in source with newNumber, adding ".00" when newNumber has no dot,
        /// so ("$9.99", "5") gives "$5.00". A null newNumber throws inside the try and yields an
        /// empty string.
        /// </summary>
        private static string ReplaceCurrencyNumber(string source, string newNumber)
        {
            try
            {
                string pattern = @"\d+(?:\.\d+)?";
                string replacement = newNumber.Contains(".") ? newNumber : newNumber + ".00";

                return System.Text.RegularExpressions.Regex.Replace(source, pattern, replacement);
            }
            catch (Exception)
            {

                return string.Empty;
            }


        }
    }
}
