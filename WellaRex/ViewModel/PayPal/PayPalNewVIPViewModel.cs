/*
 * Drives the members' purchase page. On load it builds the per-item buy command, reads the
 * account's login state on the UI thread and reports a page view, while a separate loaded hook
 * records whether the shared goods list has entries. A buy click goes through Purchase, which
 * either starts login or, for a logged-in user whose privilege status is Suc and who has an item
 * selected, hands that item's product and this page's window to the payment service. Display flags
 * such as IsShowReadyBuy are computed from login and VIP state, so the setters for that state
 * raise their notifications by hand.
 */
using Torlavex.AppBase;
using Torlavex.Models.App;
using WellaRex.Business.API;
using WellaRex.Business.Vip;
using WellaRex.Common.Helper;
using WellaRex.Enums;
using WellaRex.Help;
using WellaRex.UpgradeVersion;
using WellaRex.UpgradeVersion.Models;
using WellaRex.UpgradeVersion.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace WellaRex.ViewModel.PayPal
{
    public class PayPalNewVIPViewModel : GoodsObservableObjects
    {
        #region members

        /// <summary>
        /// Stays false until OnLoadedAsync finds at least one entry in the shared goods list.
        /// </summary>
        private bool isGetPurchaseItemSuccess = false;
        private PurchaseItem selectedPurchaseItem = null;
        private PrivilegeStatus privilegeStatus;
        private bool isUseCoupon = true;
        private ObservableCollection<PurchaseItem> purchaseItems;
        private LoginState loginStatus;
        /// <summary>
        /// Starts true, so the waiting animation shows until something sets IsShowCircleProgress to
        /// false; the PrivilegeStatus and UserLoginStatus setters only raise its notification and
        /// never change its value.
        /// </summary>
        private bool isShowCircleProgress = true;
        #endregion
        #region properties

        /// <summary>
        /// 购买项加载状态
        /// </summary>
        public bool IsGetPurchaseItemSuccess
        {
            get => isGetPurchaseItemSuccess;
            set
            {
                Set(() => IsGetPurchaseItemSuccess, ref isGetPurchaseItemSuccess, value, true);
            }
        }

        /// <summary>
        /// 是否使用优惠券
        /// </summary>
        public bool IsUseCoupon { get => isUseCoupon; set => Set(() => IsUseCoupon, ref isUseCoupon, value, true); }

        /// <summary>
        /// 选择的购买项
        /// </summary>
        public PurchaseItem SelectedPurchaseItem { get => selectedPurchaseItem; set => Set(() => SelectedPurchaseItem, ref selectedPurchaseItem, value, true); }

        /// <summary>
        /// vip 权限状态
        /// </summary>
        public PrivilegeStatus PrivilegeStatus
        {
            get => privilegeStatus;
            set
            {
                // Assigned directly rather than through Set, so the three notifications below fire
                // on every assignment, even when the value is unchanged; two of them are raised by
                // string name, so renaming those properties means changing these literals too.
                privilegeStatus = value;
                RaisePropertyChanged(nameof(IsShowCircleProgress));
                RaisePropertyChanged("IsShowReloading");
                RaisePropertyChanged("IsShowVIPPrivilege");
            }
        }

        /// <summary>
        /// 是否显示等待动画
        /// </summary>
        public bool IsShowCircleProgress
        {
            get
            {
                return isShowCircleProgress;
            }
            set
            {
                isShowCircleProgress = value;
                RaisePropertyChanged(nameof(IsShowCircleProgress));
            }
        }

        public ObservableCollection<PurchaseItem> PurchaseItems
        {
            get => purchaseItems;
            set
            {
                Set(() => PurchaseItems, ref purchaseItems, value, true);
            }
        }

        /// <summary>
        /// 登录时，显示“购买 vip ”
        /// </summary>
        public bool IsShowReadyBuy => UserLoginStatus == LoginState.LoggedIn && AppManager.Current.Account.User.IsVip;

        /// <summary>
        /// 用户登录状态
        /// </summary>
        public LoginState UserLoginStatus
        {
            get => loginStatus;
            set
            {
                // IsShowReadyBuy has no field of its own and is recomputed from this state and the
                // account's VIP flag, so this notification is what refreshes it when login
                // changes.
                loginStatus = value;
                RaisePropertyChanged(nameof(IsShowCircleProgress));
                RaisePropertyChanged(nameof(IsShowReadyBuy));
            }
        }

        private bool purchaseDoubleClickPrevent = false;
        /// <summary>
        /// 阻止双击支付
        /// </summary>
        public bool PurchaseDoubleClickPrevent
        {
            get { return purchaseDoubleClickPrevent; }
            set
            {
                purchaseDoubleClickPrevent = value;
                this.PurchaseCommand?.RaiseCanExecuteChanged();
            }
        }
        #endregion

        #region command

        /// <summary>
        /// 加载事件
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand LoadCommand => new GalaSoft.MvvmLight.Command.RelayCommand(OnLoad);

        /// <summary>
        /// 关闭事件
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand CloseCommand => new GalaSoft.MvvmLight.Command.RelayCommand(OnClose);

        /// <summary>
        /// 购买单个选项
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<PurchaseItem> ItemBuyCommand { get; set; }

        /// <summary>
        /// 立即购买
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand PurchaseCommand => new GalaSoft.MvvmLight.Command.RelayCommand(Purchase, false);

        #endregion

        public PayPalNewVIPViewModel()
        {
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        public async void OnLoad()
        {
            // Built here rather than in the constructor, so ItemBuyCommand is null until the view
            // runs LoadCommand.
            ItemBuyCommand = new GalaSoft.MvvmLight.Command.RelayCommand<PurchaseItem>(ItemBuyAction);
            GetLoginMessage();
            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("vip_page", false, "", "");
        }

        protected async override Task OnLoadedAsync()
        {
            //记录配置加载状态
            IsGetPurchaseItemSuccess = false;
            if (UserAccountHelper.GoodsPurchaseList != null && UserAccountHelper.GoodsPurchaseList.Count > 0)
            {
                IsGetPurchaseItemSuccess = true;
            }
        }

        /// <summary>
        /// 登录信息
        /// </summary>
        public void GetLoginMessage()
        {
            // Invoke runs the assignment synchronously on the UI thread, so its change
            // notifications reach bound controls on their own thread even when this is called from
            // a worker thread; the caller waits until it finishes.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                UserLoginStatus = AppManager.Current.Account.LoginState;
            });
        }

        /// <summary>
        /// 单独购买
        /// </summary>
        public void ItemBuyAction(PurchaseItem purchaseItem)
        {
            // The clicked item is not read; the purchase always uses SelectedPurchaseItem, so the
            // selection has to be set before this runs.
            Purchase();
        }

        /// <summary>
        /// 支付
        /// </summary>
        public async void Purchase()
        {
            // Reported before the login check, so every click is counted whether or not a purchase
            // follows.
            EventBuiredReport.SendToZenveTor.ReportPageCustomEvent("vip_page", false, "ClickToBuy", "");
            if (AppManager.Current.Account.IsLogin)
            {
                PurchaseDoubleClickPrevent = true;
                // Payment starts only when the privilege status is Suc and an item is selected;
                // otherwise the click has no effect beyond the report.
                if (PrivilegeStatus == PrivilegeStatus.Suc && SelectedPurchaseItem != null)
                {
                    PurchaseAction();
                }
                PurchaseDoubleClickPrevent = false;
            }
            else
            {
                // The login call is not awaited and no purchase follows it, so after logging in
                // the user has to click buy again.
                AppManager.Current.Account.LoginAsync(null);
            }
        }

        /// <summary>
        /// 执行购买动作
        /// </summary>
        public async void PurchaseAction()
        {
            // Any exception from building the order or from the payment call is caught and
            // dropped, so a failed payment leaves the page unchanged and shows no message.
            try
            {
                var orderInfo = new OrderInfo { Product = SelectedPurchaseItem.ProductInfo };
                await AppManager.Current.Payment.LaunchPaymentAsync(orderInfo, Window);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 检查购买方法是否可用
        /// </summary>
        public bool CanPurchase(string arg)
        {
            return SelectedPurchaseItem != null && !PurchaseDoubleClickPrevent;
        }

        /// <summary>
        /// 关闭事件
        /// </summary>
        public async void OnClose()
        {
            Window.Close();
        }
        #region 优惠券

        /// <summary>
        /// 倒计时计时器
        /// </summary>
        public static DispatcherTimer CouponCountDownTimer;

        #endregion
        public override string WindowName => "Vip_first_page";

        /// <summary>
        /// 从服务器加载二维码
        /// </summary>
        private void LoadQrcodeAsync()
        {
        }
    }
}
