/*
 * Builds PurchaseItem lists from store ProductInfo arrays and filters them for the upgrade screen.
 * DownLoadGoodsTransList and DownLoadGoodsForInternet map each product by its PurchaseLength.
 * DownLoadGoodsForInternet also passes every item through ChangeMicrosoftPriceItemPrice, which
 * fills OriginalPrice, TagText and IsShowTag from either the product's own OrgPrice or a multiple
 * of the one-month product's price. The filter methods take such a list and either drop a
 * retention product or pick out the first matching one, keyed on VIPType or FunctionId. Every
 * method catches its own exceptions and returns null, an empty string or its unchanged input
 * instead, so callers must check results. PrimaryVipWindowCloseAction is a separate close handler
 * that opens a retention window after a purchase dialog closes unpaid.
 */
using Torlavex.Models.Dtos;
using WellaRex.Common;
using WellaRex.View;
using WellaRex.View.WebPay;
using WellaRex.ViewModel.WebPay;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Threading;
using Torlavex.Models.App;
using AppInfo = WellaRex.Common.AppInfo;
using System.Text.RegularExpressions;
using System.Windows;
using Torlavex.AppBase;
using WellaRex.View.Microsoft;
using WellaRex.ViewModel;
namespace WellaRex.UpgradeVersion.Models
{

