/*
 * Stand-in for the maker's shared base library (Torlavex), outside code that is not served here.
 * Analytics: events are written to the developer log; there is no analytics server here.
 */
using Torlavex.Common;

namespace Torlavex.Analysis.Models
{
    public class CustomEventParams : System.Collections.Generic.Dictionary<string, object>
    {
    }

    public class CustomEventData
    {
        public string EventName { get; set; }
        public CustomEventParams Params { get; set; }
    }

    public class OrderPayEventParams
    {
        public int PurchaseLength { get; set; }
        public string PurchasingType { get; set; }
        public decimal Amount { get; set; }
        public string Unit { get; set; }
        public Torlavex.Models.App.PublishPlatform Platform { get; set; }
        public string OrderId { get; set; }
        public bool State { get; set; }
        public int Times { get; set; }
        public System.DateTime InstallTime { get; set; }
        public System.DateTime LastUpdateTime { get; set; }
    }
}

namespace Torlavex.Analysis
{
    using Torlavex.Analysis.Models;

    public interface IAnalysis
    {
        void SendOrderPayEvent(OrderPayEventParams eventParams);
        void SendEvent(CustomEventData eventData);
    }

    public class AnalysisService : IAnalysis
    {
        public void SendOrderPayEvent(OrderPayEventParams eventParams)
            => TorlavexDev.Logger.Info($"order {eventParams.OrderId} paid={eventParams.State}", nameof(SendOrderPayEvent));

        public void SendEvent(CustomEventData eventData)
            => TorlavexDev.Logger.Info($"{eventData.EventName} {string.Join(", ", eventData.Params ?? new CustomEventParams())}", nameof(SendEvent));
    }
}
