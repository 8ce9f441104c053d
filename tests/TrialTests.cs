using System;
using TrialVersionDotNet;
using Xunit;

namespace CSPocketTerra.Tests
{
    public class TrialTests
    {
        [Fact]
        public void TrialCountsDownToZeroAndUnlockRefuses()
        {
            string key = @"Software\CSPocketTerra.Tests\" + Guid.NewGuid();
            var checker = new TrialChecker(true, 21, "", "", key, "");
            Assert.Equal(21, checker.Check(null));
            checker.WriteAllKeys(DateTime.Now.AddDays(-5.5));
            Assert.Equal(16, checker.Check(null));
            Assert.Equal(16, checker.Unlock());
            checker.WriteAllKeys(DateTime.Now.AddDays(-30));
            Assert.Equal(0, checker.Check(null));
            Assert.Equal(0, checker.Unlock());
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(key);
        }
    }
}
