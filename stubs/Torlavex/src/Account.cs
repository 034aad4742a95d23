/*
 * Stand-in for the maker's shared base library (Torlavex), outside code that is not served here.
 * Account manager: keeps the registered accounts, the current one and the signed-in user. The
 * user is cached in memory only; a login goes through the current account, whose server side is
 * not here and refuses. While nobody is signed in, the user is a signed-out user without VIP.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Torlavex.AppBase.Account.Impls;
using Torlavex.Models.App;

namespace Torlavex.AppBase.Account
{
    public class LoginException : Exception
    {
        public LoginException(string message) : base(message) { }
    }

    public interface IAccount
    {
        bool IsKeepLogin { get; }
        Task<User> LoginAsync(Window parentWindow = null);
        Task<User> UpdateUserAsync(User user);
        Task LogoutAsync();
    }

    public interface IAccountManager
    {
        User User { get; }
        bool IsLogin { get; }
        LoginState LoginState { get; }
        event EventHandler UserChanged;
        event EventHandler LoginStateChanged;
        void RegisterAccount(string key, IAccount account);
        void SetCurrentAccount(string key);
        void RegisterUserWindow(Type windowType);
        void ShowUserWindow();
        Task<bool> LoginAsync(Window parentWindow = null);
        Task LogoutAsync();
        Task UpdateUserAsync();
        User GetUserFromLocalCache();
    }

    public class AccountManager : IAccountManager
    {
        private readonly Dictionary<string, IAccount> _accounts = new Dictionary<string, IAccount>();
        private IAccount _current;
        private Type _userWindowType;
        private User _user = new User();
        private LoginState _loginState;

        public User User
        {
            get => _user;
            private set { _user = value; UserChanged?.Invoke(this, EventArgs.Empty); }
        }

        public bool IsLogin => LoginState == LoginState.LoggedIn;

        public LoginState LoginState
        {
            get => _loginState;
            private set { _loginState = value; LoginStateChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler UserChanged;
        public event EventHandler LoginStateChanged;

        public void RegisterAccount(string key, IAccount account) => _accounts[key] = account;

        public void SetCurrentAccount(string key) => _current = _accounts[key];

        public void RegisterUserWindow(Type windowType) => _userWindowType = windowType;

        public void ShowUserWindow()
        {
            if (_userWindowType == null) return;
            var window = (Window)Activator.CreateInstance(_userWindowType);
            window.Owner = Application.Current?.MainWindow;
            window.ShowDialog();
        }

        public async Task<bool> LoginAsync(Window parentWindow = null)
        {
            if (_current == null) return false;
            LoginState = LoginState.LoggingIn;
            User user = null;
            try
            {
                user = await _current.LoginAsync(parentWindow);
            }
            catch (LoginException)
            {
            }
            User = user ?? new User();
            LoginState = user == null ? LoginState.LoggedOut : LoginState.LoggedIn;
            return user != null;
        }

        public async Task LogoutAsync()
        {
            if (_current != null) await _current.LogoutAsync();
            User = new User();
            LoginState = LoginState.LoggedOut;
        }

        public async Task UpdateUserAsync()
        {
            if (_current == null || !IsLogin) return;
            User = await _current.UpdateUserAsync(User);
        }

        public User GetUserFromLocalCache() => User;
    }

    public static class AccountManagerEx
    {
        /// <summary>Refreshes the signed-in user; a refused refresh leaves the user as it was.</summary>
        public static async Task<bool> TryUpdateUserAsync(IAccountManager accountManager)
        {
            try
            {
                await accountManager.UpdateUserAsync();
                return true;
            }
            catch (LoginException)
            {
                return false;
            }
        }
    }

    public interface ILoginWindowVm
    {
        User User { get; }
        void BindingWindow(Window window);
    }

    public interface ILoginControlVm
    {
    }

    public class CustomAccountOptions
    {
        public Type WindowType { get; set; }
        public Type VmType { get; set; }
    }

    public static class CustomAccountEx
    {
        public static void Init(CustomLoginAccount account, InitFunction<CustomAccountOptions> initFunc)
        {
            var options = new CustomAccountOptions();
            initFunc?.Invoke(options);
            account.Options = options;
        }
    }
}

namespace Torlavex.AppBase.Account.Impls
{
    public abstract class AccountBase : IAccount
    {
        public virtual bool IsKeepLogin => false;
        public abstract Task<User> LoginAsync(Window parentWindow = null);
        public abstract Task<User> UpdateUserAsync(User user);
        public abstract Task LogoutAsync();
    }

    /// <summary>Logs in through the app's own login dialog and its view model.</summary>
    public abstract class CustomLoginAccount : AccountBase
    {
        public CustomAccountOptions Options { get; set; } = new CustomAccountOptions();

        public override Task<User> LoginAsync(Window parentWindow = null)
        {
            var window = (Window)Activator.CreateInstance(Options.WindowType);
            var vm = (ILoginWindowVm)Activator.CreateInstance(Options.VmType);
            vm.BindingWindow(window);
            window.DataContext = vm;
            window.Owner = parentWindow;
            return Task.FromResult(window.ShowDialog() == true ? vm.User : null);
        }

        public override Task LogoutAsync() => Task.CompletedTask;
    }
}

namespace Torlavex.AppBase.Account
{
    using Torlavex.AppBase.Account.Impls;

    /// <summary>Google sign-in is a sign-in service that is not here: its login always refuses.</summary>
    public static class GoogleAccountEx
    {
        public static void UseGoogleAccount(this IAccountManager accountManager)
        {
            accountManager.RegisterAccount(AccountType.Google.ToString(), new GoogleAccount());
            accountManager.SetCurrentAccount(AccountType.Google.ToString());
        }

        private class GoogleAccount : AccountBase
        {
            public override Task<User> LoginAsync(Window parentWindow = null) => Task.FromResult<User>(null);
            public override Task<User> UpdateUserAsync(User user) => throw new LoginException("Google sign-in is not available.");
            public override Task LogoutAsync() => Task.CompletedTask;
        }
    }
}
