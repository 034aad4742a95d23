/*
 * Picks a display language from the current thread culture and loads the matching XAML resource
 * dictionary from /Resources/Globalization/, either by merging it into the application resources
 * (LoadLanguage) or by looking up one string in it (GetValue). Getlanguage caches the culture name
 * once it is non-blank. Both loaders reduce that name to its language part through GetLanguage to
 * build the file name, and fall back to the en-us culture when no name is available. GetValue
 * loads its own copy of the dictionary on every call.
 */
using System;
using System.Globalization;
using System.Windows;

namespace WellaRex.Utils
{
    /// <summary>
    /// 多语言帮助类
    /// </summary>
    public class LanguageHelper
    {
        #region 全局参数
        /// <summary>
        /// Cached culture name; null or whitespace makes the getter read the thread culture again.
        /// </summary>
        private static string getLanguage = null;
        /// <summary>
        /// 当前语言
        /// </summary>
        public static string Getlanguage
        {
            get
            {
                // The culture is read again on every get while the cache stays blank, for example
                // when the culture is the invariant one, whose Name is empty.
                if (string.IsNullOrWhiteSpace(getLanguage))
                {
                    try
                    {
                        getLanguage = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                    }
                    catch
                    {
                        getLanguage = null;
                    }
                }
                return getLanguage;
            }
            // Private so that only the fallback branches of this class can record a culture name.
            private set { getLanguage = value; }
        }
        #endregion

        #region 加载方法
        /// <summary>
        /// 加载默认语言,英文
        /// </summary>
        public static void LoadLanguage()
        {
            ResourceDictionary rd = null;
            // Any failure while loading the chosen file, such as a missing language file, falls to
            // the catch, which loads en.xaml instead; a failure there is not caught.
            try
            {
                string la = LanguageHelper.Getlanguage;
                //当获取系统语言失败
                if (string.IsNullOrWhiteSpace(la))
                {
                    //设置为英文
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-us");
                    // CultureInfo normalises the name, so "en-us" becomes "en-US" and the file
                    // loaded here is en-US.xaml, not the en.xaml used by the catch.
                    var culture = CultureInfo.CurrentUICulture;
                    //加载对应于Resource文件夹下相同名称的语言文件
                    rd = Application.LoadComponent(new Uri("/Resources/Globalization/" + culture.Name + ".xaml", UriKind.Relative)) as ResourceDictionary;
                    //记录当前语言
                    LanguageHelper.Getlanguage = culture.Name;
                }
                else
                {
                    //获取解析二位字母语言的英文输入
                    la = GetLanguage(la);
                    // For example "zh-CN" is reduced to "zh", giving
                    // /Resources/Globalization/zh.xaml.
                    rd = Application.LoadComponent(new Uri("/Resources/Globalization/" + la + ".xaml", UriKind.Relative)) as ResourceDictionary;
                }
            }
            catch
            {
                //无法加载当前系统语言默认加载英文
                rd = Application.LoadComponent(new Uri("/Resources/Globalization/en.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            //添加资源
            if (rd != null)
            {
                // Each call appends another dictionary; on a key lookup WPF prefers the merged
                // dictionary added last.
                Application.Current.Resources.MergedDictionaries.Add(rd);
            }
        }
        #endregion

        #region 解析Key
        /// <summary>
        /// 解析资源文件中key对应的Value
        /// </summary>
        public static String GetValue(string key)
        {
            // Stays empty when the key is absent or when any step throws, since the catch swallows
            // everything.
            String result = string.Empty;
            string la = LanguageHelper.Getlanguage;
            ResourceDictionary rd = null;
            try
            {
                //获取默认系统语言
                if (string.IsNullOrWhiteSpace(la))
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-us");
                    var culture = CultureInfo.CurrentUICulture;
                    rd = Application.LoadComponent(new Uri("/Resources/Globalization/" + culture.Name + ".xaml", UriKind.Relative)) as ResourceDictionary;
                    LanguageHelper.Getlanguage = culture.Name;
                }
                else
                {
                    la = GetLanguage(la);
                    rd = Application.LoadComponent(new Uri("/Resources/Globalization/" + la + ".xaml", UriKind.Relative)) as ResourceDictionary;
                }
                // Keys are compared by their string form; if the loaded component is not a
                // ResourceDictionary, rd is null and this throws into the catch, so the result is
                // empty.
                foreach (var item in rd.Keys)
                {
                    if (item.ToString() == key)
                    {
                        result = rd[key].ToString();
                        break;
                    }
                }

            }
            catch
            {

            }
            return result;
        }

        /// <summary>
        /// 解析系统获取的语言字符串,取语言部分
        /// </summary>
        public static string GetLanguage(string lang)
        {
            try
            {
                // A name without '-' comes back whole, for example "en" stays "en"; a null
                // argument throws and yields "en".
                return lang.Split('-')[0];
            }
            catch
            {
                return "en";
            }
        }
        #endregion
    }
}
