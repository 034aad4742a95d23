/*
 * Lets radio buttons bind to a Satisfaction value. Each button is checked when the value's text
 * equals its ConverterParameter, and when checked it writes back the enum member named by that
 * parameter.
 */
using WellaRex.ViewModel;
using System;
using System.Globalization;
using System.Windows.Data;

namespace WellaRex.Converts
{
    public class SatisfactionToIsCheckedCvt: IValueConverter
    {
        public static SatisfactionToIsCheckedCvt Cvt = new SatisfactionToIsCheckedCvt();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() == parameter?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (bool.TryParse(value?.ToString(), out bool isChecked)
                && Enum.TryParse(parameter?.ToString(),out Satisfaction satisfactionType))
            {
                if (isChecked == true)
                {
                    return satisfactionType;
                }
            }

            // An unchecked button, or a parameter that names no Satisfaction member, returns the
            // incoming value unchanged.
            return value;
        }
    }
}
