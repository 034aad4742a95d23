/*
 * One preset split-volume size: the size text and the unit text it is measured in.
 */
namespace WellaRex.Models
{
    public class VolumeSizeModel
    {
        public string Unit { get; set; }

        public string Size { get; set; }
    }
}
