// Stand-in for EasyPay's sign-in dialog model (the sign-in service is outside code, not served
// here): the dialog can only be closed, and its result is always false (not signed in).
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;

namespace EasyPay.ViewModel
{
    public class UserLoginViewModel : ViewModelBase, IDialogResultable<bool>
    {
        public bool Result { get; set; }

        public Action CloseAction { get; set; }

        public RelayCommand CloseCommand { get; set; }

        public UserLoginViewModel()
        {
            CloseCommand = new RelayCommand(() =>
            {
                Result = false;
                CloseAction?.Invoke();
            });
        }
    }
}
