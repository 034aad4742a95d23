/*
 * Backs the first premium-membership purchase window. OnLoad records the login state, reports a
 * page view and subscribes to order status changes. OnLoadedAsync then fills the offer list from
 * the shared goods cache and preselects the first offer. Purchase checks that offers loaded, signs
 * the user in when needed and hands the selected product to the payment service through
 * PurchaseAction. The first order status change, or a close, reports an event and closes the
 * window.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using GalaSoft.MvvmLight.Command;
using Torlavex.AppBase;
using Torlavex.Analysis.Models;
using Torlavex.Models.App;
using AppInfo = WellaRex.Common.AppInfo;
using Torlavex.Tools;
using WellaRex.Common;
using WellaRex.Controls.WebPay;
using WellaRex.Enums;
using WellaRex.UpgradeVersion;
using WellaRex.UpgradeVersion.Models;
using WellaRex.Utils;
using EventBuiredReport;
using Torlavex.AppBase.Pay;
using System.Windows.Controls;

namespace WellaRex.ViewModel.WebPay
{
    /// <summary>
    /// View model for the first purchase window; every exit path below ends by closing the
    /// inherited Window.
    /// </summary>
    public class WebPayNewVIPViewModel : GoodsObservableObjects
    {
        #region 成员变量

        /// <summary>
        /// Set to false at the start of loading and to true only when the shared goods list has at
        /// least one entry.
        /// </summary>
        private bool isGetPurchaseItemSuccess;
        private PurchaseItem selectedPurchaseItem;
        private PrivilegeStatus privilegeStatus;
        private ObservableCollection<PurchaseItem> purchaseItems;
        private LoginState loginStatus;
        private bool isUseCoupon = true;
        /// <summary>
        /// Starts true so the waiting ring shows until an offer list has been built.
        /// </summary>
        private bool isShowCircleProgress = true;
        /// <summary>
        /// True while Purchase runs; CanPurchase refuses while it is set.
        /// </summary>
        private bool purchaseDoubleClickPrevent;
        public static DispatcherTimer CouponCountDownTimer;

        #endregion

        #region 重写属性

        public override string WindowName
        {
            get
            {
                return "Vip_first_page";
            }
        }

        /// <summary>
        /// 二维码展示
        /// </summary>
        private void LoadQrcodeAsync()
        {
        }

        /// <summary>
        /// 获取商品和优惠券信息是否成功
        /// </summary>
        public bool IsGetPurchaseItemSuccess
        {
            get => isGetPurchaseItemSuccess;
            set => Set("IsGetPurchaseItemSuccess", ref isGetPurchaseItemSuccess, value);
        }

        /// <summary>
        /// 是否使用优惠券
        /// </summary>
        public bool IsUseCoupon
        {
            get { return isUseCoupon; }
            set { Set("IsUseCoupon", ref isUseCoupon, value); }
        }

        /// <summary>
        /// 选中的价格产品
        /// </summary>
        public PurchaseItem SelectedPurchaseItem
        {
            get => selectedPurchaseItem;
            set => Set("SelectedPurchaseItem", ref selectedPurchaseItem, value);
        }

        /// <summary>
        /// VIP1页面数据状态
        /// </summary>
        public PrivilegeStatus PrivilegeStatus
        {
            get => privilegeStatus;
            // Raises no change for PrivilegeStatus itself, only for the three dependent display
            // flags, so those views re-read their state.
            set
            {
                privilegeStatus = value;
                RaisePropertyChanged("IsShowCircleProgress");
                RaisePropertyChanged("IsShowReloading");
                RaisePropertyChanged("IsShowVIPPrivilege");
            }
        }

        /// <summary>
        /// 展示初始化等待环
        /// </summary>
        public bool IsShowCircleProgress
        {
            get { return isShowCircleProgress; }
            set
            {
                isShowCircleProgress = value;
                RaisePropertyChanged("IsShowCircleProgress");
            }
        }

        /// <summary>
        /// 购买商品列表
        /// </summary>
        public ObservableCollection<PurchaseItem> PurchaseItems
        {
            get => purchaseItems;
            set => Set("PurchaseItems", ref purchaseItems, value);
        }

        /// <summary>
        /// 是否显示暂未购买优惠券
        /// </summary>
        public bool IsShowReadyBuy
        {
            get
            {
                // True only for a signed-in user who is already VIP. The UserLoginStatus setter
                // raises this property's change, so the value refreshes whenever the login state
                // is read.
                return this.UserLoginStatus == LoginState.Logged && AppManager.Current.Account.User.IsVip;
            }
        }

        public LoginState UserLoginStatus
        {
            get
            {
                return loginStatus;
            }
            set
            {
                // Notifies the dependent flags rather than UserLoginStatus itself.
                loginStatus = value;
                RaisePropertyChanged("IsShowCircleProgress");
                RaisePropertyChanged("IsShowReadyBuy");
            }
        }
        public bool PurchaseDoubleClickPrevent
        {
            get => purchaseDoubleClickPrevent;
            set
            {
                purchaseDoubleClickPrevent = value;
                this.PurchaseCommand?.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region 命令

        public RelayCommand LoadCommand
        {
            // Builds a new command around OnLoad on every read.
            get { return new RelayCommand(OnLoad); }
        }

        public RelayCommand CloseCommand
        {
            get { return new RelayCommand(OnClose); }
        }

        /// <summary>
        /// Assigned in OnLoad, so it stays null until the load command has run.
        /// </summary>
        public RelayCommand<PurchaseItem> ItemBuyCommand { get; set; }

        public RelayCommand PurchaseCommand
        {
            get { return new RelayCommand(Purchase); }
        }

        #endregion

        #region 命令方法

        public WebPayNewVIPViewModel()
        {
        }

        /// <summary>
        /// Runs the synchronous part of loading. Subscribing to order status here is what lets a
        /// completed order close the window.
        /// </summary>
        public async void OnLoad()
        {

            this.ItemBuyCommand = new RelayCommand<PurchaseItem>(ItemBuyAction);
            //获取当前登录状态
            GetLoginMessage();
            SendToZenveTor.ReportPageCustomEvent("vip_page", false, "", "");
            AppManager.Current.OrderManager.OrderStatusChangedEvent += OrderManager_OrderStatusChangedEvent;
        }

        /// <summary>
        /// Uses the shared UserAccountHelper.GoodsPurchaseList when it is set. When it is null, the
        /// products are downloaded, converted and cached there first, so later windows reuse them.
        /// </summary>
        protected override async Task OnLoadedAsync()
        {
            IsGetPurchaseItemSuccess = false;
            if (UserAccountHelper.GoodsPurchaseList != null)
            {
                // Keeps only this page's offers from the cached list.
                var currentPageVips = GoodsTransHelp.OtherPlatformOnLevelVIPPrices(UserAccountHelper.GoodsPurchaseList);
                PurchaseItems = new ObservableCollection<PurchaseItem>(currentPageVips);
                if (PurchaseItems != null)
                {
                    IsShowCircleProgress = false;
                    PurchaseItems = new ObservableCollection<PurchaseItem>(currentPageVips);
                    // Only a non-empty list marks loading as succeeded. With zero offers
                    // PrivilegeStatus stays unchanged, and Purchase then does nothing.
                    if (PurchaseItems.Count > 0)
                    {
                        PrivilegeStatus = PrivilegeStatus.Suc;
                    }
                    PurchaseItem maxPrice = PurchaseItems.FirstOrDefault();
                    // Preselects the first offer; FirstOrDefault leaves the selection null when
                    // the list is empty.
                    SelectedPurchaseItem = PurchaseItems.FirstOrDefault();
                }
                else
                {
                    this.Window.Close();
                }
            }
            else
            {
                //根据后台返回数据转换本地数据格式
                var goodsInfos = await AppManager.Current.ProductManager.GetProductsAsync(AppInfo.Current.PriceGroupName);
                // Converts the server products into local items and caches them for every later
                // window.
                UserAccountHelper.GoodsPurchaseList = GoodsTransHelp.DownLoadGoodsForInternet(goodsInfos);

                var currentPageVips = GoodsTransHelp.OtherPlatformOnLevelVIPPrices(UserAccountHelper.GoodsPurchaseList);
                // A null filter result closes the window instead of showing an empty page.
                if (currentPageVips != null)
                {
                    IsShowCircleProgress = false;
                    PurchaseItems = new ObservableCollection<PurchaseItem>(currentPageVips);
                    if (PurchaseItems.Count > 0)
                    {
                        PrivilegeStatus = PrivilegeStatus.Suc;
                    }
                    SelectedPurchaseItem = PurchaseItems.FirstOrDefault();
                }
                else
                {
                    this.Window.Close();
                }
            }
            // Counts the whole cached list, not just this page's offers, so success can be set
            // even when no offer matches this page.
            if (UserAccountHelper.GoodsPurchaseList.Count > 0)
            {
                IsGetPurchaseItemSuccess = true;
            }
        }

        /// <summary>
        /// 获取当前用户登录信息
        /// </summary>
        public void GetLoginMessage()
        {
            // Invoke is synchronous, so the login state is set on the UI thread before OnLoad
            // continues.
            Application.Current.Dispatcher.Invoke(() =>
            {
                UserLoginStatus = AppManager.Current.Account.LoginState;
            });
        }

        /// <summary>
        /// Selects the clicked item and buys it at once.
        /// </summary>
        public void ItemBuyAction(PurchaseItem purchaseItem)
        {
            SelectedPurchaseItem = purchaseItem;
            Purchase();
        }

        /// <summary>
        /// Example: a signed-out user clicks buy and LoginAsync runs. If the account is now VIP,
        /// the window closes. If it is signed in but not VIP, payment starts for the selected
        /// offer. If sign-in was abandoned, nothing happens.
        /// </summary>
        public async void Purchase()
        {
            SendToZenveTor.ReportPageCustomEvent("vip_page", false, "ClickToBuy", "");
            // Stays raised through the awaited sign-in and is cleared at the end, even when
            // nothing was bought.
            PurchaseDoubleClickPrevent = true;
            // Requires loaded offers and a selected item; otherwise only the click is reported.
            if (PrivilegeStatus == PrivilegeStatus.Suc && SelectedPurchaseItem != null)
            {
                //未登录需要登录，已登录就直接购买
                if (AppManager.Current.Account.IsLogin)
                {
                    // PurchaseAction is async void and is not awaited, so the guard is cleared
                    // before payment finishes.
                    PurchaseAction();
                }
                else
                {
                    await AppManager.Current.Account.LoginAsync(null);
                    //登录成功且会员付费成功会员,关闭预约特权弹窗
                    if (AppManager.Current.Account.User != null && AppManager.Current.Account.User.IsVip)
                    {
                        OnClose();
                    }
                    else
                    {
                        if (AppManager.Current.Account.IsLogin == true)
                        {
                            //会员登录后购买
                            PurchaseAction();
                        }
                    }
                }
            }
            PurchaseDoubleClickPrevent = false;
        }
        //VIP列表点击购买方法
        public async void PurchaseAction()
        {
            try
            {
                //统一定义OrderInfo 和VIP购买，特权弹窗购买的一样
                var orderInfo = new OrderInfo()
                {
                    Product = SelectedPurchaseItem.ProductInfo
                };
                await AppManager.Current.Payment.LaunchPaymentAsync(orderInfo, this.Window);
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void OrderManager_OrderStatusChangedEvent(object sender, OrderStatusArgs e)
        {
            // Removes itself first so it runs only once, whatever order status is reported.
            AppManager.Current.OrderManager.OrderStatusChangedEvent -= OrderManager_OrderStatusChangedEvent;
            // Reporting and closing go through the UI dispatcher, because a WPF window must be
            // closed on its own thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                CustomEventParams CustomEventParams = new CustomEventParams
                {
                    ["buySuccess"] = "success"
                };
                SendToZenveTor.SendCustomDic("vip_page_close", CustomEventParams);
                this.Window.Close();
            });
        }
        public bool CanPurchase(string arg)
        {
            return SelectedPurchaseItem != null && !PurchaseDoubleClickPrevent;
        }

        /// <summary>
        /// Reports the cached goods count ("0" when the list is null) with a close marker, then
        /// closes. Purchase also calls this when a freshly signed-in user is already VIP.
        /// </summary>
        public async void OnClose()
        {
            try
            {
                string Goods = "0";
                if (UserAccountHelper.GoodsPurchaseList != null)
                {
                    Goods = UserAccountHelper.GoodsPurchaseList?.Count.ToString();
                }
                CustomEventParams customEventParams = new CustomEventParams
                {
                    ["Goods"] = Goods,
                    ["Close"] = "Close"
                };
                SendToZenveTor.SendCustomDic("vip_page_close", customEventParams);
                this.Window.Close();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
