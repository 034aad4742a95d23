/*
 * Runs the main membership upgrade dialog along the same path as the retention dialog. OnLoad
 * builds the per-plan buy command, reads the login state, reports the page view and subscribes to
 * order status changes. OnLoadedAsync then fills PurchaseItems and selects the first plan. Plans
 * come from the shared static cache UserAccountHelper.GoodsPurchaseList, or from the product
 * service under the app's price group when the cache is empty, and GoodsTransHelp.OnLevelVIPPrices
 * picks this page's plans. Buying goes through Purchase, either directly or through ItemBuyCommand
 * for a clicked plan.
 */
using GalaSoft.MvvmLight.Command;
using WellaRex.Common;
using WellaRex.Enums;
using WellaRex.Service;
using WellaRex.UpgradeVersion.Models;
using WellaRex.View;
using Torlavex.AppBase;
using Torlavex.Models.App;
using AppInfo = WellaRex.Common.AppInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using static WellaRex.Enums.DonationEnum;
using System.Windows.Threading;
using EventBuiredReport;
using Torlavex.Analysis.Models;
using WellaRex.UpgradeVersion;
using HandyControl.Controls;

namespace WellaRex.ViewModel
{
    public class MicNewVIPViewModel : GoodsObservableObjects
    {
        private bool isGetPurchaseItemSuccess;
        private bool isUseCoupon = true;
        private PurchaseItem selectedPurchaseItem;
        private PrivilegeStatus privilegeStatus;
        private ObservableCollection<PurchaseItem> purchaseItems;
        /// <summary>
        /// Starts true so the progress indicator shows until OnLoadedAsync has built a plan list.
        /// </summary>
        private bool isShowCircleProgress = true;
        private LoginState loginStatus;
        public override string WindowName => "Vip_first_page";
        private bool purchaseDoubleClickPrevent;

        public static DispatcherTimer CouponCountDownTimer;

        private void LoadQrcodeAsync()
        {

        }

        /// <summary>
        /// Becomes true after loading only when the shared goods cache is non-empty, whatever
        /// OnLevelVIPPrices kept from it.
        /// </summary>
        public bool IsGetPurchaseItemSuccess
        {
            get => this.isGetPurchaseItemSuccess;
            set => base.Set<bool>("IsGetPurchaseItemSuccess", ref isGetPurchaseItemSuccess, value);
        }
        public bool IsUseCoupon
        {
            get => this.isUseCoupon;
            set => base.Set<bool>("IsUseCoupon", ref isUseCoupon, value);
        }

        public PurchaseItem SelectedPurchaseItem
        {
            get { return selectedPurchaseItem; }
            set { base.Set<PurchaseItem>("SelectedPurchaseItem", ref selectedPurchaseItem, value); }
        }
        
        /// <summary>
        /// Raises notices for IsShowCircleProgress, IsShowReloading and IsShowVIPPrivilege, so
        /// bindings to those names are re-read whenever the status changes. Suc is the only value
        /// Purchase accepts.
        /// </summary>
        public PrivilegeStatus PrivilegeStatus 
        {
            get { return privilegeStatus; }
            set { privilegeStatus = value; RaisePropertyChanged("IsShowCircleProgress"); RaisePropertyChanged("IsShowReloading"); RaisePropertyChanged("IsShowVIPPrivilege"); } 
        }
        public bool IsShowCircleProgress
        {
            get { return isShowCircleProgress; }
            set { isShowCircleProgress = value; RaisePropertyChanged("IsShowCircleProgress"); }
        }

        public ObservableCollection<PurchaseItem> PurchaseItems 
        {
            get { return purchaseItems; }
            set { base.Set<ObservableCollection<PurchaseItem>>("PurchaseItems", ref purchaseItems, value); } 
        }
        /// <summary>
        /// True only for a logged-in VIP. It is re-read when UserLoginStatus changes, because that
        /// setter raises this name. It reads Account.User directly, so it expects User to be set
        /// whenever the state is LoggedIn.
        /// </summary>
        public bool IsShowReadyBuy => UserLoginStatus == LoginState.LoggedIn && AppManager.Current.Account.User.IsVip; 
        public LoginState UserLoginStatus 
        {
            get { return loginStatus; } 
            set { loginStatus = value; RaisePropertyChanged("IsShowCircleProgress"); RaisePropertyChanged("IsShowReadyBuy"); } 
        }

