using System.IO;
using ModuleBuriedManage;
using Xunit;
using ZenveTorUnite;

namespace WellaRex.Tests
{
    public class LaunchReportTests
    {
        [Fact]
        public void ChannelComesFromTheProgramConfigAndDefaultsWithoutIt()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            Assert.Equal(DataServicesPlatform.WindowsV3Nomal, Program.GetCurrentPlatform(dir));

            File.WriteAllText(Path.Combine(dir, "WellaRex.exe.config"),
                "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"PackageChannel\" value=\"Huawei\"/></appSettings></configuration>");
            Assert.Equal(DataServicesPlatform.Huawei, Program.GetCurrentPlatform(dir));
        }
    }
}
