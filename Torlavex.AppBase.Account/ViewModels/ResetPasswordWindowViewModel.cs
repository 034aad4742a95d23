/*
 * Drives the reset-password dialog. Next validates the email and new password, then opens the
 * code-entry window as a modal child carrying both values; if that child returns true, this dialog
 * closes with true too. BackLogin closes this window and is also handed to the child, so the
 * child's back action closes this dialog rather than the child itself.
 */
using Torlavex.AppBase.Account.Helpers;
using Torlavex.AppBase.Account.Views;
using Torlavex.UI;
using Torlavex.UI.Mvvm;
using System.Windows;
using System.Windows.Input;

namespace Torlavex.AppBase.Account.ViewModels
{
    public class ResetPasswordWindowViewModel : UIVm
    {
        private Window _currentWindow;
        private string _emailAddress;
        private string _newPassword;
        public string _promptMessage;
        public bool _displayPromptMessage;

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

        public string PromptMessage
        {
            get => _promptMessage;
            set => SetValue(ref _promptMessage, value);
        }

        public bool DisplayPromptMessage
        {
            get => _displayPromptMessage;
            set => SetValue(ref _displayPromptMessage, value);
        }

        public ICommand NextCommand => EnsureCommand(Next);
        public ICommand BackLoginCommand => EnsureCommand(BackLogin);

        public ResetPasswordWindowViewModel(Window window)
        {
            // Next and BackLogin close this window or set a result on it.
            _currentWindow = window;
        }

        private void Next()
        {
            if (Verify())
            {
                var identityWindow = new VerifyYourIdentityWindow();
                // The child view model gets its values here, before ShowDialog, so the child
                // window's Loaded handler sends the code to this address.
                var verifyVm = new VerifyYourCodeWindowViewModel(identityWindow)
                {
                    EmailAddress = EmailAddress,
                    NewPassword = NewPassword,
                    BackLoginCommand = EnsureCommand(BackLogin)
                };
                identityWindow.Owner = _currentWindow;
                identityWindow.DataContext = verifyVm;

                // Closing the child for any reason cancels its resend countdown, so the delay loop
                // stops.
                identityWindow.Closing += (s, e) =>
                {
                    verifyVm.CancelReSendVerifyCodeReleationTask();
                };

                // A false result, such as from the child's change-email action, leaves this dialog
                // open with its fields intact for editing.
                bool? res = identityWindow.ShowDialog();
                if (res != null && res == true)
                {
                    _currentWindow.DialogResult = true;
                }
            }
        }

        private void BackLogin()
        {
            _currentWindow?.Close();
        }

        private bool Verify()
        {
            // The order matches the login check (empty email, email format, then empty new
            // password), and only the first failure is shown.
            DisplayPromptMessage = false;
            if (string.IsNullOrEmpty(EmailAddress))
            {
                UIEx.RunOnUI(() =>
                {
                    DisplayPromptMessage = true;
                    PromptMessage = LangHelper.GetTextValue("EmailNotNull");
                });

                return false;
            }

            if (!VerifyHelper.IsValidEmail(EmailAddress))
            {
                UIEx.RunOnUI(() =>
                {
                    DisplayPromptMessage = true;
                    PromptMessage = LangHelper.GetTextValue("EmailNotIncorrect");
                });

                return false;
            }

          
            if (string.IsNullOrEmpty(NewPassword))
            {
                UIEx.RunOnUI(() =>
                {
                    DisplayPromptMessage = true;
                    PromptMessage = LangHelper.GetTextValue("PasswordNotNull");
                });

                return false;
            }

            return true;
        }
    }
}
