// Stand-in for GoogleAnalysis.Shared (outside analytics library, not served here): the channel enum.
// Members are the ones callers name, plus the channel names used by the product's own event client.
namespace GoogleAnalysis.Shared
{
    public enum DataServicesPlatform
    {
        MicrosoftStore,
        Onlinedown,
        Qihu360,
        Tencent,
        Evritra,
        CNET,
        DuoTe,
        Kingsoft,
        Pconline,
        ZOL,
        PC6,
        Crsky,
        Softpedia,
        UptoDown,
        Soft32,
        Official,
        Huawei,
        Put,
        Bz,
        BaiduSEM,
        Torlavex,
        Windows,
    }
}
