// Stand-in for ZenveTorUnite (outside event-report library, not served here): the channel enum.
// Members: the channels of the product's own client (ZenveTor) plus the default callers name.
namespace ZenveTorUnite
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
        WindowsV3Nomal,
    }
}
