using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Xunit;
using ZenveTor;

namespace WellaRex.Tests
{
    [Collection("ZenveTor report store")]
    public class ReportPostingTests
    {
        [Fact]
        public async Task LaunchReportIsPostedToTheReportServerOnThisMachine()
        {
            using var server = new HttpListener();
            server.Prefixes.Add("http://localhost:5080/");
            server.Start();
            var marker = Guid.NewGuid().ToString();

            // The first launch report reads this machine's details, where WMI is missing.
            ZenveTorManager.ReportAppLaunch(marker, "1.0.0", ZenveTorManager.DataServicesPlatform.Official, 0, 0, "true", false, "");

            var deadline = Task.Delay(15000);
            while (true)
            {
                var received = server.GetContextAsync();
                Assert.Same(received, await Task.WhenAny(received, deadline));
                var context = received.Result;
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.Close();
                if (body.Contains(marker))
                {
                    Assert.Equal("/api/log/receive", context.Request.Url.AbsolutePath);
                    return;
                }
            }
        }
    }
}
