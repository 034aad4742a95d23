// Stand-in for EasyPay's UserAccountHelper (part of the account layer that is not in this
// repository): the shared account and the channel settings the view models read.
using GoogleAnalysis.Shared;

namespace EasyPay
{
    public static class UserAccountHelper
    {
        public static BaseUserAccount DefaultAccount { get; } = new BaseUserAccount();

        public static DataServicesPlatform CurrentPlatform { get; set; } = DataServicesPlatform.Official;

        public static bool IsDisplayAdvertisement { get; set; }

        public static string FirstLaunchTime { get; set; }
    }
}