    /// <summary>
    /// Stateless static helpers; besides their arguments, every branch reads the shared
    /// AppInfo.Current platform flags, so the same input can give different results on different
    /// platforms.
    /// </summary>
    public class GoodsTransHelp
    {
        //在线
        public static List<PurchaseItem> DownLoadGoodsTransList(ProductInfo[] goodsInfos, bool IsUseCoupon, double CouponAmount = 0)
        {
            // Maps store products to items with per-day rates and an optional coupon tag. A null
            // array throws inside the try and comes back as null, as do an empty array and any
            // platform other than Mic.
            try
            {
                // An empty array gives null rather than an empty list.
                if (goodsInfos.Count() == 0)
                {
                    return null;
                }

                if (AppInfo.Current.Platform == PublishPlatform.Mic)
                {
                    var resultData = new List<PurchaseItem>();
                    // Only PurchaseLength 1, 12 and 13 produce items; any other length is left out
                    // of the result.
                    foreach (var item in goodsInfos.ToList())
                    {
                        switch (item.PurchaseLength)
                        {
                            // The monthly rate divides by 30 days and rounds to two places, so a
                            // price of 30 shows "折合: ￥1元/天" and 19.9 shows ￥0.66.
                            case 1:
                                resultData.Add(new PurchaseItem()
                                {
                                    Price = string.Format("￥{0}", item.Price),
                                    Name = item.Name,
                                    StoreID = item.Id,
                                    VIPType = item.PurchaseLength,
                                    Describe = string.Format("折合: ￥{0}元/天", Math.Round((item.Price / 30), 2)),
                                    RealPrice = item.Price.ToString(),
                                    Unit = item.Unit
                                });
                                break;
                            // The yearly rate divides by 360, so 360 becomes 1 per day. With a
                            // coupon, the crossed-out price is the price truncated to an int plus
                            // the coupon: 98.5 with coupon 20 shows ￥118. Without a coupon
                            // OriginalPrice is empty, but TagText is still built from
                            // CouponAmount.
                            case 12:
                                resultData.Add(new PurchaseItem()
                                {
                                    Price = string.Format("￥{0}", item.Price),
                                    Name = item.Name,
                                    StoreID = item.Id,
                                    VIPType = item.PurchaseLength,
                                    Describe = string.Format("折合: ￥{0}元/天", Math.Round((item.Price / 360), 2)),
                                    OriginalPrice = IsUseCoupon ? string.Format("￥{0}", (int)item.Price + CouponAmount) : "",
                                    IsShowTag = true,
                                    IsActive618 = false,
                                    TagText = string.Format("立减{0}", CouponAmount),
                                    Unit = item.Unit,
                                    RealPrice = item.Price.ToString(),
                                });
                                break;
                            // Lifetime shows a fixed per-day text instead of a computed one and
                            // shares the yearly case's coupon handling.
                            case 13:
                                resultData.Add(new PurchaseItem()
                                {
                                    Price = string.Format("￥{0}", item.Price),
                                    Name = item.Name,
                                    StoreID = item.Id,
                                    VIPType = item.PurchaseLength,
                                    Describe = string.Format("折合: ￥{0}元/天", "0.01"),
                                    OriginalPrice = IsUseCoupon ? string.Format("￥{0}", (int)item.Price + CouponAmount) : "",
                                    IsShowTag = true,
                                    IsActive618 = false,
                                    TagText = string.Format("立减{0}", CouponAmount),
                                    Unit = item.Unit,
                                    RealPrice = item.Price.ToString()
                                });
                                break;
                        }
                    }
                    // Sorting by VIPType descending puts lifetime (13) first, then yearly (12),
                    // then monthly (1).
                    resultData = resultData.OrderByDescending(v => v.VIPType).ToList();
                    return resultData;
                }

                // Every platform other than Mic gets null from this method.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 水平一
        /// </summary>
        /// <param name="goodsInfos"></param>
        /// <returns></returns>
        public static List<PurchaseItem> OnLevelVIPPrices(List<PurchaseItem> goodsInfos)
        {
            // On the Russia variant, drops only the item whose FunctionId matches the ID below;
            // elsewhere, drops every VIPType 3 item. The returned list is new but holds the same
            // PurchaseItem instances in their original order; a null input throws and comes back
            // as null.
            try
            {
                //首先判断当前支付类型
                List<PurchaseItem> purchaseItemVIPLevels = new List<PurchaseItem>();
                //美译软件排出美俄化VIP
                if (AppInfo.Current.IsMicRussia)
                {
                    foreach (var item in goodsInfos)
                    {
                        if (item.FunctionId != "V_1_3_873214")
                        {
                            purchaseItemVIPLevels.Add(item);
                        }
                    }
                }
                else
                {
                    // An empty input skips the loop and returns an empty list, not null.
                    if (goodsInfos.Count > 0)
                    {
                        foreach (var item in goodsInfos)
                        {
                            if (item.VIPType != 3)
                            {
                                purchaseItemVIPLevels.Add(item);
                            }
                        }
                    }
                }
                return purchaseItemVIPLevels;
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// 水平一
        /// </summary>
        /// <param name="goodsInfos"></param>
        /// <returns></returns>
        public static List<PurchaseItem> OtherPlatformOnLevelVIPPrices(List<PurchaseItem> goodsInfos)
        {
            // Drops the item with the given FunctionId and keeps the rest in order. A null input
            // is checked explicitly and returns null.
            try
            {
                if (goodsInfos == null)
                {
                    return null;
                }
                //首先判断当前支付类型
                List<PurchaseItem> purchaseItemVIPLevels = new List<PurchaseItem>();
                foreach (var item in goodsInfos)
                {
                    if (item.FunctionId != "V_0_13_979986")
                    {
                        purchaseItemVIPLevels.Add(item);
                    }
                }
                return purchaseItemVIPLevels;
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// 继续保留VIP渠道
        /// </summary>
        /// <param name="goodsInfos"></param>
        /// <returns></returns>
        public static List<PurchaseItem> GetRetainVIPPrices(List<PurchaseItem> goodsInfos)
        {
            // Returns a list of at most one item: the first with VIPType 3, the tier that
            // OnLevelVIPPrices removes off the Russia variant. An empty input gives an empty list,
            // a null input gives null.
            try
            {
                List<PurchaseItem> purchaseItemVIP = new List<PurchaseItem>();
                if (goodsInfos.Count > 0)
                {
                    //默认根据目录3来判断,所有微软商店相关的商品连续保留，都按照这个规则来
                    foreach (var item in goodsInfos)
                    {
                        if (item.VIPType == 3)
                        {
                            purchaseItemVIP.Add(item);
                            // The break stops at the first match, so later duplicates are never
                            // added.
                            break;
                        }
                    }
                }
                return purchaseItemVIP;
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// 美提商店
        /// </summary>
        /// <param name="goodsInfos"></param>
        /// <returns></returns>
        public static List<PurchaseItem> GetRetainRusissaVIPPrices(List<PurchaseItem> goodsInfos)
        {
            // Counterpart for the Russia variant: picks the first item whose FunctionId is the one
            // OnLevelVIPPrices excludes there. The result has zero or one element; a null input
            // gives null.
            try
            {
                List<PurchaseItem> purchaseItemVIP = new List<PurchaseItem>();
                if (goodsInfos.Count > 0)
                {
                    foreach (var item in goodsInfos)
                    {
                        if (item.FunctionId == "V_1_3_873214")
                        {
                            purchaseItemVIP.Add(item);
                            break;
                        }
                    }
                }
                return purchaseItemVIP;
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// 微软商店续费VIP
        /// </summary>
        /// <param name="goodsInfos"></param>
        /// <returns></returns>
        public static List<PurchaseItem> GetRetainNoMicVIPPrices(List<PurchaseItem> goodsInfos)
        {
            // Picks the first item whose FunctionId is the one OtherPlatformOnLevelVIPPrices
            // excludes. The result has zero or one element; a null input gives null.
            try
            {
                List<PurchaseItem> purchaseItemVIP = new List<PurchaseItem>();
                if (goodsInfos.Count > 0)
                {
                    foreach (var item in goodsInfos)
                    {
                        if (item.FunctionId == "V_0_13_979986")
                        {
                            purchaseItemVIP.Add(item);
                            break;
                        }
                    }
                }
                return purchaseItemVIP;
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// 美提商店挽留VIP
        /// </summary>
        /// <param name="goodsInfos"></param>
        /// <returns></returns>
        public static List<PurchaseItem> GetPerviousRusissaVIPPrices(List<PurchaseItem> goodsInfos)
        {
            // Picks the first item with this FunctionId, giving zero or one element; a null input
            // gives null.
            try
            {
                List<PurchaseItem> purchaseItemVIP = new List<PurchaseItem>();
                if (goodsInfos.Count > 0)
                {
                    foreach (var item in goodsInfos)
                    {
                        if (item.FunctionId == "V_1_13_873216")
                        {
                            purchaseItemVIP.Add(item);
                            break;
                        }
                    }
                }
                return purchaseItemVIP;
            }
            catch (Exception)
            {

                return null;
            }

        }

        /// <summary>
        /// 微软商店挽留VIP
        /// </summary>
        /// <param name="goodsInfos"></param>
        /// <returns></returns>
        public static List<PurchaseItem> GetPerviousNoMicVIPPrices(List<PurchaseItem> goodsInfos)
        {  //V_0_13_949213
            // Picks the first item with the FunctionId matched below, giving zero or one element;
            // a null input gives null.
            try
            {
                List<PurchaseItem> purchaseItemVIP = new List<PurchaseItem>();
                if (goodsInfos.Count > 0)
                {
                    foreach (var item in goodsInfos)
                    {
                        if (item.FunctionId == "V_0_13_949213")
                        {
                            purchaseItemVIP.Add(item);
                            break;
                        }
                    }
                }
                return purchaseItemVIP;
            }
            catch (Exception)
            {

                return null;
            }

        }

        public static List<PurchaseItem> DownLoadGoodsForInternet(ProductInfo[] goodsInfos)
        {
            // Maps products to items on every platform and runs each one through
            // ChangeMicrosoftPriceItemPrice, with the one-month product as its price base. An empty
            // array returns null, and so does any failure. That includes an array with no
            // PurchaseLength 1 product, because First throws on the empty match.
            try
            {
                if (goodsInfos.Count() == 0)
                {
                    return null;
                }

                // The Mic branch differs from the other branch only in how the price text is
                // chosen.
                if (AppInfo.Current.Platform == PublishPlatform.Mic)
                {
                    var resultData = new List<PurchaseItem>();
                    // The first one-month product becomes the base for the yearly and lifetime
                    // crossed-out prices computed on Mic.
                    var baseitem = goodsInfos.Where(item_base => item_base.PurchaseLength == 1).First();
                    foreach (var item in goodsInfos.ToList())
                    {
                        // Mic keeps the store's formatted price text. The Russia variant rebuilds
                        // it from Symbol and Price, so "$" and 4.99 give "$4.99".
                        string formatterPrice = item.FormattedPrice;
                        if (AppInfo.Current.IsMicRussia)
                        {
                            formatterPrice = string.Format("{0}{1}", item.Symbol, item.Price);
                        }

                        // Lengths 1, 12, 13 and 3 get identical items, and only the discount step
                        // differs by length; any other length is left out.
                        switch (item.PurchaseLength)
                        {
                            case 1:
                                // StoreID takes the PlatformId of the first platform config. A
                                // null PlatformConfigs gives a null StoreID, but an empty one
                                // throws, and the whole call then returns null. ProductInfo keeps
                                // the source product on the item.
                                PurchaseItem monthlyItem = new PurchaseItem()
                                {
                                    Price = item.Price.ToString(),
                                    Name = item.Name,
                                    StoreID = item.PlatformConfigs?.First().PlatformId,
                                    VIPType = item.PurchaseLength,
                                    FormattedPrice = formatterPrice,
                                    Unit = item.Unit,
                                    Symbol = item.Symbol,
                                    FunctionId = item.Id,
                                    ProductInfo = item,
                                };
                                // ChangeMicrosoftPriceItemPrice edits the item it is given and
                                // returns that same instance.
                                monthlyItem = ChangeMicrosoftPriceItemPrice(item, baseitem, monthlyItem);
                                resultData.Add(monthlyItem);
                                break;
                            case 12:
                                PurchaseItem yearlyItem = new PurchaseItem()
                                {
                                    Price = item.Price.ToString(),
                                    Name = item.Name,
                                    StoreID = item.PlatformConfigs?.First().PlatformId,
                                    VIPType = item.PurchaseLength,
                                    FormattedPrice = formatterPrice,
                                    Unit = item.Unit,
                                    Symbol = item.Symbol,
                                    FunctionId = item.Id,
                                    ProductInfo = item,
                                };
                                yearlyItem = ChangeMicrosoftPriceItemPrice(item, baseitem, yearlyItem);
                                resultData.Add(yearlyItem);
                                break;
                            case 13:
                                PurchaseItem lifetimeItem = new PurchaseItem()
                                {
                                    Price = item.Price.ToString(),
                                    Name = item.Name,
                                    StoreID = item.PlatformConfigs?.First().PlatformId,
                                    VIPType = item.PurchaseLength,
                                    FormattedPrice = formatterPrice,
                                    Unit = item.Unit,
                                    Symbol = item.Symbol,
                                    FunctionId = item.Id,
                                    ProductInfo = item,
                                };
                                lifetimeItem = ChangeMicrosoftPriceItemPrice(item, baseitem, lifetimeItem);
                                resultData.Add(lifetimeItem);
                                break;
                            case 3:
                                PurchaseItem retentionItem = new PurchaseItem()
                                {
                                    Price = item.Price.ToString(),
                                    Name = item.Name,
                                    StoreID = item.PlatformConfigs?.First().PlatformId,
                                    VIPType = item.PurchaseLength,
                                    FormattedPrice = formatterPrice,
                                    Unit = item.Unit,
                                    Symbol = item.Symbol,
                                    FunctionId = item.Id,
                                    ProductInfo = item,
                                };
                                retentionItem = ChangeMicrosoftPriceItemPrice(item, baseitem, retentionItem);
                                resultData.Add(retentionItem);
                                break;
                        }
                    }
                    // The result is ordered 13, 12, 3, 1 by VIPType.
                    resultData = resultData.OrderByDescending(v => v.VIPType).ToList();
                    return resultData;
                }
                else
                {
                    // Other platforms need the same one-month base product and fail to null
                    // without one.
                    var resultData = new List<PurchaseItem>();
                    var baseitem = goodsInfos.Where(item_base => item_base.PurchaseLength == 1).First();
                    foreach (var item in goodsInfos.ToList())
                    {
                        // Off Mic, the price text is always Symbol followed by Price, never the
                        // store's formatted text.
                        string formatterPrice = string.Format("{0}{1}", item.Symbol, item.Price);

                        switch (item.PurchaseLength)
                        {
                            case 1:
                                PurchaseItem monthlyItem = new PurchaseItem()
                                {
                                    Price = item.Price.ToString(),
                                    Name = item.Name,
                                    StoreID = item.PlatformConfigs?.First().PlatformId,
                                    VIPType = item.PurchaseLength,
                                    FormattedPrice = formatterPrice,
                                    Unit = item.Unit,
                                    Symbol = item.Symbol,
                                    FunctionId = item.Id,
                                    ProductInfo = item,
                                };
                                monthlyItem = ChangeMicrosoftPriceItemPrice(item, baseitem, monthlyItem);
                                resultData.Add(monthlyItem);
                                break;
                            case 12:
                                PurchaseItem yearlyItem = new PurchaseItem()
                                {
                                    Price = item.Price.ToString(),
                                    Name = item.Name,
                                    StoreID = item.PlatformConfigs?.First().PlatformId,
                                    VIPType = item.PurchaseLength,
                                    FormattedPrice = formatterPrice,
                                    Unit = item.Unit,
                                    Symbol = item.Symbol,
                                    FunctionId = item.Id,
                                    ProductInfo = item,
                                };
                                yearlyItem = ChangeMicrosoftPriceItemPrice(item, baseitem, yearlyItem);
                                resultData.Add(yearlyItem);
                                break;
                            case 13:
                                PurchaseItem lifetimeItem = new PurchaseItem()
                                {
                                    Price = item.Price.ToString(),
                                    Name = item.Name,
                                    StoreID = item.PlatformConfigs?.First().PlatformId,
                                    VIPType = item.PurchaseLength,
                                    FormattedPrice = formatterPrice,
                                    Unit = item.Unit,
                                    Symbol = item.Symbol,
                                    FunctionId = item.Id,
                                    ProductInfo = item,
                                };
                                lifetimeItem = ChangeMicrosoftPriceItemPrice(item, baseitem, lifetimeItem);
                                resultData.Add(lifetimeItem);
                                break;
                            case 3:
                                PurchaseItem retentionItem = new PurchaseItem()
                                {
                                    Price = item.Price.ToString(),
                                    Name = item.Name,
                                    StoreID = item.PlatformConfigs?.First().PlatformId,
                                    VIPType = item.PurchaseLength,
                                    FormattedPrice = formatterPrice,
                                    Unit = item.Unit,
                                    Symbol = item.Symbol,
                                    FunctionId = item.Id,
                                    ProductInfo = item,
                                };
                                retentionItem = ChangeMicrosoftPriceItemPrice(item, baseitem, retentionItem);
                                resultData.Add(retentionItem);
                                break;
                        }
                    }
                    // The result has the same descending VIPType order as the Mic branch.
                    resultData = resultData.OrderByDescending(v => v.VIPType).ToList();
                    return resultData;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static List<PurchaseItem> DownLoadGoodsForScripReturnVIP(ProductInfo[] goodsInfos)
        {
            // Maps every product, whatever its PurchaseLength, and computes no discount.
            // OriginalPrice is always Symbol followed by OrgPrice, so "$" and 9.99 give "$9.99".
            // An empty array returns null.
            try
            {
                if (goodsInfos.Count() == 0)
                {
                    return null;
                }
                var resultData = new List<PurchaseItem>();
                // If no one-month product exists, First throws here and the call returns null.
                var baseitem = goodsInfos.Where(item_base => item_base.PurchaseLength == 1).First();
                foreach (var item in goodsInfos.ToList())
                {
                    // FormattedPrice comes straight from the product, and ProductInfo is left
                    // unset on these items.
                    PurchaseItem purchaseItem = new PurchaseItem()
                    {
                        Price = item.Price.ToString(),
                        Name = item.Name,
                        StoreID = item.PlatformConfigs?.First().PlatformId,
                        VIPType = item.PurchaseLength,
                        FormattedPrice = item.FormattedPrice,
                        Unit = item.Unit,
                        Symbol = item.Symbol,
                        FunctionId = item.Id,
                        OriginalPrice = string.Format("{0}{1}", item.Symbol, item.OrgPrice)
                    };
                    resultData.Add(purchaseItem);
                }
                // The result is ordered by VIPType, highest first.
                resultData = resultData.OrderByDescending(v => v.VIPType).ToList();
                return resultData;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取货币符号
        /// </summary>
        public static string ExtractCurrencySymbol(string input)
        {
            // Returns the first character that is not a digit, dot, comma or whitespace. So
            // "¥12.50" gives "¥", "12,50 €" gives "€", and "US$5" gives "U".
            try
            {
                Match match = Regex.Match(input, @"[^\d.,\s]");
                if (match.Success)
                {
                    return match.Value;
                }

                // A string made only of digits and dots gives an empty string; a null input throws
                // and is caught the same way.
                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// 替换货币文本
        /// </summary>
        /// <param name="source"></param>
        /// <param name="newNumber"></param>
        /// <returns></returns>
        private static string ReplaceCurrencyNumber(string source, string newNumber)
        {
            try
            {
                // The pattern matches every integer or decimal in the source, and Regex.Replace
                // replaces all of them, not just the first.
                string pattern = @"\d+(?:\.\d+)?";
                // A whole number gets ".00" appended, so source "$9.99" with "12" becomes
                // "$12.00", while "12.5" is inserted as is. A null newNumber throws and gives an
                // empty string.
                string fixedNumber = newNumber.Contains(".") ? newNumber : newNumber + ".00";
                return Regex.Replace(source, pattern, fixedNumber);
            }
            catch (Exception)
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// 计算折扣
        /// </summary>
        /// <param name="goodsInfo"></param>
        /// <param name="baseItem"></param>
        /// <param name="purchaseItem"></param>
        /// <returns></returns>
        public static PurchaseItem ChangeMicrosoftPriceItemPrice(Torlavex.Models.App.ProductInfo goodsInfo, Torlavex.Models.App.ProductInfo baseItem, PurchaseItem purchaseItem)
        {
            // Sets OriginalPrice, TagText and IsShowTag on purchaseItem in place and returns the
            // same object; on any exception the item comes back as it stood.
            try
            {
                // Mic without the Russia flag derives the crossed-out price from the monthly base
                // product. Mic with the Russia flag, and every other platform, use the product's
                // own OrgPrice.
                if (AppInfo.Current.Platform == PublishPlatform.Mic)
                {
                    if (AppInfo.Current.IsMicRussia)
                    {
                        // The discount is 1 − Price/OrgPrice, rounded to two places with
                        // Math.Round's default to-even midpoint rule. Price 60 and OrgPrice 100
                        // give 0.4, and the tag reads "-40%".
                        var priceRatio = (double)(goodsInfo.Price / goodsInfo.OrgPrice);
                        var discount = 1 - priceRatio;
                        double roundedDiscount = Math.Round(discount, 2);
                        string text = string.Format("-{0}%", roundedDiscount * 100);
                        // The tag and crossed-out price are written only when the original price
                        // is non-zero and above the current price. An undiscounted product keeps
                        // whatever OriginalPrice and TagText it already had.
                        if (goodsInfo.OrgPrice != 0 && goodsInfo.OrgPrice > goodsInfo.Price)
                        {
                            purchaseItem.OriginalPrice = string.Format("{0}{1}", goodsInfo.Symbol, goodsInfo.OrgPrice);
                            purchaseItem.TagText = text;
                            purchaseItem.IsShowTag = true;
                        }
                    }
                    else
                    {
                        // Here the reference price is a multiple of the monthly base product's
                        // price, shown with the base product's symbol.
                        var originalPriceText = string.Empty;
                        var basePrice = baseItem.Price;
                        var baseSymbol = baseItem.Symbol;
                        var lastText = string.Empty;
                        if (goodsInfo.PurchaseLength == 12)
                        {
                            //折扣价格=年价格（4月价格）
                            var discountPrice = basePrice * 4;
                            var goodsPrice = goodsInfo.Price;
                            var priceRatio = (double)(goodsPrice / discountPrice);
                            var discount = 1 - priceRatio;
                            double roundedDiscount = Math.Round(discount, 2);
                            lastText = string.Format("-{0}%", roundedDiscount * 100);
                            originalPriceText = baseSymbol + discountPrice;
                            // originalPriceText always holds at least the number text, so the outcome rests
                            // on the reference exceeding the price; a yearly price at or above
                            // four months gets no tag.
                            if (!String.IsNullOrEmpty(originalPriceText) && discountPrice > goodsPrice)
                            {
                                purchaseItem.OriginalPrice = originalPriceText;
                                purchaseItem.TagText = lastText;
                                purchaseItem.IsShowTag = true;
                            }
                            return purchaseItem;
                        }
                        else if (goodsInfo.PurchaseLength == 13)
                        {
                            //永久折扣价格=8*月价格
                            var discountPrice = basePrice * 8;
                            var goodsPrice = goodsInfo.Price;
                            var priceRatio = (double)(goodsPrice / discountPrice);
                            var discount = 1 - priceRatio;
                            double roundedDiscount = Math.Round(discount, 2);
                            lastText = string.Format("-{0}%", roundedDiscount * 100);
                            originalPriceText = baseSymbol + discountPrice;
                            // A lifetime price at or above eight monthly prices leaves the item
                            // untagged.
                            if (!String.IsNullOrEmpty(originalPriceText) && discountPrice > goodsPrice)
                            {
                                purchaseItem.OriginalPrice = originalPriceText;
                                purchaseItem.TagText = lastText;
                                purchaseItem.IsShowTag = true;
                            }
                            return purchaseItem;
                        }
                        else
                        {
                            // Any other length, including monthly and VIPType 3, explicitly gets
                            // no tag on this path.
                            purchaseItem.IsShowTag = false;
                            return purchaseItem;
                        }
                    }
                }
                else
                {
                    // Other platforms use the same OrgPrice rule as the Russia variant: Price 45
                    // with OrgPrice 90 gives "-50%".
                    var priceRatio = (double)(goodsInfo.Price / goodsInfo.OrgPrice);
                    var discount = 1 - priceRatio;
                    double roundedDiscount = Math.Round(discount, 2);
                    string text = string.Format("-{0}%", roundedDiscount * 100);
                    if (goodsInfo.OrgPrice != 0 && goodsInfo.OrgPrice > goodsInfo.Price)
                    {
                        purchaseItem.OriginalPrice = string.Format("{0}{1}", goodsInfo.Symbol, goodsInfo.OrgPrice);
                        purchaseItem.TagText = text;
                        purchaseItem.IsShowTag = true;
                    }
                }
                purchaseItem.IsShowTag = false;
                return purchaseItem;
            }
            catch (Exception)
            {

                // On failure, the item keeps whatever fields were set before the exception.
                return purchaseItem;
            }
        }

        /// <summary>
        /// Reacts to a purchase window closing; nothing happens after a successful payment. The
        /// window's exact runtime type picks the branch, and subclasses do not match a typeof
        /// comparison. Each retention window opens with the application's main window as its
        /// argument.
        /// </summary>
        public static void PrimaryVipWindowCloseAction(GoodsWindowClosedEventArgs e)
        {
            if (!e.PaySuccess)
            {
                // The Microsoft Store dialog leads to a retention window only on the Mic platform,
                // and only once UserAccountHelper.GoodsPurchaseList is non-null.
                if ((e.Window.GetType() == typeof(MicNewVIPControl)))
                {
                    if (AppInfo.Current.Platform == PublishPlatform.Mic)
                    {
                        if (UserAccountHelper.GoodsPurchaseList != null)
                        {
                            //美提软件挽留弹框
                            if (AppInfo.Current.IsMicRussia)
                            {
                                //挽留VIP的弹框
                                Torlavex.AppBase.AppManager.Current.Payment.OpenCustomGoodsWindow<MicRetainPopupWindow, MicRetainPopupWindowViewModel>(Application.Current.MainWindow);
                            }
                            else
                            {
                                Torlavex.AppBase.AppManager.Current.Payment.OpenCustomGoodsWindow<MicNewVIPRetainWindow, MicNewVIPRetainViewModel>(Application.Current.MainWindow);

                            }
                        }
                    }

                }
                else if (e.Window.GetType() == typeof(WebPayNewVIPControl))
                {
                    if (AppInfo.Current.Platform != PublishPlatform.Mic)
                    {
                        //挽留弹框
                        Torlavex.AppBase.AppManager.Current.Payment.OpenCustomGoodsWindow<WebPayRetainPopupWindow, WebPayRetainPopupWindowViewModel>(Application.Current.MainWindow);//官网挽留VIP弹框
                    }

                }

            }
        }
    }
}
