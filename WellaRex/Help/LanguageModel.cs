/*
 * One entry of SettingService.LanguageList, built from a LanguageType field; lists sort by
 * FieldName, and Val stays -1 until assigned.
 */
using System;

namespace WellaRex.Help
{
    public class LanguageModel : IComparable<LanguageModel>
    {
        public int CompareTo(LanguageModel compareModel)
        {
            return this.FieldName.CompareTo(compareModel.FieldName);
        }

        public int Val { get; set; } = -1;

        public string FieldName { get; set; } = string.Empty;

        public string DisplayName { get; set; } = string.Empty;

        public string RegionCode { get; set; } = string.Empty;
    }
}
