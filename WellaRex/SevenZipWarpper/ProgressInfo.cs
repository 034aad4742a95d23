/*
 * Reads one line of progress output: a "number%" match sets Percent, and any other line is kept
 * whole as Info.
 */
using System.Text.RegularExpressions;

namespace WellaRex.SevenZipWarpper
{
    public class ProgressInfo
    {
        public int? Percent { get; }

        public string Info { get; }

        public ProgressInfo(string line)
        {
            // The first match wins: " 42% 3 - a.txt" gives 42 and leaves Info null.
            var match = Regex.Match(line, @"(?<p>[0-9]+)%");
            if (match.Success)
            {
                this.Percent = int.Parse(match.Groups["p"].Value);
            }
            else
            {
                this.Info = line;
            }
        }
    }
}
