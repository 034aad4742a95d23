// Stand-ins for EasyPay's uninstall-offer and VIP-renewal purchase dialog models (the pay service
// is outside code, not in this repository): buying the selected offer goes through the account's
// Purchase, which answers unpaid, so Result stays false and the dialog says so.
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;

namespace EasyPay.ViewModel
{
    public class UninstallPurchaseViewModel : PurchaseDialogViewModel
    {
    }

    public class VIPRenewalPurchaseViewModel : PurchaseDialogViewModel
    {
    }

    public abstract class PurchaseDialogViewModel : ViewModelBase, IDialogResultable<bool>
    {
        private PrivilegeItem selectedPrivilegeItem;
        private string message;

        public bool Result { get; set; }

        public Action CloseAction { get; set; }

        public PrivilegeItem SelectedPrivilegeItem
        {
            get => selectedPrivilegeItem;
            set => Set(() => SelectedPrivilegeItem, ref selectedPrivilegeItem, value);
        }

        public string Message
        {
            get => message;
            set => Set(() => Message, ref message, value);
        }

        public RelayCommand BuyCommand { get; }

        public RelayCommand CloseCommand { get; }

        protected PurchaseDialogViewModel()
        {
            BuyCommand = new RelayCommand(async () =>
            {
                if (SelectedPrivilegeItem == null)
                {
                    return;
                }
                var result = await UserAccountHelper.DefaultAccount.Purchase(SelectedPrivilegeItem);
                Result = result.IsSuccess;
                Message = result.IsSuccess ? "Paid." : "Not paid.";
                if (Result)
                {
                    CloseAction?.Invoke();
                }
            });
            CloseCommand = new RelayCommand(() => CloseAction?.Invoke());
        }
    }
}
