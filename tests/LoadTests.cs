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

        // Job 1: a second start of the same folder continues the saved game (from the cloud save written on quit).
        [Fact]
        public void SecondStartContinuesTheSavedGame()
        {
            using (TheStart start = new TheStart())
            {
                start.Run("press PlayerModel set_Gold 5000", "press StageModel SetStageProgress 5 5 0 true");
                string output = start.Run("press PlayerModel get_Gold", "press StageModel get_CurrentStage");
                Assert.Contains("booted: Main loaded", output);
                Assert.Contains("ok: 5000", output);
                Assert.Contains("ok: 5", output.Replace("ok: 5000", ""));
            }
        }

        // Job 1, version check: an app older than the title's version stays on the splash with the update panel.
        [Fact]
        public void OutdatedAppDoesNotLoadTheGame()
        {
            using (TheStart start = new TheStart())
            {
                start.Settings["TAPHERO_VERSION"] = "0.9.0";
                string output = start.Run("press GameController get_IsGameLoaded");
                Assert.DoesNotContain("booted: Main loaded", output);
                Assert.Contains("ok: False", output);
            }
        }
    }
}
