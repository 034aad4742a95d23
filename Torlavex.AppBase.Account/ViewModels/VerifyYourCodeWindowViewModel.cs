/*
 * Runs the verification-code step of a password reset. SendVerifyCode asks the server to mail a
 * code, then counts down a resend delay once per second. The countdown uses a token source that
 * lives as long as the view model, and the owner cancels it when the window closes.
 * VerifyInputCode sends the email, code and new password together and closes the window with true
 * only when the server accepts them. ChangeEmail closes it with false so the caller can edit its
 * fields.
 */
using Torlavex.Server;
using Torlavex.UI.Mvvm;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Torlavex.AppBase.Account.ViewModels
{
    public class VerifyYourCodeWindowViewModel : UIVm
    {
        private Window _currentWindow;
        /// <summary>
        /// Created once and never replaced, so after one cancel every later countdown wait is
        /// cancelled at once.
        /// </summary>
        private CancellationTokenSource _cts;
        private string _emailAddress;
        private string _newPassword;
        private string _verifyCode;
        private bool _displaySendVerifyCodePrompt;
        private int _countdown;
        private bool _reSendEnabled;
        private bool _dispalyLoading;
        private bool _displaySendCodeError;

        public string EmailAddress
        {
            get => _emailAddress;
            set => SetValue(ref _emailAddress, value);
        }

        public string NewPassword
        {
            get => _newPassword;
            set => SetValue(ref _newPassword, value);
        }

        public string VerifyCode
        {
            get => _verifyCode;
            set
            {
                SetValue(ref _verifyCode, value);
                // CanVerifyCode depends on VerifyCode, so its change notification is raised here
                // by hand.
                OnPropertyChanged(nameof(CanVerifyCode));
            }
        }

        public bool DisplaySendVerifyCodePrompt
        {
            get => _displaySendVerifyCodePrompt;
            set => SetValue(ref _displaySendVerifyCodePrompt, value);
        }

        public int Countdown
        {
            get => _countdown;
            set => SetValue(ref _countdown, value);
        }

        public bool ReSendEnabled
        {
            get => _reSendEnabled;
            set => SetValue(ref _reSendEnabled, value);
        }

        public bool DispalyLoading
        {
            get => _dispalyLoading;
            set => SetValue(ref _dispalyLoading, value);
        }

        /// <summary>
        /// Only the length is checked: "123456" enables verifying, while "12345" or a null code
        /// does not, and any six characters pass.
        /// </summary>
        public bool CanVerifyCode => !string.IsNullOrEmpty(VerifyCode) && VerifyCode.Length == 6;

        public bool DisplaySendCodeError
        {
            get => _displaySendCodeError;
            set => SetValue(ref _displaySendCodeError, value);
        }

        public ICommand ChangeEmailCommand => EnsureCommand(ChangeEmail);
        public ICommand VerifyCodeCommand => EnsureCommand(VerifyInputCode);
        public ICommand SendVerifyCodeCommand => EnsureCommand(SendVerifyCode);
        public ICommand BackLoginCommand { get; set; }

        public VerifyYourCodeWindowViewModel(Window window)
        {
            _currentWindow = window;
            _cts = new CancellationTokenSource();
        }

        private void ChangeEmail()
        {
            if (_currentWindow != null)
            {
                _currentWindow.DialogResult = false;
            }
        }

        private async void VerifyInputCode()
        {
            var res = await ServerApiHelper.G_ResetPassword(new Server.Models.G_ResetPasswordParams()
            {
                Email = EmailAddress,
                Code = VerifyCode,
                NewPassword = NewPassword
            }, AppManager.Current.ServerAppConfig);

            // Only an accepted reply closes the window with true; otherwise it stays open for
            // another attempt.
            if (res.IsOk)
            {
                _currentWindow.DialogResult = true;
            }
        }

        private async void SendVerifyCode()
        {
            try
            {
                // The loading state is shown and earlier prompts are hidden before the request, so
                // a resend starts from a clean display.
                DispalyLoading = true;
                DisplaySendCodeError = false;
                DisplaySendVerifyCodePrompt = false;

                var res = await ServerApiHelper.G_SendVerifyCode(new Server.Models.G_SendVerifyCodeParams()
                {
                    Email = EmailAddress,
                    ProductName = AppManager.Current.AppName
                }, AppManager.Current.ServerAppConfig);

                if (!res.IsOk)
                {
                    // Throwing here sends a failed reply to the outer catch, which shows the error
                    // and re-enables resend.
                    throw new Exception("Send code Error!");
                }

                DispalyLoading = false;
                ReSendEnabled = false;
                DisplaySendVerifyCodePrompt = true;
                // Example: starting at 59, the loop waits one second and decrements each time,
                // reaching 0 after 59 waits (about a minute); only then is resend enabled.
                Countdown = 59;

                try
                {
                    while (Countdown > 0 && !_cts.Token.IsCancellationRequested)
                    {
                        await Task.Delay(1000, _cts.Token);
                        Countdown--;
                    }

                    ReSendEnabled = true;
                }
                catch (TaskCanceledException)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                DisplaySendCodeError = true;
                DispalyLoading = false;
                ReSendEnabled = true;
            }
        }

        public void CancelReSendVerifyCodeReleationTask()
        {
            _cts?.Cancel();
        }
    }
}