        /// <summary>
        /// Purchase sets this around each click. Setting it asks the purchase command to re-query
        /// whether it can run.
        /// </summary>
        public bool PurchaseDoubleClickPrevent
        {
            get => purchaseDoubleClickPrevent;
            set
            {
                purchaseDoubleClickPrevent = value;
                PurchaseCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Each access builds a new command, so these hold no state of their own.
        /// </summary>
        public RelayCommand LoadCommand => new RelayCommand(OnLoad);
        public RelayCommand CloseCommand => new RelayCommand(OnClose);
        /// <summary>
        /// Built in OnLoad rather than in the constructor, so it is null until the view has loaded.
        /// It passes the clicked plan to ItemBuyAction.
        /// </summary>
        public RelayCommand<PurchaseItem> ItemBuyCommand { get; set; }
        public RelayCommand PurchaseCommand => new RelayCommand(Purchase);
        

        public MicNewVIPViewModel()
        {
        }

        /// <summary>
        /// Creates ItemBuyCommand before anything else so item buttons work once loading is done.
        /// The order handler subscribed here removes itself on first use.
        /// </summary>
        public async void OnLoad()
        {
            ItemBuyCommand = new RelayCommand<PurchaseItem>(ItemBuyAction);
            GetLoginMessage();
            SendToZenveTor.ReportPageCustomEvent("vip_page", false, "", "");
            AppManager.Current.OrderManager.OrderStatusChangedEvent += OrderManager_OrderStatusChangedEvent;

        }
        /// <summary>
        /// Uses the cached list when present. Otherwise it fetches products for
        /// AppInfo.Current.PriceGroupName and stores the converted list in the shared cache, where
        /// the retention dialog finds it later.
        /// </summary>
        protected override async Task OnLoadedAsync()
        {
            IsGetPurchaseItemSuccess = false;
            
            if (UserAccountHelper.GoodsPurchaseList != null)
            {
                List<PurchaseItem> currentPageVips = GoodsTransHelp.OnLevelVIPPrices(UserAccountHelper.GoodsPurchaseList);
                PurchaseItems = new ObservableCollection<PurchaseItem>(currentPageVips);
                if (PurchaseItems != null)
                {
                    IsShowCircleProgress = false;
                    PurchaseItems = new ObservableCollection<PurchaseItem>(currentPageVips);
                    // With no plans, PrivilegeStatus stays unset and Purchase will not start a
                    // payment.
                    if (PurchaseItems.Count > 0)
                    {
                        PrivilegeStatus = PrivilegeStatus.Suc;
                    }
                    PurchaseItem maxPrice = PurchaseItems.FirstOrDefault();
                    SelectedPurchaseItem = PurchaseItems.FirstOrDefault();

                }
                else
                {
                    // Closes the dialog when no plan list could be built.
                    Window.Close();
                }

            }
            else
            {
                var goodsInfos = await AppManager.Current.ProductManager.GetProductsAsync(AppInfo.Current.PriceGroupName);
                UserAccountHelper.GoodsPurchaseList = GoodsTransHelp.DownLoadGoodsForInternet(goodsInfos);

                List<PurchaseItem> currentPageVips= GoodsTransHelp.OnLevelVIPPrices(UserAccountHelper.GoodsPurchaseList);

                if (currentPageVips != null)
                {
                    IsShowCircleProgress = false;
                    PurchaseItems = new ObservableCollection<PurchaseItem>(currentPageVips);
                    if (PurchaseItems.Count > 0)
                    {
                        PrivilegeStatus = PrivilegeStatus.Suc;
                    }
                    // The first plan returned becomes the default choice. Nothing here sorts the
                    // list, so the order comes from OnLevelVIPPrices.
                    SelectedPurchaseItem = PurchaseItems.FirstOrDefault();
                }
                else
                {
                    Window.Close();
                }
            }
            // Counts the whole cache. For example, 5 cached goods set the flag even if
            // OnLevelVIPPrices kept none.
            if (UserAccountHelper.GoodsPurchaseList.Count > 0)
            {
                IsGetPurchaseItemSuccess = true;
            }
        }
        public void GetLoginMessage()
        {
            // Invoke is synchronous, so UserLoginStatus and IsShowReadyBuy are updated on the UI
            // thread before OnLoad reports the page.
            Application.Current.Dispatcher.Invoke(() =>
            {
                UserLoginStatus = AppManager.Current.Account.LoginState;
            });
        }
        /// <summary>
        /// Selects the clicked plan before buying, so PurchaseAction orders that plan rather than
        /// the one preselected on load.
        /// </summary>
        public void ItemBuyAction(PurchaseItem purchaseItem)
        {
            SelectedPurchaseItem = purchaseItem;
            Purchase();
        }

        /// <summary>
        /// Reports the click, sets the repeat-click flag, then pays at once if logged in or runs
        /// login first. After login, a VIP user has the dialog closed through OnClose instead of
        /// paying. A user who is still not logged in gets no payment.
        /// </summary>
        public async void Purchase()
        {
            SendToZenveTor.ReportPageCustomEvent("vip_page", false, "ClickToBuy", "");

            PurchaseDoubleClickPrevent = true;
            if (PrivilegeStatus == PrivilegeStatus.Suc && SelectedPurchaseItem != null)
            {
                if (AppManager.Current.Account.IsLogin)
                {
                   PurchaseAction();
                    
                }
                else
                {
                    await AppManager.Current.Account.LoginAsync(null);
                    if (AppManager.Current.Account.User != null && AppManager.Current.Account.User.IsVip)
                    {
                        OnClose();
                    }
                    else
                    {
                        if (AppManager.Current.Account.IsLogin)
                        {
                            PurchaseAction();
                        }
                    }
                }
            }
            // Reset on every path, including when the status or selection check failed.
            PurchaseDoubleClickPrevent = false;
        }
        /// <summary>
        /// The order carries only the selected plan's ProductInfo, and payment is shown over this
        /// dialog's Window. Failures are swallowed and leave the dialog as it was.
        /// </summary>
        public async void PurchaseAction()
        {
            try 
            {
                var orderInfo = new OrderInfo { Product = SelectedPurchaseItem.ProductInfo };
                await AppManager.Current.Payment.LaunchPaymentAsync(orderInfo, Window);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Detaches first so the dialog closes at most once. Any status change, successful or not,
        /// is sent as buySuccess, because e is not read. Invoke runs the close on the UI thread,
        /// which owns the window.
        /// </summary>
        private void OrderManager_OrderStatusChangedEvent(object sender, OrderStatusArgs e)
        {
            AppManager.Current.OrderManager.OrderStatusChangedEvent -= OrderManager_OrderStatusChangedEvent;
            Application.Current.Dispatcher.Invoke(() =>
            {
                CustomEventParams cp = new CustomEventParams();
                cp.Add("buySuccess", "success");
                SendToZenveTor.SendCustomDic("vip_page_close", cp);
                Window.Close();

            });
        }

        /// <summary>
        /// True only with a plan selected and no purchase in progress. The arg parameter is
        /// ignored.
        /// </summary>
        public bool CanPurchase(string arg)
        {
            return (SelectedPurchaseItem != null) && (!PurchaseDoubleClickPrevent); ;
        }
        /// <summary>
        /// Sends the cached goods count as text, for example "2" for two cached items or "0" for a
        /// cache that was never filled, then closes. Exceptions from reporting or closing are
        /// swallowed.
        /// </summary>
        public async void OnClose()
        {
            try
            {
                string isUseVCard = "0";
                if (UserAccountHelper.GoodsPurchaseList != null)
                {
                    isUseVCard = UserAccountHelper.GoodsPurchaseList.Count.ToString();
                }

                CustomEventParams cp = new CustomEventParams();
                cp.Add("Goods", isUseVCard);
                cp.Add("Close", "Close");

                SendToZenveTor.SendCustomDic("vip_page_close", cp);

                Window.Close();
            }
            catch (Exception) { }
        }



    }

}
