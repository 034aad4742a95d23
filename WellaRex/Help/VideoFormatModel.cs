/*
 * Name pair for a selectable video format; sorting compares FieldName using culture-sensitive
 * string ordering.
 */
using System;

namespace WellaRex.Help
{
    public class VideoFormatModel : IComparable<VideoFormatModel>
    {
        public int CompareTo(VideoFormatModel compareModel)
        {
            return this.FieldName.CompareTo(compareModel.FieldName);
        }

        public string FieldName { get; set; } = string.Empty;

        public string DisplayName { get; set; } = string.Empty;
    }
}
