using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace TapHero.Tests
{
    public class MenuTests
    {
        // The main panels slide in and out (0.2 s tweens, three of them at the start): a second lets them settle.
        private const string SETTLE = "wait 1";

        /// <summary>The answers between one "wait" and the next, in order: what the screen showed at each step.</summary>
        private static string[] Steps(string output)
        {
            return output.Split(new[] { "ok: waited" }, StringSplitOptions.None);
        }

        /// <summary>The start's answers to the commands alone (ok/error lines), without the game's log between them.</summary>
        private static string Answers(string output)
        {
            return string.Join("\n", TheStart.Answers(output));
        }

        /// <summary>The taps the stats modal counts.</summary>
        private static int Taps(string output)
        {
            return int.Parse(Regex.Match(output, @"Description: Taps\r?\n.*Value: (\d+)").Groups[1].Value);
        }

        // Job 5: gold buys a hero level at the price the row shows.
        [Fact]
        public void GoldBuysHeroLevel()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run("press PlayerModel AddGold 1000", SETTLE, "press MenuController ShowPlayerPanel", SETTLE,
                    "show PlayerListItem", "press PlayerListItem HandleLevelUpButton", "show PlayerListItem", "press PlayerModel get_Gold");
                Assert.Contains("upgradeCost: 6", output);
                Assert.Contains("playerLevel: Level 2", output);
                Assert.Contains("ok: 994", output);
            }
        }

        // Job 5's rule: x10, x100 and max price several levels at once (max here crosses the change of cost curve at level
        // 16: every level priced, and buys all the levels the gold pays); a price above the gold buys nothing.
        [Theory]
        [InlineData("SelectFactor 10", "Level up X 10", "upgradeCost: 157", "Level 11", "ok: 843")]
        [InlineData("SelectFactor 100", "Level up X 100", "upgradeCost: 365.32K", "Level 1", "ok: 1000")]
        [InlineData("SelectMax", "Level up X 22", "upgradeCost: 927", "Level 23", "ok: 73")]
        public void MultiplierPricesLevels(string factor, string label, string cost, string level, string gold)
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run("press PlayerModel AddGold 1000", SETTLE, "press MenuController ShowPlayerPanel", SETTLE,
                    "press MultiplicatorBarItem " + factor, "show PlayerListItem", SETTLE,
                    "press PlayerListItem HandleLevelUpButton", "show PlayerListItem", "press PlayerModel get_Gold");
                string[] steps = Steps(output);
                Assert.Contains("levelUpLabel: " + label, steps[2]);
                Assert.Contains(cost, steps[2]);
                Assert.Contains("playerLevel: " + level + "\n", steps[3].Replace("\r", ""));
                Assert.Contains(gold + "\n", steps[3].Replace("\r", ""));
            }
        }

        // Job 6: hiring an ally, levelling it up to its first passive skill, its damage per second killing enemies,
        // and the allies' weapons list.
        [Fact]
        public void AlliesHireLevelUnlockPassiveAndFight()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run("press PlayerModel AddGold 5000", SETTLE, "press MenuController ShowAlliesPanel", SETTLE,
                    "press HeroListItem HandleLevelUpButton", "press PlayerModel get_Gold", "show InfoPanel", SETTLE,
                    "press MultiplicatorBarItem SelectFactor 10", "press HeroListItem HandleLevelUpButton",
                    "press MultiplicatorBarItem SelectFactor 1", "show HeroListItem", "press HeroListItem HandleLevelUpButton", "show HeroListItem",
                    "wait 10", "press StageModel get_KillsInWave", "press AlliesMainPanel OptionPressed 1", SETTLE, "show AllyWeaponsPanel");
                string[] steps = Steps(output);
                Assert.Contains("ok: 4950", steps[2]);
                Assert.Contains("DPSAlliesValue: 4", steps[2]);
                Assert.Contains("heroLevel: 11", steps[3]);
                Assert.Contains("levelUpLabel: Unlock skill", steps[3]);
                Assert.Contains("NextSkillUnlockLabel: Lv.\\n25", steps[3]);
                Assert.DoesNotContain("ok: 0\n", steps[4].Replace("\r", ""));
                Assert.Contains("weaponName: Weapon1", steps[5]);
                Assert.Contains("ownerName: Rocco", steps[5]);
            }
        }

        // Job 7, and its rule: a skill unlocked at its level raises the tap damage while it runs, can't be used again while
        // it cools down, and ends after its duration; Titans' Legacy's orbs attack on their own while it runs.
        [Fact]
        public void ActiveSkillRunsThenCoolsDown()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run("press PlayerModel AddGold 100000", SETTLE, "press MenuController ShowPlayerPanel", SETTLE,
                    "press MultiplicatorBarItem SelectFactor 10", "press PlayerListItem HandleLevelUpButton", "press PlayerListItem HandleLevelUpButton",
                    "press PlayerMainPanel OptionPressed 1", SETTLE,
                    "press ActiveSkillListItem#2 HandleLevelUpButton", "show ActiveSkillListItem", "press SkillButtonsPanel ActivateSkill 1", "show InfoPanel", SETTLE,
                    "wait 33", "press SkillButtonsPanel ActivateSkill 1", "show InfoPanel",
                    "press PlayerModel AddGold 10000000", "press PlayerModel UpgradePlayer 29", "press ActiveSkillListItem#5 HandleLevelUpButton",
                    "press SkillButtonsPanel ActivateSkill 4", SETTLE, "press StageModel get_KillsInWave", "show HitSkillTextPooling",
                    "wait 31", "press StageModel get_KillsInWave", "wait 3", "press StageModel get_KillsInWave");
                string[] steps = Steps(output);
                Assert.Contains("skillName: Faith Blessing", steps[3]);
                Assert.Contains("skillLevel: Level 1", steps[3]);
                Assert.Contains("DamageValue: 99", steps[3]); // 170% of 58: the level 1 skill gives its base 70%
                Assert.Contains("DamageValue: 58", steps[5]);
                Assert.NotEqual("ok: 0", TheStart.Answers(steps[6]).Last());
                Assert.Contains("HitSkillTextPooling/SpawnContainerHierarchy/Prefab(Clone)/text: 103.20K", steps[6]); // 500% of a 20.64K tap
                Assert.Equal(TheStart.Answers(steps[7]).Last(), TheStart.Answers(steps[8]).Last());
            }
        }

        // Job 8: perks paid with diamonds: Insta-kill defeats the enemy, Finger of God starts its 30 s and a finger held on
        // the tap area hits many times, refreshing skills ends the Tap Damage skill's recharge so its strike can be used
        // again (its new 600 s recharge then runs at the clock's pace), Stork fund drops the gold its row promises; without
        // diamonds nothing is spent, and a held finger hits once.
        [Fact]
        public void PerksSpendDiamonds()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run("press PlayerModel AddGold 100000", "press PlayerModel AddDiamond 100", SETTLE,
                    "press MenuController ShowPlayerPanel", SETTLE, "press MultiplicatorBarItem SelectFactor 10", "press PlayerListItem HandleLevelUpButton",
                    "press PlayerMainPanel OptionPressed 1", SETTLE, "press ActiveSkillListItem HandleLevelUpButton", "press SkillButtonsPanel ActivateSkill 0", SETTLE,
                    "press MenuController ShowShopPanel", SETTLE, "press ShopMainPanel OptionPressed 1", SETTLE,
                    "press StageModel get_KillsInWave", "press PerkListItem#2 ButtonPressed", SETTLE,
                    "press StageModel get_KillsInWave", "press PerkListItem#3 ButtonPressed", "show PerksPanel", "press PlayerModel get_Diamonds",
                    "press RefreshSkillListItem ButtonPressed", "press SkillButtonsPanel ActivateSkill 0", SETTLE,
                    "press StageModel get_KillsInWave", "press PlayerModel get_Diamonds",
                    "wait 12", "show PerksPanel", "press PlayerModel get_Gold", "press PerkListItem#1 ButtonPressed", "wait 12", "press PlayerModel get_Gold", "press PlayerModel get_Diamonds",
                    "press MenuController HideAnyMainPanel", SETTLE, "hold 3", "press ModalPanelModel CreateStatsModalPanel", "show StatsModalPanel",
                    "press ModalPanelModel CreateActiveSkillModalPanel 1001", "show ActiveSkillModalPanel");
                string[] steps = Steps(output);
                Assert.Contains("ok: 1\n", steps[6].Replace("\r", ""));
                Assert.Contains("ok: 2\n", steps[7].Replace("\r", ""));
                Assert.Contains("ButtonPrice: 00:30", steps[7]);
                Assert.Contains("ok: 45\n", steps[7].Replace("\r", ""));
                Assert.Contains("ok: 3\n", steps[8].Replace("\r", ""));
                Assert.Contains("ok: 36", steps[8]);
                string[] before = TheStart.Answers(steps[9]), after = TheStart.Answers(steps[10]);
                double storkGold = double.Parse(after[0].Substring(4), CultureInfo.InvariantCulture) - double.Parse(before[0].Substring(4), CultureInfo.InvariantCulture);
                Assert.Contains("Description: Drops " + Math.Floor(storkGold) + " gold", steps[9]);
                Assert.Equal("ok: 16", after[1]);
                Assert.DoesNotContain("RewardLogic", start.Errors);
                Assert.True(Taps(steps[11]) > 2);
                int recharge = int.Parse(Regex.Match(steps[11], @"Recharge: Recharge: (\d+)s").Groups[1].Value);
                Assert.InRange(recharge, 600 - 31, 600); // about 30 s after the strike was used again
            }
        }

        [Fact]
        public void PerkWithoutDiamondsSpendsNothing()
        {
            using (TheStart start = new TheStart())
            {
                start.AcceptAgreement();
                string output = start.Run(SETTLE, "press MenuController ShowShopPanel", SETTLE, "press ShopMainPanel OptionPressed 1", SETTLE,
                    "press PerkListItem#2 ButtonPressed", SETTLE, "press StageModel get_KillsInWave", "press PlayerModel get_Diamonds", "show PerksPanel",
                    "back", "press MenuController HideAnyMainPanel", SETTLE, "hold 3", "press ModalPanelModel CreateStatsModalPanel", "show StatsModalPanel");
                string[] steps = Steps(output);
                Assert.Contains("ok: 0\nok: 0", Answers(steps[4]));
                Assert.Contains("ButtonPrice: 30", steps[4]);
                Assert.Equal(1, Taps(steps[5]));
            }
        }

        // Job 8: Finger of God's loop sounds while a finger is held, also when the perk ran out under a held finger and was
        // used again.
        [Fact]
        public void FingerOfGodLoopSoundsAgainAfterRunningOutWhileHeld()
        {
            using (TheStart start = new TheStart())
            {
                start.AcceptAgreement();
                string output = start.Run("press PlayerModel AddDiamond 100", "press PerkListItem#3 ButtonPressed", SETTLE, "hold 31",
                    "press PerkListItem#3 ButtonPressed", SETTLE, "hold 1", "press AudioSource#8 get_clip", "press AudioSource#8 get_isPlaying");
                Assert.Equal(new[] { "ok: FingerOfGodLoop (AudioClip)", "ok: True" }, TheStart.Answers(output).Skip(7));
            }
        }

        // Job 18: the settings panel: the quality slider shows the quality, the language switch changes the texts on screen,
        // the music volume is kept in the save, and a key the strings file lacks is told apart.
        [Fact]
        public void SettingsLanguageAndVolume()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(SETTLE, "press ConfigPanel Show", SETTLE, "press Slider#1 get_value", "show ConfigPanel", "press ConfigPanel NextLanguage", "show ConfigPanel",
                    "press ConfigPanel SetMusicVolume 0.25", "press LocalizationModel LocalizedStringExists SETTINGS",
                    "press LocalizationModel LocalizedStringExists NO_SUCH_KEY", "press GameController SaveGame", SETTLE);
                Assert.Equal("ok: 2", TheStart.Answers(output)[3]); // the quality slider shows a new player's high quality
                Assert.Contains("ConfigPanel/Title: Settings", output);
                Assert.Contains("ConfigPanel/Title: Ajustes", output);
                Assert.Contains("ConfigPanel/LanguageLabel: Spanish", output);
                Assert.Contains("ok: True\nok: False", Answers(output));
                Assert.Contains("\\\"MusicVolume\\\":0.25", System.IO.File.ReadAllText(start.PlayfabFile));
            }
        }

        // Job 22: the tutorial's first step: the Player button unlocks once the gold pays the first level, and the step is saved;
        // the Skills tab unlocks as soon as a level-up reaches the first skill's level (10).
        [Fact]
        public void TutorialUnlocksPlayerButton()
        {
            using (TheStart start = new TheStart())
            {
                string[] tabs = Enumerable.Range(1, 8).SelectMany(i => new[] { "press ActivableButtons#" + i + " get_name", "press ActivableButtons#" + i + " get_IsBlocked" }).ToArray();
                string output = start.Run("press MenuController CheckFTUEEvent MainPlayer", "press PlayerModel AddGold 10", SETTLE,
                    "press MenuController CheckFTUEEvent MainPlayer", "press MenuController CheckFTUEEvent MainAllies", "press GameController SaveGame", SETTLE);
                Assert.StartsWith("ok: False\nok\nok: waited", Answers(output));
                Assert.Contains("ok: True\nok: False", Answers(output));
                Assert.Contains("\\\"FTUECurrentStep\\\":1", System.IO.File.ReadAllText(start.PlayfabFile));

                output = start.Run(new[] { "press PlayerModel AddGold 1000", SETTLE, "press MenuController ShowPlayerPanel", SETTLE }.Concat(tabs)
                    .Concat(new[] { "press MultiplicatorBarItem SelectFactor 10", "press PlayerListItem HandleLevelUpButton", SETTLE }).Concat(tabs).ToArray());
                Assert.Contains("ok: SkillsMainButton\nok: True", Answers(Steps(output)[2]));
                Assert.Contains("ok: SkillsMainButton\nok: False", Answers(Steps(output)[3]));
            }
        }

        // Job 23: the main panels open (showing their first tab's panel alone), switch tabs, give way to one another and close again.
        [Fact]
        public void MainPanelsOpenSwitchAndClose()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(SETTLE, "show", "press MenuController ShowPlayerPanel", SETTLE, "show",
                    "press PlayerMainPanel OptionPressed 1", SETTLE, "show", "press MenuController ShowAlliesPanel", SETTLE, "wait 1", "show",
                    "press MenuController ShowAlliesPanel", SETTLE, "show");
                string[] steps = Steps(output);
                Assert.DoesNotContain("PlayerMainPanel/", steps[1]);
                Assert.Contains("PlayerMainPanel/Background/PlayerPanel/", steps[2]);
                Assert.DoesNotContain("PlayerMainPanel/Background/SkillsPanel/", steps[2]);
                Assert.Contains("PlayerMainPanel/Background/SkillsPanel/", steps[3]);
                Assert.DoesNotContain("PlayerMainPanel/Background/PlayerPanel/", steps[3]);
                Assert.Contains("AlliesMainPanel/Background/AlliesPanel/", steps[5]);
                Assert.DoesNotContain("AlliesMainPanel/Background/AllyWeaponsPanel/", steps[5]);
                Assert.DoesNotContain("PlayerMainPanel/", steps[5]);
                Assert.DoesNotContain("AlliesMainPanel/", steps[6]);
            }
        }

        // Job 23: the back button closes the newest modal, then the one below it; with none open it does nothing (for a
        // player who accepted the agreement, which a new player is asked at the start).
        [Fact]
        public void BackButtonClosesModalsNewestFirst()
        {
            using (TheStart start = new TheStart())
            {
                start.AcceptAgreement();
                string output = start.Run(SETTLE, "press ModalPanelModel CreateStatsModalPanel", "press ModalPanelModel CreateRankingModalPanel", SETTLE, "show",
                    "back", SETTLE, "show", "back", SETTLE, "show", "back", SETTLE, "show");
                string[] steps = Steps(output);
                Assert.Contains("RankingModalPanel", steps[2]);
                Assert.DoesNotContain("RankingModalPanel", steps[3]);
                Assert.Contains("StatsModalPanel", steps[3]);
                Assert.DoesNotContain("StatsModalPanel", steps[4]);
                Assert.DoesNotContain("ModalPanel", steps[5]);
                Assert.Contains("BankPanel/Gold", steps[5]);
            }
        }
    }
}
