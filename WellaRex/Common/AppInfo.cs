/*
 * What the program knows about itself: name, icon, version, package, the store it was published
 * through and the user's chosen interface language. The publish platform and the price group come
 * from the program's config file (appSettings); the language choice is kept with the other user
 * settings.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Reflection;
using Torlavex.Models.App;
using WellaRex.Common.Helper;
using WellaRex.Help;

namespace WellaRex.Common
{
    public class AppInfo
    {
        private static readonly Lazy<AppInfo> current = new Lazy<AppInfo>(() => new AppInfo());

        public static AppInfo Current => current.Value;

        public void Init(Action<AppInfo> init)
        {
            init?.Invoke(this);
        }

        public string AppIconPath { get; set; }

        public string AppName { get; set; }

        public string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString(3);

        public string PackageName => SettingService.Instance.PACKAGE_NAME;

        public string KEY => SettingService.Instance.KEY;

        /// <summary>
        /// File associations use this followed by the extension as their ProgID, e.g. "WellaRex.zip".
        /// </summary>
        public string ProgIdPrefix => Assembly.GetExecutingAssembly().GetName().Name;

        public PublishPlatform Platform =>
            Enum.TryParse(ConfigurationManager.AppSettings["PublishPlatform"], out PublishPlatform platform) ? platform : PublishPlatform.None;

        /// <summary>
        /// The first, all-free edition shows no format as VIP-only; this build is not it.
        /// </summary>
        public bool IsFirstVersion => false;

        public string PriceGroupName => ConfigurationManager.AppSettings["PriceGroupName"] ?? PackageName;

        /// <summary>
        /// True for the Microsoft Store build running in Russia.
        /// </summary>
        public bool IsMicRussia => Platform == PublishPlatform.Mic && RegionInfo.CurrentRegion.TwoLetterISORegionName == "RU";

        public string UICulture_Name
        {
            get => RegistryHelper.GetValue("ui_culture", CultureInfo.CurrentUICulture.Name);
            set => RegistryHelper.SetValue("ui_culture", value);
        }

        public string LangCode
        {
            get => RegistryHelper.GetValue("lang_code", CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            set => RegistryHelper.SetValue("lang_code", value);
        }
    }
}
