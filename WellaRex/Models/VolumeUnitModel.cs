/*
 * One split-volume unit: the text shown and the letter 7-Zip takes after -v.
 */
namespace WellaRex.Models
{
    public class VolumeUnitModel
    {
        public string VolumeUnitDescribe { get; set; }

        public string VolumeUnit { get; set; }
    }
}
