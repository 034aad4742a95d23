// Stand-in for EasyPay.ABTest (EasyPay's A/B test client; the test server is outside code, not
// served here). No server assigns a group, so every test reads None (not in the experiment) until
// a group is set.
namespace EasyPay.ABTest
{
    public enum TrialCountTest { None, A, B }

    public enum EvritraLYPriceTest { None, A, B }

    public enum EvritraLYUninstallTest { None, A, B }

    public enum EvritraLYRenewTest { None, A, B }

    public enum VipPageTest { None, A, B }

    public enum UseCommentExperiment { None, A, B }

    public enum ExpansionCoupon { None, A, B }

    public static class ABTestInfo
    {
        public static TrialCountTest CurrentTrialCountTest { get; set; }

        public static EvritraLYPriceTest CurrentEvritraLYPriceTest { get; set; }

        public static EvritraLYUninstallTest CurrentLYUninstallTest { get; set; }

        public static EvritraLYRenewTest CurrentEvritraLYRenewTest { get; set; }

        public static VipPageTest CurrentVipPageTest { get; set; }

        public static UseCommentExperiment CurrentUseCommentExperiment { get; set; }

        public static ExpansionCoupon CurrentExpansionCoupon { get; set; }
    }
}
