/*
 * Holds the waiting dialog's text; each new message goes through UIVm's SetValue for the dialog's
 * binding.
 */
using Torlavex.UI.Mvvm;

namespace Torlavex.AppBase.Pay.ViewModels
{
    public class WaitingWindowViewModel : UIVm
    {
        private string _message;

        public string Message
        {
            get => _message;
            set => SetValue(ref _message, value);
        }
    }
}
