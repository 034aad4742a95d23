/*
 * Lists the interface languages. Each member carries a Language attribute with its display name
 * and culture code, and every entry passes null as the third argument.
 */
namespace WellaRex.Help
{
    /// <summary>
    /// 语言类型
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// Chinese is declared first, so it is 0 and the default.
        /// </summary>
        [Language("简体中文", "zh-CN", null)]
        Chinese,
        [Language("English", "en-US", null)]
        English,
        [Language("日本語", "ja-JP", null)]
        Japanese,
        [Language("한국어", "ko-KR", null)]
        Korean,
        [Language("Русский", "ru-RU", null)]
        Russian,
        [Language("Français", "fr-FR", null)]
        French,
        [Language("Deutsche", "de-DE", null)]
        German,
        [Language("ไทย", "th-TH", null)]
        Thai,
        [Language("Tiếng Việt", "vi-VN", null)]
        Vietnamese,
        [Language("Español", "es-ES", null)]
        Spanish,
        [Language("Português", "pt-PT", null)]
        Portuguese,
        /// <summary>
        /// zh-Hant names a script only, while the other codes name a language and a region.
        /// </summary>
        [Language("中文-繁体", "zh-Hant", null)]
        Chinese_Hant,
        /// <summary>
        /// From here to the end, the display names are written in English instead of each
        /// language's own script.
        /// </summary>
        [Language("Hindi", "hi-IN", null)]
        Hindi,
        [Language("Arab", "ar-SA", null)]
        Arab,
        [Language("Bengali", "bn-BD", null)]
        Bengali,
        [Language("Italian", "it-IT", null)]
        Italian,
        [Language("Turkish", "tr-TR", null)]
        Turkish,
        [Language("Indonesian", "id-ID", null)]
        Indonesian,
    }
}
