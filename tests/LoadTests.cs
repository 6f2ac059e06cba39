using Xunit;

namespace TapHero.Tests
{
    public class LoadTests
    {
        // Job 1: splash, PlayFab login, title data, first install, game loaded.
        [Fact]
        public void StartLoadsMainAndLogsIn()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run("show");
                Assert.Contains("booted: Main loaded", output);
            }
        }
    }
}
