/*
 * A WPF view model for the VIP purchase dialog. It mirrors the shared DefaultAccount's login and
 * privilege status through two account events, marshalled onto the UI thread. When privileges load
 * successfully it rebuilds PurchaseItems, marks the first item as recommended and selects it. A
 * purchase logs in first if needed. It then either buys through the store on uwp or opens a
 * QR-code payment dialog elsewhere. Closing may first show a leave dialog that can turn into a
 * promotional purchase, and every closing path unsubscribes from the account events before
 * invoking CloseAction.
 */
using GalaSoft.MvvmLight.Command;
using GoogleAnalysis.Shared;
using DataServicesPlatform = EasyPay.Enums.DataServicesPlatform;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace EasyPay.ViewModel
{
    public class BuyVIPViewModel : GalaSoft.MvvmLight.ViewModelBase, IDialogResultable<object>
    {
        /// <summary>
        /// 是否立即购买该商品
        /// </summary>
        public bool IsRightNowBuy { get; set; }
        private TimeSpan countDownTimeSpan;
        public TimeSpan CountDownTimeSpan
        {
            get { return countDownTimeSpan; }
            set { Set(nameof(CountDownTimeSpan), ref countDownTimeSpan, value); }
        }

        private bool isDispalyCountDown;
        public bool IsDispalyCountDown
        {
            get { return isDispalyCountDown; }
            set { Set(nameof(IsDispalyCountDown), ref isDispalyCountDown, value); }
        }

        /// <summary>
        /// Compares the current time with a fixed cutoff that DateTime.Parse reads using the
        /// current culture.
        /// </summary>
        public bool IsDisplayDoubleEleven
        {
            get
            {
                return DateTime.Now < DateTime.Parse("2021/12/01 00:00:00");
            }
        }
        private double priceBeforeDiscount;
        public double PriceBeforeDiscount
        {
            get
            {
                return priceBeforeDiscount;
            }
            set
            {
                Set(nameof(PriceBeforeDiscount), ref priceBeforeDiscount, value);
            }
        }

        /// <summary>
        /// True only when the user is logged in and the account's user is a VIP. Purchase and
        /// OnClose use this to treat the page as already bought.
        /// </summary>
        public bool IsShowReadyBuy
        {
            get { return this.UserLoginStatus == LoginStatus.Suc && UserAccountHelper.DefaultAccount.User != null && UserAccountHelper.DefaultAccount.User.IsVIP; }
        }
        /// <summary>
        /// CurrentPlatfrom is the Platform (win32 or uwp), copied once in the constructor. It is
        /// distinct from UserAccountHelper.CurrentPlatform, the DataServicesPlatform channel that
        /// picks the item IDs requested below.
        /// </summary>
        private Platform currentPlatfrom;
        private LoginStatus loginStatus;
        public PrivilegeStatus getPrivilegeStatus;

        public Platform CurrentPlatfrom { get => currentPlatfrom; set => currentPlatfrom = value; }
        /// <summary>
        /// The setter raises change notifications for the computed flags that depend on the login
        /// status, so bindings refresh without a backing Set call.
        /// </summary>
        public LoginStatus UserLoginStatus
        {
            get => loginStatus; set
            {
                loginStatus = value;
                RaisePropertyChanged(nameof(IsShowCircleProgress));
                RaisePropertyChanged(nameof(IsShowReadyBuy));
            }
        }
        /// <summary>
        /// Like UserLoginStatus, the setter refreshes every flag derived from the privilege status:
        /// the spinner, the reload prompt and the privilege list.
        /// </summary>
        public PrivilegeStatus GetPrivilegeStatus
        {
            get => getPrivilegeStatus; set
            {
                getPrivilegeStatus = value;
                RaisePropertyChanged(nameof(IsShowCircleProgress));
                RaisePropertyChanged(nameof(IsShowReloading));
                RaisePropertyChanged(nameof(IsShowVIPPrivilege));
            }
        }

        public RelayCommand LoadCommand { get; set; }
        public RelayCommand CloseCommand { get; set; }
        /// <summary>
        /// The spinner shows while either the privilege list or the login is still loading.
        /// </summary>
        public bool IsShowCircleProgress => this.GetPrivilegeStatus == PrivilegeStatus.Loading || this.UserLoginStatus == LoginStatus.Loading;
        public bool IsShowReloading => this.GetPrivilegeStatus == PrivilegeStatus.Fail;
        public bool IsShowVIPPrivilege => this.GetPrivilegeStatus == PrivilegeStatus.Suc;
        public bool IsShowSubcribe => this.CurrentPlatfrom == Platform.win32;
        private bool purchaseDoubleClickPrevent;
        /// <summary>
        /// Setting this re-evaluates PurchaseCommand.CanExecute, so true disables the purchase
        /// button while Purchase runs and false re-enables it.
        /// </summary>
        public bool PurchaseDoubleClickPrevent
        {
            get => purchaseDoubleClickPrevent; set
            {
                purchaseDoubleClickPrevent = value;
                PurchaseCommand?.RaiseCanExecuteChanged();
            }
        }
        public RelayCommand<string> PurchaseCommand { get; set; }
        public ObservableCollection<Model.PurchaseItem> PurchaseItems { get; set; } = new ObservableCollection<Model.PurchaseItem>();
        private Model.PurchaseItem selectedPurchaseItem;
        /// <summary>
        /// Changing the selection also re-queries CanPurchase, because a null selection disables
        /// purchasing.
        /// </summary>
        public Model.PurchaseItem SelectedPurchaseItem
        {
            get => selectedPurchaseItem; set
            {
                Set(nameof(SelectedPurchaseItem), ref selectedPurchaseItem, value);
                Console.WriteLine(value?.Price);
                PurchaseCommand?.RaiseCanExecuteChanged();
            }
        }
        public event Action<TimeSpan> SendTimeSpan;
        /// <summary>
        /// Result and CloseAction form the IDialogResultable contract used by the dialog host. Here
        /// only CloseAction is invoked, on the close paths in OnClose.
        /// </summary>
        public object Result { get; set; }

        /// <summary>
        /// Reads the current login and privilege state before subscribing to their change events,
        /// so the dialog starts populated even if no event fires later.
        /// </summary>
        public BuyVIPViewModel()
        {
            CurrentPlatfrom = UserAccountHelper.DefaultAccount.CurrentPlatform;
            GetLoginMessage();
            GetPrivilegeMessage();
            UserAccountHelper.DefaultAccount.CurrentLoginStatusChanged += DefaultAccount_CurrentLoginStatusChanged;
            UserAccountHelper.DefaultAccount.CurrentPrivilegeStatusChanged += DefaultAccount_CurrentPrivilegeStatusChanged;
            // The commands are created after GetPrivilegeMessage may already have set
            // SelectedPurchaseItem. That is why the setters use PurchaseCommand?. to tolerate a
            // null command during construction.
            PurchaseCommand = new GalaSoft.MvvmLight.Command.RelayCommand<string>(Purchase, CanPurchase);
            LoadCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnLoaded);
            CloseCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnClose);
        }
        public Action CloseAction { get; set; }
        /// <summary>
        /// Runs from LoadCommand when the view loads. async void means exceptions are not returned
        /// to the caller.
        /// </summary>
        private async void OnLoaded()
        {
            AnalysisServices.SendDataBuriedPoint("VIP页面");
            // On win32 it always requests the channel-specific items. Elsewhere it reloads all
            // privileges only after a previous load failed. Any new list arrives through the
            // privilege-status event and GeneratePrivilege.
            if (IsShowDiscountNative)
            {
                await GetItemPriceById();
            }
            else
            {
                if (this.GetPrivilegeStatus == PrivilegeStatus.Fail)
                {
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem();
                }
            }
            // For an immediate-buy dialog, the first item is selected and purchased with a
            // non-empty argument, which Purchase logs as the promotional-window path.
            // CanPurchase(null) requires an existing selection and no purchase in progress.
            if (this.IsRightNowBuy && CanPurchase(null))
            {
                this.SelectedPurchaseItem = PurchaseItems[0];
                if (this.SelectedPurchaseItem != null)
                    PurchaseCommand.Execute("chuxiao");
            }
        }
        /// <summary>
        /// Uses the same channel-to-ID mapping as GetItemPriceById, except that the third ID
        /// requested differs for each channel.
        /// </summary>
        private async void GetItemPriceById24Between72()
        {
            switch (UserAccountHelper.CurrentPlatform)
            {
                case DataServicesPlatform.Huawei:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0019", "0020", "0022" });
                    break;
                case DataServicesPlatform.Tencent:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0023", "0024", "0026" });
                    break;
                case DataServicesPlatform.Evritra:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0027", "0028", "0030" });
                    break;
                case DataServicesPlatform.Put:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0031", "0032", "0034" });
                    break;
                case DataServicesPlatform.Qihu360:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0035", "0036", "0038" });
                    break;
                case DataServicesPlatform.Kingsoft:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0039", "0040", "0042" });
                    break;
                case DataServicesPlatform.Onlinedown:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0043", "0044", "0046" });
                    break;
                case DataServicesPlatform.Official:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0047", "0048", "0050" });
                    break;
                case DataServicesPlatform.Bz:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0125", "0126", "0128" });
                    break;
                case DataServicesPlatform.BaiduSEM:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0159", "0160", "0162" });
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 获取前3个有优惠的价格
        /// </summary>
        private async System.Threading.Tasks.Task GetItemPriceById()
        {
            // Channels without a case request nothing.
            switch (UserAccountHelper.CurrentPlatform)
            {
                // The call's result is not read here. PurchaseItems is rebuilt only when the
                // account raises CurrentPrivilegeStatusChanged with Suc, through
                // GetPrivilegeMessage.
                case DataServicesPlatform.Huawei:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0019", "0020", "0021" });
                    break;
                case DataServicesPlatform.Tencent:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0023", "0024", "0025" });
                    break;
                case DataServicesPlatform.Evritra:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0027", "0028", "0029" });
                    break;
                case DataServicesPlatform.Put:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0031", "0032", "0033" });
                    break;
                case DataServicesPlatform.Qihu360:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0035", "0036", "0037" });
                    break;
                case DataServicesPlatform.Kingsoft:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0039", "0040", "0041" });
                    break;
                case DataServicesPlatform.Onlinedown:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0043", "0044", "0045" });
                    break;
                case DataServicesPlatform.Official:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0047", "0048", "0049" });
                    break;
                case DataServicesPlatform.Bz:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0125", "0126", "0127" });
                    break;
                case DataServicesPlatform.BaiduSEM:
                    await UserAccountHelper.DefaultAccount.GetAllPrivilegeItem(new string[] { "0159", "0160", "0161" });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Both account handlers ignore the argument and re-read the account's current status
        /// instead.
        /// </summary>
        private void DefaultAccount_CurrentPrivilegeStatusChanged(PrivilegeStatus obj)
        {
            GetPrivilegeMessage();
        }

        private void DefaultAccount_CurrentLoginStatusChanged(LoginStatus obj)
        {
            GetLoginMessage();
        }

        /// <summary>
        /// Detaching these handlers stops the shared DefaultAccount from holding and updating this
        /// view model after the dialog closes. Every close path in OnClose calls it.
        /// </summary>
        private void UnsubscribeAccountEvents()
        {
            UserAccountHelper.DefaultAccount.CurrentLoginStatusChanged -= DefaultAccount_CurrentLoginStatusChanged;
            UserAccountHelper.DefaultAccount.CurrentPrivilegeStatusChanged -= DefaultAccount_CurrentPrivilegeStatusChanged;
        }
        public void GetLoginMessage()
        {
            // Dispatcher.Invoke runs synchronously on the UI thread, so the property notifications
            // happen there whichever thread raised the account event.
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.UserLoginStatus = UserAccountHelper.DefaultAccount.CurrentLoginStatus;
            });
        }
        public void GetPrivilegeMessage()
        {
            // The UI thread is also required here because GeneratePrivilege clears and refills the
            // bound ObservableCollection.
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.GetPrivilegeStatus = UserAccountHelper.DefaultAccount.CurrentLPrivilegeStatus;
                // The purchase list is built only on success, so Loading or Fail leaves the
                // previous items in place.
                if (this.GetPrivilegeStatus == PrivilegeStatus.Suc)
                    GeneratePrivilege();
            });
        }
        public bool IsShowDiscount
        {
            get
            {

                // On win32 this is always true. On other platforms it depends on the first
                // privilege's Unit being "CNY", and it is false when the list is null or empty.
                return this.CurrentPlatfrom == Platform.win32 || (UserAccountHelper.DefaultAccount.Privileges != null && UserAccountHelper.DefaultAccount.Privileges.Count() > 0 && UserAccountHelper.DefaultAccount.Privileges[0].Unit == "CNY");
            }
        }
        public bool IsShowDiscountNative
        {
            // Because IsShowDiscount is always true on win32, this reduces to CurrentPlatfrom ==
            // win32.
            get { return this.IsShowDiscount && this.CurrentPlatfrom == Platform.win32; }
        }
        public bool IsShowDiscountMicrosoft
        {
            get { return this.IsShowDiscount && this.CurrentPlatfrom == Platform.uwp; }
        }
        public bool IsShowDiscountNativeBz
        {
            // These two flags split the win32 case by whether the channel is Bz. Exactly one of
            // them is true on win32, and both are false elsewhere.
            get { return this.IsShowDiscountNative && UserAccountHelper.CurrentPlatform == DataServicesPlatform.Bz; }
        }
        public bool IsNotShowDiscountNativeBz
        {
            get { return this.IsShowDiscountNative && !(UserAccountHelper.CurrentPlatform == DataServicesPlatform.Bz); }
        }
        /// <summary>
        /// Rebuilds PurchaseItems from the account's privileges. It marks and re-prices the first
        /// item as recommended, then selects it. A null privilege list leaves everything unchanged.
        /// </summary>
        public void GeneratePrivilege()
        {
            if (UserAccountHelper.DefaultAccount.Privileges != null)
            {
                // Raised here because these flags read the privilege list, which has just changed.
                this.RaisePropertyChanged("IsShowDiscount");
                this.RaisePropertyChanged("IsShowDiscountNative");
                this.RaisePropertyChanged("IsShowDiscountMicrosoft");
                PurchaseItems.Clear();
                foreach (PrivilegeItem item in UserAccountHelper.DefaultAccount.Privileges)
                {
                    // On uwp, items keep the store's raw Price and Title.
                    if (CurrentPlatfrom == Platform.uwp)
                    {
                        PurchaseItems.Add(new Model.PurchaseItem() { Price = item.Price, Name = item.Title, StoreID = item.Key, VIPType = item.VIPType });
                    }
                    else
                    {
                        string name = item.Title;
                        // On other platforms, the title is replaced by a localized resource keyed
                        // by VIPType (1, 3, 7, 12 or 13). Any other VIPType keeps the title, and a
                        // missing resource key yields a null name from GetI18NString.
                        if (item.VIPType.HasValue)
                        {
                            switch (item.VIPType.Value)
                            {
                                case 1:
                                    name = GetI18NString("VIP_Month");
                                    break;
                                case 3:
                                    name = GetI18NString("VIP_Quarter");


                                    break;
                                case 7:
                                    name = GetI18NString("VIP_Week");

                                    break;
                                case 12:
                                    name = GetI18NString("VIP_Year");


                                    break;
                                case 13:
                                    name = GetI18NString("VIP_Fever");
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Non-uwp prices get a full-width ￥ prefix. Purchase later trims this
                        // prefix to match the item back to its privilege.
                        PurchaseItems.Add(new Model.PurchaseItem() { Price = "￥" + item.Price, Name = name, StoreID = item.Key, VIPType = item.VIPType });
                    }
                }
                // The first item in server order becomes the recommended one. Its DisplayPrice is
                // raised below and shown as the pre-discount price.
                var recommended = PurchaseItems.FirstOrDefault();
                if (recommended != null)
                {
                    recommended.IsRecommand = true;

                    if (IsShowDiscountMicrosoft)
                    {
                        // Strips the half-width ¥ and adds 15. For example "¥45" parses to 45,
                        // giving "¥60" and PriceBeforeDiscount 60. If parsing fails, a fixed
                        // string is shown and PriceBeforeDiscount is left unchanged.
                        if (double.TryParse(recommended.DisplayPrice.Replace("¥", ""), out double r1))
                        {
                            recommended.DisplayPrice = $"¥{r1 + 15}";
                            this.PriceBeforeDiscount = r1 + 15;
                        }
                        else
                        {
                            recommended.DisplayPrice = $"¥{60}";
                        }
                    }
                    else if (IsShowDiscountNative)
                    {
                        // Strips the full-width ￥ and adds 10. For example "￥25" parses to 25,
                        // giving "￥35" and PriceBeforeDiscount 35.
                        if (double.TryParse(recommended.DisplayPrice.Replace("￥", ""), out double r2))
                        {
                            recommended.DisplayPrice = $"￥{r2 + 10}";
                            this.PriceBeforeDiscount = r2 + 10;
                        }
                        else
                        {
                            recommended.DisplayPrice = $"￥{35}";
                        }
                    }
                }
                // Selects the recommended item, or null when the list is empty, which disables
                // PurchaseCommand.
                SelectedPurchaseItem = PurchaseItems.FirstOrDefault(v => v.IsRecommand);
            }
        }

        /// <summary>
        /// An empty argument logs a purchase from the VIP page, and a non-empty one logs a purchase
        /// from the promotional window. DoPurchase receives the same argument so its success events
        /// follow the same split.
        /// </summary>
        public async void Purchase(string arg)
        {
            if (string.IsNullOrEmpty(arg))
            {
                AnalysisServices.SendDataBuriedPoint("VIP页面-立即购买");
            }
            else
            {
                AnalysisServices.SendDataBuriedPoint("促销窗-立即购买");
            }
            this.PurchaseDoubleClickPrevent = true;
            // A failed login is retried first, through the login dialog on win32 or the account's
            // own login elsewhere. UserLoginStatus is then read again, since a successful login
            // updates it through the login-status event.
            if (UserLoginStatus == LoginStatus.Fail)
            {
                if (CurrentPlatfrom == Platform.win32)
                {
                    bool result = await Dialog.Show<View.UserLogin>("BuyVIP").Initialize<UserLoginViewModel>((v) =>
                    {
                    }).GetResultAsync<bool>();
                }
                else
                {
                    await UserAccountHelper.DefaultAccount.UserLoginAsync();
                }
            }

            // Already-VIP users (IsShowReadyBuy) skip buying.
            if (UserLoginStatus == LoginStatus.Suc && !IsShowReadyBuy)
            {
                // Maps the selected display item back to its privilege by key and price, with the
                // ￥ prefix trimmed. For example "￥25" becomes "25". On uwp the price has no
                // prefix, so the trim changes nothing. If nothing matches, DoPurchase receives
                // null.
                var selectpuct = UserAccountHelper.DefaultAccount.Privileges.FirstOrDefault(v => v.Price == SelectedPurchaseItem.Price.TrimStart('￥') && v.Key == SelectedPurchaseItem.StoreID);
                DoPurchase(selectpuct, arg);
            }
            this.PurchaseDoubleClickPrevent = false;
        }

        /// <summary>
        /// On uwp, it buys through the account directly and logs in again on success. On other
        /// platforms, it shows the QR-code payment dialog, waits for it to close, then reloads the
        /// user to see whether the VIP flag is now set.
        /// </summary>
        private async void DoPurchase(PrivilegeItem privilegeItem, string arg)
        {
            if (UserAccountHelper.DefaultAccount.CurrentPlatform == Platform.uwp)
            {
                var result = await UserAccountHelper.DefaultAccount.Purchase(privilegeItem);
                if (result.IsSuccess)
                {
                    if (!string.IsNullOrEmpty(arg))
                    {
                        AnalysisServices.SendDataBuriedPoint("促销窗-购买成功");
                    }
                    AnalysisServices.SendDataBuriedPoint("VIP购买成功");
                    await UserAccountHelper.DefaultAccount.UserLoginAsync();
                }
            }
            else
            {
                await Dialog.Show<View.QRCode>("BuyVIP").Initialize<QRCodeViewModel>((v) =>
                {
                    v.Privilege = privilegeItem;
                }).GetResultAsync<object>();
                // The VIP check reads the refreshed user. Only this check decides whether success
                // analytics are sent on this path.
                await UserAccountHelper.DefaultAccount.DefaultUserLoginAsync(false);
                if (UserAccountHelper.DefaultAccount.User.IsVIP)
                {
                    if (!string.IsNullOrEmpty(arg))
                    {
                        AnalysisServices.SendDataBuriedPoint("促销窗-购买成功");
                    }
                    AnalysisServices.SendDataBuriedPoint("VIP购买成功");
                }
            }
        }
        /// <summary>
        /// Takes its argument only to fit RelayCommand&lt;string&gt;, and does not read it.
        /// </summary>
        public bool CanPurchase(string arg)
        {
            return SelectedPurchaseItem != null && !this.PurchaseDoubleClickPrevent;
        }
        /// <summary>
        /// Returns the resource as a string, or null for a blank key or a key not found in
        /// Application resources.
        /// </summary>
        protected string GetI18NString(string i18NKey)
        {
            if (!string.IsNullOrWhiteSpace(i18NKey) && Application.Current.Resources.Contains(i18NKey))
            {
                return Application.Current.Resources[i18NKey].ToString();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The retention path runs only when privileges loaded and the user is not yet a VIP.
        /// </summary>
        public async void OnClose()
        {
            AnalysisServices.SendDataBuriedPoint("VIP页面-关闭");
            //已是VIP界面模式直接关闭，或者订阅信息拿不到，直接关闭
            if (this.IsShowReadyBuy || this.GetPrivilegeStatus != PrivilegeStatus.Suc)
            {
                UnsubscribeAccountEvents();
                CloseAction?.Invoke();
            }
            else
            {
                // When advertisements are displayed, the dialog closes directly. Otherwise a leave
                // window is shown first.
                bool isShowAD = UserAccountHelper.IsDisplayAdvertisement;
                if (!isShowAD)
                {
                    AnalysisServices.SendDataBuriedPoint("促销窗");
                    var v = new View.LeaveWindow();
                    // The leave dialog receives the first item's raw Price and its adjusted
                    // DisplayPrice, which GeneratePrivilege set for the recommended item.
                    if (PurchaseItems.Count > 0)
                    {
                        (v.DataContext as LeaveViewModel).PermanentMember = PurchaseItems[0].Price;
                        (v.DataContext as LeaveViewModel).DiscountPrice = PurchaseItems[0].DisplayPrice;
                    }
                    // The awaited bool is LeaveViewModel.Result: true for leave, false for stay.
                    var leave = await Dialog.Show(v, "BuyVIP").GetResultAsync<bool>();
                    if (leave)
                    {
                        UnsubscribeAccountEvents();
                        CloseAction?.Invoke();
                    }
                    else
                    {
                        // Staying turns into a promotional purchase of the first item, provided a
                        // selection exists and no purchase is running.
                        if (this.CanPurchase(null))
                        {
                            this.SelectedPurchaseItem = PurchaseItems[0];
                            this.PurchaseCommand.Execute("chuxiao");
                        }
                    }
                }
                else
                {
                    UnsubscribeAccountEvents();
                    CloseAction?.Invoke();
                }
            }
        }
    }
}
