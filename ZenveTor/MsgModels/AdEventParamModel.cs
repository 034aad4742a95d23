namespace ZenveTor.MsgModels
{
    /// <summary>
    /// Settable properties describing an ad event.
    /// </summary>
    public class AdEventParamModel
    {
        public string ADPlatform { get; set; }
        public string ADType { get; set; }
        public string ADStatus { get; set; }
        public string ADSource { get; set; }
    }
}
