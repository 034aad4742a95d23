/*
 * Data context of the first-use guide. CloseCommand, run by the close button or by the end of the
 * guide's animation, raises DisplayHelpImage so the main window can start its help animation, and
 * then closes the guide.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;

namespace WellaRex.ViewModel
{
    public class NoviceGuideViewModel : ViewModelBase, IDialogResultable<bool>
    {
        public bool Result { get; set; }

        public Action CloseAction { get; set; }

        public event Action DisplayHelpImage;

        public RelayCommand CloseCommand { get; }

        public NoviceGuideViewModel()
        {
            CloseCommand = new RelayCommand(() =>
            {
                DisplayHelpImage?.Invoke();
                CloseAction?.Invoke();
            });
        }
    }
}
