/*
 * A dialog view model whose close and acknowledge commands both just invoke CloseAction, and which
 * tells the view whether the current data-services platform is Evritra.
 */
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;

namespace WellaRex.ViewModel
{
    class EvritraEvaluationViewModel : IDialogResultable<bool>
    {
        public bool Result { get; set; }
        public Action CloseAction { get; set; }
        public RelayCommand CloseCommand { get; set; }

        public RelayCommand KnowCommand { get; set; }
        public bool IsEvritraLYS => EasyPay.UserAccountHelper.CurrentPlatform == EasyPay.Enums.DataServicesPlatform.Evritra;
        public EvritraEvaluationViewModel()
        {
            CloseCommand = new RelayCommand(() => { CloseAction?.Invoke(); });
            // Acknowledging behaves exactly like closing; neither command sets Result, so it keeps
            // whatever value the host assigns.
            KnowCommand = new RelayCommand(() => { CloseAction?.Invoke(); });

        }


    }
}
