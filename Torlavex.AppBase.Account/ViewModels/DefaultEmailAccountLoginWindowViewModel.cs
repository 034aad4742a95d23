/*
 * Drives the email login dialog. BindingWindow must hand over the dialog window before any command
 * runs, because login, Google sign-in and password reset all use it. Login validates the fields,
 * calls the server, maps the reply into User and closes the dialog with a true result. GoogleLogin
 * and ForgetPassword open child dialogs owned by this window. Callers read User after the dialog
 * returns true.
 */
using Torlavex.AppBase.Account.Helpers;
using Torlavex.AppBase.Account.Views;
using Torlavex.Models.App;
using Torlavex.Server;
using Torlavex.UI;
using Torlavex.UI.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;

namespace Torlavex.AppBase.Account.ViewModels
{
    public class DefaultEmailAccountLoginWindowViewModel : UIVm, ILoginWindowVm
    {
        private Window _currentWindow;
        private string _emailAddress;
        /// <summary>
        /// These backing fields do not raise change notifications, so bound UI must go through the
        /// properties below.
        /// </summary>
        public string _password;
        public string _loginPromptMessage;
        public bool _displayLoginPromptMessage;

        public string EmailAddress
        {
            get => _emailAddress;
            set => SetValue(ref _emailAddress, value);
        }

        public string Password
        {
            get => _password;
            set => SetValue(ref _password, value);
        }

        public string LoginPromptMessage
        {
            get => _loginPromptMessage;
            set => SetValue(ref _loginPromptMessage, value);
        }

        public bool DisplayLoginPromptMessage
        {
            get => _displayLoginPromptMessage;
            set => SetValue(ref _displayLoginPromptMessage, value);
        }

        public System.Collections.ObjectModel.ObservableCollection<ILoginControlVm> LoginControlVms { get; set; }
        public ILoginControlVm CurrentLoginControlVm { get; set; }

        public User User { get; set; }

        public ICommand LoginCommand => EnsureCommand(Login);
        public ICommand GoogleLoginCommand => EnsureCommand(GoogleLogin);
        public ICommand ForgetPasswordCommand => EnsureCommand(ForgetPassword);

        private async void Login()
        {
            // Verify shows its own prompt on failure, so nothing else happens here when it returns
            // false.
            if (Verify())
            {
                var res = await ServerApiHelper.G_LoginByEmailAsync(new Server.Models.LoginByEmailParams()
                {
                    Email = EmailAddress,
                    Password = Password
                }, AppManager.Current.ServerAppConfig);

                // On a failed reply the server's message is shown and the dialog stays open for
                // another try.
                if (!res.IsOk)
                {
                    DisplayLoginPromptMessage = true;
                    LoginPromptMessage = res.Message;
                    return;
                }

                var user = UserHelper.ApiGUserInfo2AccountUser(res.Data);
                // For a fresh login, LoginId is the Id the server has just returned.
                user.LoginId = user.Id;
                user.AccountType = AccountType.Email;
                user.AccountTypeImage = string.Empty;
                user.Tag = null;
                User = user;
                // Setting DialogResult closes the modal login window and returns true to whoever
                // showed it.
                _currentWindow.DialogResult = true;
            }
        }

        private void GoogleLogin()
        {

            WaitingWindow waitingWindow = new WaitingWindow();
            waitingWindow.Owner = _currentWindow;
            // Blocks until the waiting window closes; its view model sets true once the Google
            // login succeeds.
            var dialogRes = waitingWindow.ShowDialog();
            if (dialogRes != null && dialogRes == true)
            {
                // User is taken from the app's current account only when that account's user is a
                // Google one.
                if (AppManager.Current.Account.User.AccountType == AccountType.Google)
                {
                    User = AppManager.Current.Account.User;
                }
            }
            // The login window closes with the waiting window's result, so dismissing the waiting
            // window also ends this dialog.
            _currentWindow.DialogResult = dialogRes;
        }

        private void ForgetPassword()
        {
            var resetPasswordWindow = new Views.ResetPasswordWindow();
            resetPasswordWindow.Owner = _currentWindow;
            // Reactivating the login window on close brings focus back to its email box through
            // the window's Activated handler.
            resetPasswordWindow.Closed += (s, e) =>
            {
                _currentWindow.Activate();
            };
            resetPasswordWindow.ShowDialog();
        }

        public void BindingWindow(Window window)
        {
            _currentWindow = window;
        }

        private bool Verify()
        {
            // Any earlier prompt is hidden first. The checks run in order (empty email, email
            // format, empty password), and the first failure wins. Example: the email
            // "user@example" fails the format check, so the password is never looked at.
            DisplayLoginPromptMessage = false;
            if (string.IsNullOrEmpty(EmailAddress))
            {
                UIEx.RunOnUI(() =>
                {
                    DisplayLoginPromptMessage = true;
                    LoginPromptMessage = LangHelper.GetTextValue("EmailNotNull");
                });

                return false;
            }

            if (!VerifyHelper.IsValidEmail(EmailAddress))
            {
                UIEx.RunOnUI(() =>
                {
                    DisplayLoginPromptMessage = true;
                    LoginPromptMessage = LangHelper.GetTextValue("EmailNotIncorrect");
                });

                return false;
            }

            if (string.IsNullOrEmpty(Password))
            {
                UIEx.RunOnUI(() =>
                {
                    DisplayLoginPromptMessage = true;
                    LoginPromptMessage = LangHelper.GetTextValue("PasswordNotNull");
                });

                return false;
            }

            return true;
        }
    }
}
