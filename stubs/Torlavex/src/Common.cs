/*
 * Stand-in for the maker's shared base library (Torlavex), outside code that is not served here.
 * Developer log: writes to System.Diagnostics.Trace.
 */
using System.Diagnostics;

namespace Torlavex.Common
{
    public static class TorlavexDev
    {
        public static DevLogger Logger { get; } = new DevLogger();
    }

    public class DevLogger
    {
        public bool Enabled { get; set; }

        public void Debug(string message, string source = null) => Write("DEBUG", message, source);
        public void Info(string message, string source = null) => Write("INFO", message, source);
        public void Error(string message, string source = null) => Write("ERROR", message, source);

        private void Write(string level, string message, string source)
        {
            if (Enabled) Trace.WriteLine($"[{level}] {source}: {message}");
        }
    }
}
