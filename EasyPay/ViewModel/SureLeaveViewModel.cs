/*
 * A plain leave or stay confirmation dialog: each command sets the bool Result (true for leave,
 * false for stay) and invokes CloseAction from the dialog host.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using HandyControl.Tools.Extension;
using System;

namespace EasyPay.ViewModel
{
    public class SureLeaveViewModel : IDialogResultable<bool>
    {
        public RelayCommand StayCommand { get; set; }
        public RelayCommand LeaveCommand { get; set; }
        public bool Result { get; set; }
        public Action CloseAction { get; set; }
        public SureLeaveViewModel()
        {
            this.StayCommand = new RelayCommand(Stay);
            this.LeaveCommand = new RelayCommand(Leave);
        }

        private void Stay()
        {
            Result = false;
            CloseAction?.Invoke();
        }
        private void Leave()
        {
            Result = true;
            CloseAction?.Invoke();
        }
    }
}
