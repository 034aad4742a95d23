/*
 * Backs the retain popup shown to a leaving buyer. It loads discounted retain offers, preselects
 * the first, fills the price comparison texts and runs a five-minute countdown. OnLoad reads the
 * login state, reports a page view, subscribes to order status changes and starts a 100 ms timer.
 * Each tick recomputes the time left until a deadline fixed when the view model is created.
 * Loading, sign-in, payment and closing follow the same path as the first purchase page, but with
 * retain filters and retain event names.
 */
using System;
using System.Collections.Generic;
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
    /// View model for the retain popup; every exit path closes the inherited Window.
    /// </summary>
    public class WebPayRetainPopupWindowViewModel : GoodsObservableObjects
    {
        #region 成员变量

        private bool isGetPurchaseItemSuccess;
        private PurchaseItem selectedPurchaseItem;
        private PurchaseItem perviousPurchaseItem;
        private PrivilegeStatus privilegeStatus;
        private ObservableCollection<PurchaseItem> purchaseItems;
        private LoginState loginStatus;
        /// <summary>
        /// Starts true so the waiting ring shows until offers are built.
        /// </summary>
        private bool isShowCircleProgress = true;
        private bool purchaseDoubleClickPrevent;
        /// <summary>
        /// The price texts below stay null until the end of OnLoadedAsync fills them.
        /// </summary>
        private string formatedOriginalPrice;
        private string specialPrice1;
        private string specialPrice2;
        private string priceReduction1;
        private string priceReduction2;
        /// <summary>
        /// Ticks every 100 ms at Render priority, so the millisecond digits visibly change. Tick is
        /// attached and the timer started only in OnLoad.
        /// </summary>
        readonly DispatcherTimer _dispatcherTimer = new DispatcherTimer(DispatcherPriority.Render) { Interval = TimeSpan.FromMilliseconds(100) };
        /// <summary>
        /// Fixed when the view model is constructed, not when the window opens, so any delay before
        /// OnLoad counts against the five minutes.
        /// </summary>
        readonly DateTime _endTime = DateTime.Now.AddMinutes(5);
        /// <summary>
        /// The digit texts show "0" until the first tick formats them.
        /// </summary>
        private string daysNum = "0";
        private string hoursNum = "0";
        private string minutesNum = "0";
        private string secondsNum = "0";
        private string milSecondsNum = "0";
        #endregion

        #region 重写属性

        public override string WindowName
        {
            get
            {
                return "Vip_return_page";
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
        /// 选中的价格产品
        /// </summary>
        public PurchaseItem SelectedPurchaseItem
        {
            get => selectedPurchaseItem;
            set => Set("SelectedPurchaseItem", ref selectedPurchaseItem, value);
        }

        /// <summary>
        /// 选中的价格产品
        /// </summary>
        public PurchaseItem PerviousPurchaseItem
        {
            get => perviousPurchaseItem;
            set => Set("PerviousPurchaseItem", ref perviousPurchaseItem, value);
        }
        /// <summary>
        /// VIP1页面数据状态
        /// </summary>
        public PrivilegeStatus PrivilegeStatus
        {
            get => privilegeStatus;
            // Raises a change only for IsShowCircleProgress; within this class only Purchase reads
            // PrivilegeStatus.
            set
            {
                privilegeStatus = value;
                RaisePropertyChanged("IsShowCircleProgress");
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

        public LoginState UserLoginStatus
        {
            get
            {
                return loginStatus;
            }
            set
            {
                loginStatus = value;
                // Notifies the waiting ring rather than UserLoginStatus itself.
                RaisePropertyChanged("IsShowCircleProgress");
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

        /// <summary>
        /// Filled from the selected retain offer's OriginalPrice.
        /// </summary>
        public string FormatedOriginalPrice
        {
            get => formatedOriginalPrice;
            set
            {
                formatedOriginalPrice = value;
                this.RaisePropertyChanged("FormatedOriginalPrice");
            }
        }

        /// <summary>
        /// Filled from the first regular offer's FormattedPrice, for comparison with SpecialPrice2.
        /// </summary>
        public string SpecialPrice1
        {
            get => specialPrice1;
            set
            {
                specialPrice1 = value;
                this.RaisePropertyChanged("SpecialPrice1");
            }
        }

        /// <summary>
        /// Filled from the selected retain offer's FormattedPrice.
        /// </summary>
        public string SpecialPrice2
        {
            get => specialPrice2;
            set
            {
                specialPrice2 = value;
                this.RaisePropertyChanged("SpecialPrice2");
            }
        }
        /// <summary>
        /// Holds the selected offer's saving, prefixed with its currency symbol.
        /// </summary>
        public string PriceReduction1
        {
            get => priceReduction1;
            set
            {
                priceReduction1 = value;
                this.RaisePropertyChanged("PriceReduction1");
            }
        }
        public string PriceReduction2
        {
            get => priceReduction1;
            set
            {
                priceReduction2 = value;
                this.RaisePropertyChanged("PriceReduction2");
            }
        }

        public string DaysNum
        {
            get => daysNum;
            set
            {
                daysNum = value;
                RaisePropertyChanged("DaysNum");
            }
        }

        public string HoursNum
        {
            get => hoursNum;
            set
            {
                hoursNum = value;
                RaisePropertyChanged("HoursNum");
            }
        }

        public string MinutesNum
        {
            get => minutesNum;
            set
            {
                minutesNum = value;
                RaisePropertyChanged("MinutesNum");
            }
        }

        public string SecondsNum
        {
            get => secondsNum;
            set
            {
                secondsNum = value;
                RaisePropertyChanged("SecondsNum");
            }
        }

        public string MilSecondsNum
        {
            get => milSecondsNum;
            set
            {
                milSecondsNum = value;
                RaisePropertyChanged("MilSecondsNum");
            }
        }
        /// <summary>
        /// Calls UIHelper.DoEvents before each recount, then CaculateTime refreshes all digit
        /// texts.
        /// </summary>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            UIHelper.DoEvents();
            CaculateTime();
        }
        /// <summary>
        /// Splits the time left into TimeSpan components. Example: with 4 min 7.25 s left, days and
        /// hours give "00", minutes "04", seconds "07", and 250 ms gives "250", because D2 only
        /// pads to at least two digits.
        /// </summary>
        private void CaculateTime()
        {
            var currentTime = DateTime.Now;
            var result = _endTime - currentTime;
            int days = result.Days;
            int hours = result.Hours;
            int minutes = result.Minutes;
            int seconds = result.Seconds;
            int milSeconds = result.Milliseconds;

            // Compares against a fresh DateTime.Now. Past the deadline, every digit shows zero and
            // the timer stops, so the display never goes negative. This is the only place the
            // timer is stopped.
            if (DateTime.Now > _endTime)
            {
                DaysNum =  "00";
                HoursNum =  "00";
                MinutesNum =  "00";
                SecondsNum =  "00";
                MilSecondsNum =   "000";
                _dispatcherTimer.Stop();
            }
            else
            {
                DaysNum = string.Format("{0:D2}",days);
                HoursNum = string.Format("{0:D2}",hours);
                MinutesNum = string.Format("{0:D2}",minutes);
                SecondsNum = string.Format("{0:D2}",seconds);
                MilSecondsNum = string.Format("{0:D2}",milSeconds);
            }
        }
        #endregion

        #region 命令

        public RelayCommand LoadCommand
        {
            get { return new RelayCommand(OnLoad); }
        }

        public RelayCommand CloseCommand
        {
            get { return new RelayCommand(OnClose); }
        }

        public RelayCommand PurchaseCommand
        {
            get { return new RelayCommand(Purchase); }
        }

        #endregion

        #region 命令方法

        public WebPayRetainPopupWindowViewModel()
        {
        }

        /// <summary>
        /// Loading starts here: the page view is reported and the order handler subscribed before
        /// the countdown begins.
        /// </summary>
        public async void OnLoad()
        {
            //获取当前登录状态
            GetLoginMessage();
            SendToZenveTor.ReportPageCustomEvent("vip_page_retain", false, "", "");
            AppManager.Current.OrderManager.OrderStatusChangedEvent += OrderManager_OrderStatusChangedEvent;
            // The countdown starts only once the load command runs, but it measures against the
            // deadline set at construction.
            _dispatcherTimer.Tick += DispatcherTimer_Tick;
            _dispatcherTimer.Start();


        }
        /// <summary>
        /// Loads like the first purchase page, with two differences: the retain filter picks the
        /// offers, and a downloaded list is converted by DownLoadGoodsForScripReturnVIP. The result
        /// is cached in the same GoodsPurchaseList that the first page reads.
        /// </summary>
        protected override async Task OnLoadedAsync()
        {
            IsGetPurchaseItemSuccess = false;
            if (UserAccountHelper.GoodsPurchaseList != null)
            {
                // Takes retain offers from whatever list is already cached, even one built by the
                // first purchase page.
                var currentPageVips = GoodsTransHelp.GetRetainNoMicVIPPrices(UserAccountHelper.GoodsPurchaseList);
                PurchaseItems = new ObservableCollection<PurchaseItem>(currentPageVips);
                if (PurchaseItems != null)
                {
                    IsShowCircleProgress = false;
                    PurchaseItems = new ObservableCollection<PurchaseItem>(currentPageVips);
                    if (PurchaseItems.Count > 0)
                    {
                        PrivilegeStatus = PrivilegeStatus.Suc;
                    }
                    PurchaseItem maxPrice = PurchaseItems.FirstOrDefault();
                    // Preselects the first retain offer; the price texts at the end of this method
                    // read it.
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
                var infos = await AppManager.Current.ProductManager.GetProductsAsync(AppInfo.Current.PriceGroupName);
                // Caches the converted list so later windows skip the download.
                UserAccountHelper.GoodsPurchaseList = GoodsTransHelp.DownLoadGoodsForScripReturnVIP(infos);
                var currentPageVips = GoodsTransHelp.GetRetainNoMicVIPPrices(UserAccountHelper.GoodsPurchaseList);
                // A null filter result closes the popup instead of showing it empty.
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

            // Counts the whole cached list, not only the retain offers.
            if (UserAccountHelper.GoodsPurchaseList.Count > 0)
            {
                IsGetPurchaseItemSuccess = true;
            }

            // The first regular offer in the cached list serves as the comparison price.
            List<PurchaseItem> perviousList = GoodsTransHelp.GetPerviousNoMicVIPPrices(UserAccountHelper.GoodsPurchaseList);
            // A non-empty list fills the price texts; an empty list closes the popup through
            // OnClose, which also reports the close.
            if (perviousList?.Count != 0)
            {
                // Reads SelectedPurchaseItem, so it depends on the retain offer preselected above.
                this.FormatedOriginalPrice = SelectedPurchaseItem.OriginalPrice;
                this.SpecialPrice1 = perviousList.First().FormattedPrice;

                this.SpecialPrice2 = SelectedPurchaseItem.FormattedPrice;
                // The saving is the selected product's OrgPrice minus its Price, prefixed by its
                // symbol. Example: OrgPrice 60 and Price 40 with symbol "$" give "$20".
                this.PriceReduction1 = string.Format("{0}{1}", SelectedPurchaseItem.Symbol, SelectedPurchaseItem.ProductInfo.OrgPrice - SelectedPurchaseItem.ProductInfo.Price);
            }
            else
            {
                this.OnClose();
            }
        }

        /// <summary>
        /// 获取当前用户登录信息
        /// </summary>
        public void GetLoginMessage()
        {
            // Synchronous dispatcher call, so the login state is set on the UI thread before
            // OnLoad reports the page view.
            Application.Current.Dispatcher.Invoke(() =>
            {
                UserLoginStatus = AppManager.Current.Account.LoginState;
            });
        }

        /// <summary>
        /// Reports the click under the retain page name before checking anything.
        /// </summary>
        public async void Purchase()
        {
            //统计
            SendToZenveTor.ReportPageCustomEvent("vip_page_retain", false, "ClickToBuy", "");
            // Raised through the awaited sign-in and cleared at the end, whether or not payment
            // started.
            PurchaseDoubleClickPrevent = true;
            // Needs loaded retain offers and a selected item; otherwise only the click is
            // reported.
            if (PrivilegeStatus == PrivilegeStatus.Suc && SelectedPurchaseItem != null)
            {
                //未登录需要登录，已登录就直接购买
                if (AppManager.Current.Account.IsLogin)
                {
                    PurchaseAction();
                }
                else
                {
                    // After sign-in, an account that is already VIP closes the popup. A signed-in
                    // non-VIP account pays for the selected retain offer. An abandoned sign-in
                    // does nothing.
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
            // Removes itself first so the success report and close happen only once, for whatever
            // status arrives.
            AppManager.Current.OrderManager.OrderStatusChangedEvent -= OrderManager_OrderStatusChangedEvent;
            // Runs on the UI dispatcher because the window must be closed on its own thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                CustomEventParams CustomEventParams = new CustomEventParams
                {
                    ["buySuccess"] = "success"
                };
                SendToZenveTor.SendCustomDic("vip_page_retain_close", CustomEventParams);
                this.Window.Close();
            });
        }

        /// <summary>
        /// True only when an offer is selected and no purchase is in progress.
        /// </summary>
        public bool CanPurchase(string arg)
        {
            return SelectedPurchaseItem != null && !PurchaseDoubleClickPrevent;
        }

        /// <summary>
        /// Reports the cached goods count ("0" when the list is null) under the retain close event,
        /// then closes the popup.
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
                SendToZenveTor.SendCustomDic("vip_page_retain_close", customEventParams);
                this.Window.Close();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
