/*
 * Data context of a dialog that only shows information and closes: CloseCommand closes it through
 * CloseAction, which the dialog host sets.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;

namespace WellaRex.ViewModel
{
    public class NormalClosableViewModel : ViewModelBase, IDialogResultable<bool>
    {
        public bool Result { get; set; }

        public Action CloseAction { get; set; }

        public RelayCommand CloseCommand { get; }

        public NormalClosableViewModel()
        {
            CloseCommand = new RelayCommand(Close);
        }

        protected virtual void Close()
        {
            CloseAction?.Invoke();
        }
    }
}
