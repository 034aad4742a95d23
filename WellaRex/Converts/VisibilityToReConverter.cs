/*
 * Inverts a Visibility for one-way WPF bindings: null or Collapsed gives Visible, and any other
 * value gives Collapsed. ConvertBack always throws, so two-way bindings cannot use it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WellaRex.Converts
{
    public class VisibilityToReConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Visibility.Visible;
            // Hidden is not Collapsed, so it also maps to Collapsed. A value that is not a
            // Visibility fails at this cast.
            if ((Visibility)value == Visibility.Collapsed)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
