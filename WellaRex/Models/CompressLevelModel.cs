/*
 * One compression level: the 7-Zip level number and the text shown for it.
 */
namespace WellaRex.Models
{
    public class CompressLevelModel
    {
        public string LevelDescribe { get; set; }

        public int Level { get; set; }
    }
}
