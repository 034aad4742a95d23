/*
 * Stand-in for the maker's shared UI library (Torlavex.UI), outside code that is not served here.
 * Only the members the app's code calls: running on the UI thread, a view-model base with
 * property notification and commands, resource strings, the region code, and two controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Torlavex.UI
{
    public static class UIEx
    {
        public static void RunOnUI(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }
}

namespace Torlavex.UI.Common
{
    public static class ResourceReader
    {
        /// <summary>The application's string resource of that key, or the key when there is none.</summary>
        public static string GetString(string key) => Application.Current?.TryFindResource(key) as string ?? key;
    }

    public static class RegionHelper
    {
        public static string PrintCountryISO2Code() => RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }
}

namespace Torlavex.UI.Mvvm
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute(parameter);
    }

    public class UIVm : INotifyPropertyChanged
    {
        private readonly Dictionary<string, ICommand> _commands = new Dictionary<string, ICommand>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected bool SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>One command per calling property, created on first use.</summary>
        protected ICommand EnsureCommand(Action action, [CallerMemberName] string propertyName = null)
        {
            if (!_commands.TryGetValue(propertyName, out var command))
            {
                command = new RelayCommand(_ => action());
                _commands[propertyName] = command;
            }
            return command;
        }
    }
}

namespace Torlavex.UI.Controls
{
    /// <summary>Text box for a verification code.</summary>
    public class UICodeInputControl : TextBox
    {
    }

    /// <summary>Indeterminate progress shown while waiting.</summary>
    public class UICircularLoadingControl : ProgressBar
    {
        public UICircularLoadingControl()
        {
            IsIndeterminate = true;
        }
    }
}
