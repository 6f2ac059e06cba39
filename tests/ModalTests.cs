using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TapHero.Tests
{
    public class ModalTests
    {
        #region Helpers
        // The answer of a `press ... get_X` line: what follows "ok: ".
        private static string Answer(string output, int index)
        {
            return output.Split('\n').Where(l => l.StartsWith("ok: ", StringComparison.Ordinal) && !l.StartsWith("ok: waited", StringComparison.Ordinal) && !l.StartsWith("ok: tapped", StringComparison.Ordinal))
                .Select(l => l.Substring(4).Trim()).ElementAt(index);
        }

        // The value shown beside a stats row's description in the stats modal.
        private static string StatValue(string output, string description)
        {
            string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
            int i = Array.FindIndex(lines, l => l.EndsWith("/Description: " + description, StringComparison.Ordinal));
            Assert.True(i >= 0, "no stats row " + description);
            return lines[i + 1].Substring(lines[i + 1].IndexOf("/Value: ", StringComparison.Ordinal) + "/Value: ".Length);
        }

        // The player's account in the PlayFab stand-in's file (the rivals it ranks against have no device id).
        private static JObject PlayerAccount(JObject server)
        {
            return (JObject)server["Accounts"].First(a => a["CustomId"].Type != JTokenType.Null);
        }

        // A string the game keeps in PlayerPrefs (the start's prefs file).
        private static string Pref(TheStart start, string key)
        {
            return (string)JObject.Parse(File.ReadAllText(start.PrefsFile))["Strings"][key];
        }

        // The player's saved game in the PlayFab stand-in's file, edited and written back.
        private static void EditSave(TheStart start, Action<JObject> edit)
        {
            JObject server = JObject.Parse(File.ReadAllText(start.PlayfabFile));
            JValue value = (JValue)PlayerAccount(server)["Data"]["ComplexDataModel"]["Value"];
            JObject save = JObject.Parse((string)value.Value);
            edit(save);
            value.Value = save.ToString(Newtonsoft.Json.Formatting.None);
            File.WriteAllText(start.PlayfabFile, server.ToString());
        }

        // Last played that long ago, with the first ally hired or not.
        private static void AwayFor(TheStart start, double seconds, int firstAllyLevel)
        {
            EditSave(start, save =>
            {
                save["PlayerModel"]["LastActiveTimeNormal"] = DateTime.UtcNow.AddSeconds(-seconds).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                save["HeroModel"]["HeroLevels"]["Hero1"] = firstAllyLevel;
            });
        }

        #endregion

        // Job 14: a flying reward tapped offers its reward for a video; the ad stand-in plays it and the reward is given.
        [Fact]
        public void FlyingRewardWatchedPaysTheReward()
        {
            using (TheStart start = new TheStart())
            {
                start.AcceptAgreement();
                string output = start.Run(
                    "press FlyingRewardController ForceSpawn RewardFingerOfGod",
                    "wait 1",
                    "tap 1 FlyingRewardController",
                    "show WatchVideoModalPanel",
                    "press WatchVideoModalPanel YesButtonPressed",
                    "wait 2",
                    "show WatchVideoModalPanel",
                    "press ModalPanelModel CreateStatsModalPanel",
                    "show StatsModalPanel");

                Assert.Contains("RewardName: Finger of God", output);
                Assert.Contains("rewarded video shown to its end", output);
                Assert.DoesNotContain("WatchVideoModalPanelPrefab(Clone)/Title", output.Substring(output.IndexOf("rewarded video shown", StringComparison.Ordinal)));
                Assert.Equal("1", StatValue(output, "Rewards"));
            }
        }

        // Job 15: gold the allies earned while the player was away is offered on return, doubled for a video.
        [Fact]
        public void OfflineGoldIsOfferedOnReturn()
        {
            using (TheStart start = new TheStart())
            {
                start.Run("press GameController SaveGame");
                AwayFor(start, 2 * 3600, 1);
                string output = start.Run(
                    "show OfflineGoldVideoRewardModalPanel",
                    "press PlayerModel get_UncollectedGold",
                    "press OfflineGoldVideoRewardModalPanel ClosePressed",
                    "show OfflineGoldVideoRewardModalPanel",
                    "press PlayerModel get_UncollectedGold");

                Assert.Contains("OfflineTime: You were away for 02:00", output);
                double gold = double.Parse(Answer(output, 0), CultureInfo.InvariantCulture);
                Assert.True(gold > 0);
                Assert.Equal("0", Answer(output, 1));
                Assert.Single(output.Split('\n'), l => l.Contains("/GoldToEarn: "));
            }
        }

        // Offline gold: nothing under a minute away or without allies; otherwise it grows with the time away.
        [Fact]
        public void OfflineGoldNeedsAlliesAndAMinuteAndGrowsWithTime()
        {
            using (TheStart start = new TheStart())
            {
                start.Run("press GameController SaveGame");
                double[] offered = new[] { (30.0, 1), (7200.0, 0), (7200.0, 1), (14400.0, 1) }.Select(away =>
                {
                    AwayFor(start, away.Item1, away.Item2);
                    return double.Parse(Answer(start.Run("press PlayerModel get_UncollectedGold", "press OfflineGoldVideoRewardModalPanel ClosePressed"), 0), CultureInfo.InvariantCulture);
                }).ToArray();

                Assert.Equal(0, offered[0]);
                Assert.Equal(0, offered[1]);
                Assert.True(offered[2] > 0);
                Assert.InRange(offered[3] / offered[2], 1.9, 2.1);
            }
        }

        // Job 16: the rankings list the best players with the player's own row, and the players around the player.
        [Fact]
        public void RankingShowsGlobalAndAroundThePlayer()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "press ModalPanelModel CreateRankingModalPanel",
                    "wait 2",
                    "show RankingModalPanel",
                    "press RankingModalPanel ShowNearPlayers",
                    "show RankingModalPanel");

                int nearAt = output.LastIndexOf("\nok\n", StringComparison.Ordinal);
                string global = output.Substring(0, nearAt), near = output.Substring(nearAt);
                Assert.Contains("ScrollContent/RankingItemPrefab(Clone)/Name: Valkyra", global);
                Assert.Contains("RankingModalPanelPrefab(Clone)/Ranking: Ranking", global);
                Assert.Contains("RankingModalPanelPrefab(Clone)/WorldOn: World", global);
                Assert.Contains("RankingModalPanelPrefab(Clone)/LocalOn: Local", global);
                Assert.Contains("PlayerItemArea/RankingItemPrefab(Clone)/Position: 6", global);
                Assert.DoesNotContain("PlayerItemArea", near);
                Assert.Contains("ScrollContent/RankingItemPrefab(Clone)/Position: 6", near);
            }
        }

        // Job 17: the profile shows the taps, kills and gold of the stats modal; its change of name reaches PlayFab and the
        // player's stats; after a restart the login brings it back from PlayFab to the profile and the change-name modal.
        [Fact]
        public void ChangeNameFromTheProfile()
        {
            using (TheStart start = new TheStart())
            {
                start.AcceptAgreement();
                string output = start.Run(
                    "tap 30",
                    "wait 10",
                    "press Toggle set_isOn true",
                    "wait 1",
                    "press PlayerStats ChangeNamePressed",
                    "press TMP_InputField#-1 set_text Alice",
                    "press ChangeNameModalPanel SendOKButtonPressed",
                    "show NotificationsPanel",
                    "show PlayerStats",
                    "show ChangeNameModalPanel",
                    "press ModalPanelModel CreateStatsModalPanel",
                    "show StatsModalPanel");

                Assert.Contains("NotificationText: Name changed", output);
                Assert.Contains("PlayerStats/PlayerName: Alice", output);
                Assert.Contains("(no text shown)", output);
                Assert.NotEqual("0", StatValue(output, "Enemies defeated"));
                foreach (string[] row in new[] { new[] { "TotalHitsValue", "Taps" }, new[] { "TotalEnemyKillsValue", "Enemies defeated" }, new[] { "TotalGoldValue", "Gold earned" } })
                    Assert.Contains("PlayerStats/" + row[0] + ": " + StatValue(output, row[1]), output);
                Assert.Equal("Alice", (string)PlayerAccount(JObject.Parse(File.ReadAllText(start.PlayfabFile)))["DisplayName"]);

                output = start.Run("press Toggle set_isOn true", "wait 1", "show PlayerStats", "press PlayerStats ChangeNamePressed", "show ChangeNameModalPanel");
                Assert.Contains("PlayerStats/PlayerName: Alice", output);
                Assert.Contains("ChangeNameModalPanelPrefab(Clone)/CurrentPlayerName: Alice", output);
            }
        }

        // Names refused: too short (by the game) or already taken (by PlayFab); the modal stays open.
        [Theory]
        [InlineData("Al", "That name is too short")]
        [InlineData("Valkyra", "That name can't be used")]
        public void ChangeNameRefused(string name, string notification)
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "press PlayerStats ChangeNamePressed",
                    "press TMP_InputField#-1 set_text " + name,
                    "press ChangeNameModalPanel SendOKButtonPressed",
                    "show NotificationsPanel",
                    "show ChangeNameModalPanel");

                Assert.Contains("NotificationText: " + notification, output);
                Assert.Contains("ChangeNameModalPanelPrefab(Clone)/InstructionsText", output);
                Assert.Null((string)PlayerAccount(JObject.Parse(File.ReadAllText(start.PlayfabFile)))["DisplayName"]);
            }
        }

        // Job 20: the connection drops: retry panel, then connection lost; back online after the retry window, the game
        // reloads from the cloud save and reaches the server again.
        [Fact]
        public void ConnectionLostAndRecovered()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "press PlayerModel set_Gold 5000",
                    "press GameController SaveGame",
                    "press PlayFabHttp set_Offline true",
                    "press GameController SaveGame",
                    "wait 1",
                    "show ConnectionRetryModalPanel",
                    "wait 27",
                    "show ConnectionLostModalPanel",
                    "press PlayFabHttp set_Offline false",
                    "press ConnectionLostModalPanel OkButtonPressed",
                    "wait 3",
                    "show ConnectionRetryModalPanel",
                    "press GameController get_IsGameLoaded",
                    "press PlayerModel get_Gold",
                    "press ModalPanelModel CreateRankingModalPanel",
                    "wait 2",
                    "show RankingModalPanel");

                Assert.Contains("Description: Connecting to the server...", output);
                Assert.Contains("ConnectionLostModalPanelPrefab(Clone)/Title: Connection lost", output);
                Assert.Single(output.Split('\n'), l => l.Contains("Connecting to the server"));
                Assert.Equal("True", Answer(output, 0));
                Assert.Equal("5000", Answer(output, 1));
                Assert.Contains("Name: Valkyra", output);
            }
        }

        // Title data can close the game: maintenance, or a newer version to download (the game stays on the loader).
        [Theory]
        [InlineData("Maintenance", "{\"Enabled\":true,\"EnabledByDate\":false}", "MaintenanceModalPanelPrefab(Clone)/Description: The game is under maintenance")]
        [InlineData("ANDROID_VERSION", "1.1.0", "UpdateGameModalPanel/Title: Update the game")]
        public void TitleDataStopsTheGame(string key, string value, string shown)
        {
            using (TheStart start = new TheStart())
            {
                start.SetTitleData(key, value);
                string output = start.Run("show", "press GameController get_IsGameLoaded");

                Assert.Contains(shown, output);
                Assert.Equal("False", Answer(output, 0));
            }
        }

        // Job 21: rating: four stars or more send the player to the store, fewer open the support form, whose Send mails
        // the player's id, the stars and the text to the mail server stand-in.
        [Theory]
        [InlineData(4, false)]
        [InlineData(2, true)]
        public void RateTheGame(int stars, bool support)
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "press ModalPanelModel CreateCalificationModalPanel",
                    "press CalificationStar#" + stars + " SetStar",
                    "press CalificationModalPanel Vote",
                    "press SupportModalPanel get_isActiveAndEnabled",
                    "press TMP_InputField#-1 set_text Stuck_at_the_boss",
                    "press SupportModalPanel SendMail");

                Assert.Equal(!support, output.Contains("OpenURL https://play.google.com/store"));
                Assert.Equal(support, output.Contains("ok: True"));
                Assert.Equal(support ? null : "true", Pref(start, "HasPlayerVoted"));
                string mail = Path.Combine(start.Folder, "mail.txt");
                Assert.Equal(support, File.Exists(mail));
                if (support)
                    Assert.Contains("Subject: [Valoración Tap Heroes baja]\n\n[PLAYFABID]:   " + PlayerAccount(JObject.Parse(File.ReadAllText(start.PlayfabFile)))["PlayFabId"]
                        + " \n\n[PUNTUACIÓN]:   2 \n\n[DESCRIPCIÓN]:   Stuck_at_the_boss", File.ReadAllText(mail));
            }
        }

        // Job 21: a new player is asked to accept the agreement; accepted, it is kept and not asked again, and a player
        // without a name is asked for one.
        [Fact]
        public void AgreementAcceptedAsksForAName()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "show AgreementModalPanel",
                    "press AgreementModalPanel OKPressed",
                    "show ChangeNameModalPanel",
                    "press AgreementModalPanel get_isActiveAndEnabled");

                Assert.Contains("AgreementModalPanelPrefab(Clone)/Title: Privacy policy", output);
                Assert.Contains("ChangeNameModalPanelPrefab(Clone)/InstructionsText: Enter your new name", output);
                Assert.Contains("error: 0 active AgreementModalPanel", output);
                Assert.Equal("true", Pref(start, "PolicyPrivacy"));
                Assert.Contains("error: 0 active AgreementModalPanel", start.Run("press AgreementModalPanel get_isActiveAndEnabled"));
            }
        }
    }
}
