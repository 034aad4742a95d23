/*
 * Loads the UI string dictionary for the current culture and looks up single strings by key,
 * caching the culture name in getLanguage after the first read. LoadLanguage merges a dictionary
 * named after the neutral language into the application resources, such as en.xaml for "en-US".
 * GetValue instead opens the file named after the full culture, such as en-US.xaml, and searches
 * its keys on every call.
 */
using System;
using System.Globalization;
using System.Windows;


namespace WellaRex.Utils
{
    public class LanguageHelper
    {
        public static void LoadLanguage()
        {
            ResourceDictionary res = null;

            try
            {
                var lang = Getlanguage;
                // An empty name, as the invariant culture has, switches the thread's UI culture to
                // English and loads en-US.xaml, since CultureInfo reports "en-us" as "en-US".
                if (string.IsNullOrWhiteSpace(lang))
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-us");
                    res = Application.LoadComponent(new Uri("/Resources/Globalization/" + System.Globalization.CultureInfo.CurrentUICulture.Name + ".xaml",
                    UriKind.Relative)) as ResourceDictionary;
                    Getlanguage = System.Globalization.CultureInfo.CurrentUICulture.Name;

                }
                else
                {
                    lang = LanguageHelper.GetLanguage(lang);
                    res = Application.LoadComponent(new Uri
                                                    ("/Resources/Globalization/" + lang + ".xaml", UriKind.Relative)) as ResourceDictionary;

                }
            }
            catch
            {
                // Any failure above, such as a missing dictionary file, falls back to en.xaml.
                res = Application.LoadComponent(new Uri
                                                    ("/Resources/Globalization/en.xaml", UriKind.Relative)) as ResourceDictionary;
            }

            if (res != null)
            {
                // Each call adds another dictionary. WPF searches later merged dictionaries first,
                // so the most recent load wins.
                Application.Current.Resources.MergedDictionaries.Add(res);
            }

        }

        private static string getLanguage;

        public static string Getlanguage
        {
            get
            {
                // After the first successful read the cached name is returned; the private setter
                // lets the loaders store "en-US" after switching culture.
                if (string.IsNullOrWhiteSpace(getLanguage))
                {
                    try
                    {
                        getLanguage = System.Globalization.CultureInfo.CurrentUICulture.Name;
                    }
                    catch
                    {
                        getLanguage = null;
                    }
                }
                return getLanguage;
            }
            private set
            {
                getLanguage = value;
            }
        }

        /// <summary>
        /// A key not found leaves the result as an empty string. LoadComponent runs on every call,
        /// so lookups in a loop reload the file each time.
        /// </summary>
        public static string GetValue(string key)
        {
            string value = string.Empty;
            string lang = Getlanguage;
            System.Windows.ResourceDictionary res = null;

            try
            {
                if (string.IsNullOrWhiteSpace(lang))
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-us");
                    res = Application.LoadComponent(new Uri("/Resources/Globalization/" + System.Globalization.CultureInfo.CurrentUICulture.Name + ".xaml",
                    UriKind.Relative)) as ResourceDictionary;
                    Getlanguage = System.Globalization.CultureInfo.CurrentUICulture.Name;
                }
                else
                {
                    res = Application.LoadComponent(new Uri
                        ("/Resources/Globalization/" + lang + ".xaml", UriKind.Relative)) as ResourceDictionary;
                }

                foreach (var item in res.Keys)
                {
                    if (item.ToString() == key)
                    {
                        value = res[key].ToString();
                        break;
                    }
                }
            }
            catch
            {
                // Failures, including a missing culture file or a result that is not a
                // ResourceDictionary, fall back to en-US.xaml.
                res = Application.LoadComponent(new Uri
                    ("/Resources/Globalization/en-US.xaml", UriKind.Relative)) as ResourceDictionary;

                foreach (var item in res.Keys)
                {
                    if (item.ToString() == key)
                    {
                        value = res[key].ToString();
                        break;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// 获取语言类型
        /// </summary>
        /// <param name="lang"></param>
        /// <returns></returns>
        public static string GetLanguage(string lang)
        {
            // Returns the text before the first '-': "zh-CN" gives "zh", and "fr" stays "fr". Only
            // a null input throws, and that returns "en".
            try
            {
                return lang.Split('-')[0];
            }
            catch
            {
                return "en";
            }
         
        }
    }
}
