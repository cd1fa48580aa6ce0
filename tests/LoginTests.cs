using Xunit;

namespace monitor_server.Tests
{
    public class LoginTests
    {
        [Fact]
        public void DefaultAccountFromFirstStartLogsInAndOthersAreRefused()
        {
            using (new RunFolder())
            {
                Assert.Equal("1", RunFolder.Login("test1", "test2"));
                Assert.Equal("3", RunFolder.Login("test1", "bad"));
                Assert.Equal("3", RunFolder.Login("admin", "test2"));
                Assert.Equal("3", RunFolder.Login("test", "test2"));
            }
        }
    }
}
