/*
 * Lets a view model close its window through CloseWindowAction, once Loaded has been wired to the
 * window's Loaded event.
 */
using GalaSoft.MvvmLight;
using WellaRex.UpgradeVersion.Utils;
using System;
using System.Windows;

namespace WellaRex.UpgradeVersion.Until
{
    public class WindowViewModelBase : ViewModelBase
    {
        public Action<bool?> CloseWindowAction { get; set; }

        /// <summary>
        /// Each call adds another handler. A non-null result on a dialog sets DialogResult, which
        /// closes the dialog; in every other case Close runs.
        /// </summary>
        public virtual void Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is Window window)
            {
                CloseWindowAction += (result) =>
                {
                    if (result.HasValue && WindowHelper.IsDialog(window)) window.DialogResult = result;
                    else window.Close();
                };
            }
        }


    }
}
