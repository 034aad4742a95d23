/*
 * Holds the settings for one compress request: source paths, format, level, volume split,
 * password, output folder and what to do afterwards. The constructor sets a default level and the
 * zip format, so a new instance is usable before the user picks anything.
 */
using WellaRex.Models;
using System;

namespace WellaRex.Utils
{
    public class CompressParams
    {
        public bool ShowInExplorer { get; set; } = true;

        public string RequestId = Guid.NewGuid().ToString();

        public CompressParams()
        {
            // The level text is read through LanguageHelper.GetValue when the object is built, so
            // it stays in whatever language was active at that moment.
            CompressLevel = new CompressLevelModel { LevelDescribe = LanguageHelper.GetValue("Key24"), Level = 5 };
            CompressFormat = new CompressFormatModel { Name = "zip", IsForVIP = false };
        }

        public string[] SourceName { get; set; }

        public CompressFormatModel CompressFormat { get; set; }

        public CompressLevelModel CompressLevel { get; set; }

        public string VolumeSizeText { get; set; }
        public VolumeUnitModel VolumeUnitModel { get; set; }

        public string Password { get; set; }

        public string OutPath { get; set; }
        public bool DeleteSourceFile { get; set; }
    }
}
