// Stand-in for HandyControl.Data.GrowlInfo (outside code, not served here): the notice settings
// that callers fill in.
namespace HandyControl.Data
{
    public class GrowlInfo
    {
        public string Message { get; set; }

        public bool ShowDateTime { get; set; } = true;

        /// <summary>Seconds before a notice that does not stay open goes away.</summary>
        public int WaitTime { get; set; } = 6;

        public bool StaysOpen { get; set; }

        public bool ShowCloseButton { get; set; } = true;

        public string Token { get; set; }

        public bool IsCustom { get; set; }
    }
}
