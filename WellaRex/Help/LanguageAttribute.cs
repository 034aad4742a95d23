/*
 * Attaches a display name and a region code to a LanguageType field; SettingService reads these by
 * reflection to build its language list.
 */
namespace WellaRex.Help
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 语言特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    internal class LanguageAttribute : Attribute
    {
        /// <summary>
        /// 语言显示名称
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// 变元码
        /// </summary>
        public string RegionCode { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="displayName">显示名称</param>
        /// <param name="regionCode">变元码</param>
        public LanguageAttribute(string displayName = "简体中文", string regionCode = "zh-CN", [CallerMemberName] string fieldName = null)
        {
            // The caller-name parameter is accepted but not stored; omitted arguments default to
            // the Simplified Chinese entry with code zh-CN.
            this.DisplayName = displayName;
            this.RegionCode = regionCode;
        }
    }
}
