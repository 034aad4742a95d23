// Stand-in for GoogleAnalysis.Shared.AnalysisServices (outside analytics service, not served here).
// Sends nothing over the network: each event is written to the trace listeners only.
using System;
using System.Diagnostics;

namespace GoogleAnalysis.Shared
{
    public static class AnalysisServices
    {
        public static bool IsVip { get; private set; }

        public static void InitializeVipStatus(bool isVip)
        {
            IsVip = isVip;
        }

        public static void SendDataBuriedPoint(string eventName)
        {
            Trace.WriteLine($"[Analysis] event: {eventName} (vip={IsVip})");
        }

        public static void SendExceptionTrack(string exception)
        {
            Trace.WriteLine($"[Analysis] exception: {exception}");
        }
    }
}
