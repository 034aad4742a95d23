namespace ZenveTor.MsgModels
{
    /// <summary>
    /// Getter-only with no constructor, so every property is always null.
    /// </summary>
    public class AdEventParamModel
    {
        public string ADPlatform { get; }
        public string ADType { get; }
        public string ADStatus { get; }
        public string ADSource { get; }
    }
}
