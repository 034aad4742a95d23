/*
 * Runs Google sign-in for the waiting window. The constructor starts an attempt at once. Each
 * attempt makes Google the app's current account, awaits its login and closes the window with true
 * on success. On failure the window stays open and RestartCommand tries again.
 */
using Torlavex.AppBase.Account;
using Torlavex.UI.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;

namespace Torlavex.AppBase.Account.ViewModels
{
    public class WaitingWindowViewModel : UIVm
    {
        private Window _currentWindow;

        public ICommand RestartCommand => EnsureCommand(Restart);

        public WaitingWindowViewModel(Window window)
        {
            _currentWindow = window;
            Restart();
        }

        private async void Restart()
        {
            GoogleAccountEx.UseGoogleAccount(AppManager.Current.Account);

            bool googleLoginRes = await AppManager.Current.Account.LoginAsync();
            if (googleLoginRes)
            {
                _currentWindow.DialogResult = true;
            }
        }
    }
}
