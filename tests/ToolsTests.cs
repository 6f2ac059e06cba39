using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TapHero.Tests
{
    public class ToolsTests
    {
        private static readonly string[] s_typeSeven = Enumerable.Range(1, 8).Select(i => "press InputField#" + i + " set_text 7").ToArray();

        // Job 19: the game is saved to the PlayFab stand-in (its file) and a local copy with its hash is kept.
        [Fact]
        public void GameIsSavedToTheCloudAndLocally()
        {
            using (TheStart start = new TheStart())
            {
                start.Run("press PlayerModel set_Gold 5000");
                string cloud = (string)JObject.Parse(File.ReadAllText(start.PlayfabFile)).SelectToken("Accounts[?(@.CustomId)].Data.ComplexDataModel.Value");
                Assert.Equal("5.00K", (string)JObject.Parse(cloud).SelectToken("PlayerModel.GoldNormal"));
                JObject prefs = JObject.Parse(File.ReadAllText(start.PrefsFile));
                Assert.Contains("5.00K", (string)prefs.SelectToken("Strings.SAVE"));
                Assert.False(string.IsNullOrEmpty((string)prefs.SelectToken("Strings.HASH")));
            }
        }

        // Job 19, hash check: with no cloud save the local copy is loaded; a copy edited by hand loads but marks a cheater.
        [Theory]
        [InlineData(false, "ok: 5000", "ok: False")]
        [InlineData(true, "ok: 9000000", "ok: True")]
        public void LocalSaveHashTellsATamperedCopyApart(bool tamper, string gold, string cheater)
        {
            using (TheStart start = new TheStart())
            {
                start.Run("press PlayerModel set_Gold 5000");
                if (tamper)
                    File.WriteAllText(start.PrefsFile, File.ReadAllText(start.PrefsFile).Replace("5.00K", "9.00M"));
                File.Delete(start.PlayfabFile);

                string output = start.Run("press PlayerModel get_Gold", "press PlayerModel get_IsCheater");
                Assert.Contains(gold, output);
                Assert.Contains(cheater, output);
            }
        }

        // Job 24: the debug panel (the allies' Debug tab) adds what is typed in its fields (player levels for free: the
        // gold stays); the info panel shows its labels; the FPS counter opens as QualitySystem's button does.
        [Fact]
        public void DebugPanelAddsGoldDiamondsAndFragments()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(new[] { "wait 1", "press MenuController ShowAlliesPanel", "wait 1", "press AlliesMainPanel OptionPressed 4", "wait 1" }.Concat(s_typeSeven).Concat(new[]
                {
                    "press DebugPanel UpdateGold", "press DebugPanel UpdateDiamonds", "press DebugPanel UpdateFragments",
                    "press PlayerModel get_Gold", "press PlayerModel get_Diamonds", "press PlayerModel get_Fragments", "show InfoPanel",
                    "press DebugPanel UpgradePlayerLevels", "press PlayerModel get_Gold",
                    "press QualitySystem ShowFPS", "wait 1", "show ShowFPS",
                }).ToArray());
                Assert.Equal(4, output.Split('\n').Count(l => l.Trim() == "ok: 7"));
                Assert.Contains("InfoPanel/DPSAlliesLabel: Allies DPS", output);
                Assert.Contains("30.00FPS", output);
            }
        }

        // Job 25: the balance simulation runs only when its tool is opened; it climbs the stages in simulated time.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void BalanceSimulationRunsOnlyWhenOpened(bool opened)
        {
            using (TheStart start = new TheStart())
            {
                if (opened)
                    start.Settings["TAPHERO_BALANCESIM"] = "1";
                string output = start.Run("press GameModel LoadSaveDataForProgressionTool", "press ProgressToolController AddSimulationTime 600", "wait 5", "show ProgressToolController");
                if (opened)
                {
                    Assert.Contains("ProgressToolController/ElapsedTime: 00:10:", output);
                    Assert.True(int.Parse(Regex.Match(output, @"ProgressToolController/Stage: STAGE_(\d+)").Groups[1].Value) >= 10, "the simulation stalled");
                }
                else
                {
                    Assert.DoesNotContain("ProgressToolController/ElapsedTime", output);
                    Assert.DoesNotContain("OLDGRAPHS", output);
                }
            }
        }
    }
}
