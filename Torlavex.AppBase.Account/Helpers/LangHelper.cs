/*
 * Looks up a localized text by resource key in the application's resources. A missing key, a
 * non-string value or any exception during the lookup all yield an empty string, so callers never
 * get null.
 */
using System;
using System.Windows;

namespace Torlavex.AppBase.Account.Helpers
{
    public static class LangHelper
    {
        public static string GetTextValue(string resourceKey)
        {
            try
            {
                var value = Application.Current.Resources[resourceKey] as string;
                if(value != null)
                {
                    return value;
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
    }
}
