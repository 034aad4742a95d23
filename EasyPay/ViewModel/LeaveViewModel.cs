/*
 * A view model for the leave-confirmation dialog opened by BuyVIPViewModel.OnClose. The caller
 * fills PermanentMember and DiscountPrice on the view's DataContext before showing it. Its
 * discount and region flags are read-only expressions over the shared account and the current
 * culture. The Stay and Leave commands set the bool Result to false or true and invoke
 * CloseAction, which the dialog host supplies.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;
using System.Globalization;
using System.Linq;

namespace EasyPay.ViewModel
{
    public class LeaveViewModel: ViewModelBase, IDialogResultable<bool>
    {
        private string permanentMember;
        public string PermanentMember
        {
            get
            {
                return permanentMember;
            }
            set
            {
                Set(nameof(PermanentMember), ref permanentMember, value);
            }
        }
        private string discountPrice;
        public string DiscountPrice
        {
            get
            {
                return discountPrice;
            }
            set
            {
                Set(nameof(DiscountPrice), ref discountPrice, value);
            }
        }
        public string CurrencySymbol
        {
            // Taken from the current UI culture, so the symbol follows the machine's regional
            // settings and not the privilege's Unit.
            get { return System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol; }
        }
        public bool RegionName
        {
            // Despite its name it is a bool: true only when the current culture name is exactly
            // "zh-CN".
            get { return System.Globalization.CultureInfo.CurrentCulture.Name == "zh-CN"; }

        }
        public bool IsShowDiscount
        {
            get
            {
                // Uses the same rule as BuyVIPViewModel.IsShowDiscount, but reads the platform
                // from the account on every call.
                return UserAccountHelper.DefaultAccount.CurrentPlatform == Platform.win32 || (UserAccountHelper.DefaultAccount.Privileges != null && UserAccountHelper.DefaultAccount.Privileges.Count() > 0 && UserAccountHelper.DefaultAccount.Privileges[0].Unit=="CNY");
            }
        }
        public bool IsDisplayDoubleEleven
        {
            // Also compares against a fixed cutoff parsed with the current culture, and is always
            // false on the Bz channel.
            get { return DateTime.Now < DateTime.Parse("2021/12/01 00:00:00") && UserAccountHelper.CurrentPlatform != EasyPay.Enums.DataServicesPlatform.Bz; }
        }
        public bool IsShowDiscountNative
        {
            get { return this.IsShowDiscount && UserAccountHelper.DefaultAccount.CurrentPlatform == Platform.win32; }
        }
        public bool IsShowDiscountMicrosoft
        {
            get { return this.IsShowDiscount && UserAccountHelper.DefaultAccount.CurrentPlatform == Platform.uwp; }
        }

        private TimeSpan countDownTimeSpan;

        public TimeSpan CountDownTimeSpan
        {
            get
            {
                return countDownTimeSpan;
            }
            set
            {
                Set(nameof(CountDownTimeSpan), ref countDownTimeSpan, value);
            }
        }
        public RelayCommand StayCommand { get; set; }
        public RelayCommand LeaveCommand { get; set; }
        public bool Result { get; set; }
        public Action CloseAction { get; set; }
        public LeaveViewModel()
        {
            this.StayCommand = new RelayCommand(Stay);
            this.LeaveCommand = new RelayCommand(Leave);
        }
        /// <summary>
        /// Sets CountDownTimeSpan to the time left in the 24 hours after FirstLaunchTime. For
        /// example, a first launch at 10:00 read at 20:00 gives 14 hours. After the window ends, or
        /// with an empty FirstLaunchTime, the value is left unchanged.
        /// </summary>
        private void UserAccountHelper_CountdownTask(object arg1, System.EventArgs arg2)
        {
            if (!string.IsNullOrEmpty(UserAccountHelper.FirstLaunchTime))
            {
                var dateReleaseTime = Convert.ToDateTime(UserAccountHelper.FirstLaunchTime);
                if (DateTime.Compare(dateReleaseTime.AddHours(24), DateTime.Now) > 0)
                {
                    TimeSpan span = dateReleaseTime.AddHours(24) - DateTime.Now;
                    this.CountDownTimeSpan = span;
                }
            }
        }
        private void Stay()
        {
            Result = false;
            CloseAction?.Invoke();
        }
        private void Leave()
        {
            // Only leaving is logged. Result true tells the caller to close the purchase dialog.
            GoogleAnalysis.Shared.AnalysisServices.SendDataBuriedPoint("促销窗-关闭");
            Result = true;
            CloseAction?.Invoke();
        }
    }
}
