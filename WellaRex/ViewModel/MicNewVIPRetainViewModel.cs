/*
 * Runs the retention upgrade dialog. When the view loads, OnLoad reads the login state, reports a
 * page view and subscribes to order status changes, and OnLoadedAsync fills PurchaseItems with the
 * retention plans and selects the first one. The plan list is cached in the static
 * UserAccountHelper.GoodsPurchaseList, so it is fetched from the product service only when no
 * earlier page has filled it. Purchase logs the user in if needed and hands the selected plan to
 * the payment service. The window closes through OnClose or on the first order status change, and
 * each path sends its own close event.
 */
using GalaSoft.MvvmLight.Command;
using WellaRex.Common;
using WellaRex.Enums;
using WellaRex.Service;
using WellaRex.UpgradeVersion.Models;
using WellaRex.View;
using Torlavex.AppBase;
using Torlavex.Models.App;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using static WellaRex.Enums.DonationEnum;
using EventBuiredReport;
using Torlavex.Analysis.Models;
using WellaRex.UpgradeVersion;
using HandyControl.Controls;

namespace WellaRex.ViewModel
{
    public class MicNewVIPRetainViewModel : GoodsObservableObjects
    {
        private bool isGetPurchaseItemSuccess;
        private PurchaseItem selectedPurchaseItem;
        private PrivilegeStatus privilegeStatus;
        private ObservableCollection<PurchaseItem> purchaseItems;
        /// <summary>
        /// Starts true so the progress indicator shows until OnLoadedAsync has built a plan list.
        /// </summary>
        private bool isShowCircleProgress = true;
        private LoginState loginStatus;
        public override string WindowName => "Vip_return_page";
        private bool purchaseDoubleClickPrevent;


        private void LoadQrcodeAsync()
        {

        }

        /// <summary>
        /// Set true only after loading, and only when the cached goods list holds at least one
        /// item. It reflects the whole cached list, not just the retention plans.
        /// </summary>
        public bool IsGetPurchaseItemSuccess
        {
            get => this.isGetPurchaseItemSuccess;
            set => base.Set<bool>("IsGetPurchaseItemSuccess", ref isGetPurchaseItemSuccess, value);
        }
       
        public PurchaseItem SelectedPurchaseItem
        {
            get { return selectedPurchaseItem; }
            set { base.Set<PurchaseItem>("SelectedPurchaseItem", ref selectedPurchaseItem, value); }
        }
        
        /// <summary>
        /// Suc means at least one plan is on offer, and Purchase starts no payment unless it is
        /// set.
        /// </summary>
        public PrivilegeStatus PrivilegeStatus 
        {
            get { return privilegeStatus; }
            set { privilegeStatus = value; RaisePropertyChanged("IsShowCircleProgress"); } 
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
        /// Filled from the account by GetLoginMessage and stays at its default until OnLoad runs.
        /// </summary>
        public LoginState UserLoginStatus 
        {
            get { return loginStatus; } 
            set { loginStatus = value; RaisePropertyChanged("IsShowCircleProgress"); } 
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
        public RelayCommand PurchaseCommand => new RelayCommand(Purchase);


        public MicNewVIPRetainViewModel()
        {
        }
        /// <summary>
        /// The handler subscribed here removes itself on its first call, so after one load the
        /// window reacts to at most one order status change.
        /// </summary>
        public async void OnLoad()
        {
            GetLoginMessage();
            SendToZenveTor.ReportPageCustomEvent("vip_page_retain", false, "", "");
            AppManager.Current.OrderManager.OrderStatusChangedEvent += OrderManager_OrderStatusChangedEvent;

        }
        /// <summary>
        /// Uses the cached list when present. Otherwise it fetches the "default" price group,
        /// converts it and stores it in the cache for later dialogs. In both cases
        /// GetRetainVIPPrices picks out the retention plans and the first becomes the selection.
        /// </summary>
        protected override async Task OnLoadedAsync()
        {
            IsGetPurchaseItemSuccess = false;
            

            if (UserAccountHelper.GoodsPurchaseList != null)
            {
                List<PurchaseItem> currentPageVips = GoodsTransHelp.GetRetainVIPPrices(UserAccountHelper.GoodsPurchaseList);
                PurchaseItems = new ObservableCollection<PurchaseItem>(currentPageVips);
                if (PurchaseItems != null)
                {
                    IsShowCircleProgress = false;
                    PurchaseItems = new ObservableCollection<PurchaseItem>(currentPageVips);
                    // An empty plan list leaves PrivilegeStatus unset, so Purchase will not start
                    // a payment.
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
                // Awaiting here keeps the UI responsive while the progress indicator stays visible
                // during the download.
                var goodsInfos = await AppManager.Current.ProductManager.GetProductsAsync("default");
                UserAccountHelper.GoodsPurchaseList = GoodsTransHelp.DownLoadGoodsForInternet(goodsInfos);

                List<PurchaseItem> currentPageVips= GoodsTransHelp.GetRetainVIPPrices(UserAccountHelper.GoodsPurchaseList);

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
                    Window.Close();
                }
            }
            // Counts the whole cache, not the filtered plans. For example, a cache of 4 goods sets
            // the flag even if none of them is a retention plan.
            if (UserAccountHelper.GoodsPurchaseList.Count > 0)
            {
                IsGetPurchaseItemSuccess = true;
            }
        }
        /// <summary>
        /// Invoke runs synchronously on the UI thread, so the notification is raised there and the
        /// value is in place before OnLoad continues.
        /// </summary>
        public void GetLoginMessage()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                UserLoginStatus = AppManager.Current.Account.LoginState;
            });
        }

        /// <summary>
        /// Reports the click, sets the repeat-click flag, then either pays at once for a logged-in
        /// user or runs the login flow first. After login, a user who is already VIP has the dialog
        /// closed instead of paying, and a user who is still not logged in gets nothing.
        /// </summary>
        public async void Purchase()
        {
            SendToZenveTor.ReportPageCustomEvent("vip_page_retain", false, "ClickToBuy", "");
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
            // Cleared whichever branch ran, including when no payment was started.
            PurchaseDoubleClickPrevent = false;
        }
        /// <summary>
        /// Builds the order from the selected plan and launches payment with this dialog's Window.
        /// Any exception is swallowed, so the dialog stays open unchanged.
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
        /// Unsubscribes first so later status changes do not reach a closed window. The status in e
        /// is never read, so any change is reported as buySuccess. Invoke runs the close on the UI
        /// thread, which owns the window.
        /// </summary>
        private void OrderManager_OrderStatusChangedEvent(object sender, OrderStatusArgs e)
        {
            AppManager.Current.OrderManager.OrderStatusChangedEvent -= OrderManager_OrderStatusChangedEvent;
            Application.Current.Dispatcher.Invoke(() =>
            {
                CustomEventParams cp = new CustomEventParams();
                cp.Add("buySuccess", "success");
                SendToZenveTor.SendCustomDic("vip_page_retain_close", cp);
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
        /// Reports the close with the cached goods count as text, then closes the window. For
        /// example, three cached items give "3", and a cache that was never filled gives "0". Any
        /// exception, including one from Window.Close, is swallowed.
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
                SendToZenveTor.SendCustomDic("vip_page_retain_close", cp);

                Window.Close();
            }
            catch (Exception) { }
        }



    }
    

}
