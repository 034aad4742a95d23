/*
 * Settings for one unpack request, built by callers of UnzipHelper and copied into the progress
 * window.
 */
using WellaRex.SevenZipWarpper;
using System;

namespace WellaRex.Utils
{
    public class UnzipParams
    {
        public string SourceName { get; set; }


        public ArchiveFile ArchiveFile { get; set; }

        public string Password { get; set; }

        public string OutPath { get; set; }
        public bool DeleteSourceFile { get; set; }

        public bool ShowInExplorer { get; set; } = true;

        /// <summary>
        /// Each instance gets a new GUID string when it is created.
        /// </summary>
        public string RequestId = Guid.NewGuid().ToString();
    }
}
