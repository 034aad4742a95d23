using System;
using System.Linq;
using Xunit;
using ZenveTor.Utils;

namespace WellaRex.Tests
{
    [Collection("ZenveTor report store")]
    public class ZenveTorTests
    {
        [Fact]
        public void FailedReportIsKeptForTodayUntilDeleted()
        {
            var msg = "{\"test\":\"" + Guid.NewGuid() + "\"}";

            DBHelper.SetUploadFailString(msg);
            Assert.Contains(msg, DBHelper.GetUploadFailStringForToday());

            DBHelper.DeleteUploadFailString(msg);
            Assert.DoesNotContain(msg, DBHelper.GetUploadFailStringForToday());
        }
    }
}
