using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

namespace TapHero.Tests
{
    public class StageTests
    {
        // Stage 1: an enemy has 15.5 HP, its boss 31; a tap deals 1.05 (TapDamageBase), so 15 taps kill an enemy
        // and 30 its boss, when no tap is critical.
        private const string CRIT_CHANCE = "CriticalHitChanceBase";

        private static TheStart WithoutCriticalHits()
        {
            TheStart start = new TheStart();
            start.AcceptAgreement();
            start.SetGameVar(CRIT_CHANCE, 0);
            return start;
        }

        // Job 2: taps damage the enemy; 14 taps leave it standing, the 15th kills it; each hit shows its damage.
        [Fact]
        public void TapsDamageTheEnemyUntilItDies()
        {
            using (TheStart start = WithoutCriticalHits())
            {
                string output = start.Run(
                    "tap 14", "press StageModel get_KillsInWave", "show HitTextPooling",
                    "tap 1", "press StageModel get_KillsInWave");
                string[] answers = TheStart.Answers(output);
                Assert.Equal("ok: 0", answers[1]);
                Assert.Contains("HitTextPooling/SpawnContainerHierarchy/Prefab(Clone)/text: 1", output);
                Assert.Equal("ok: 1", answers[3]);
            }
        }

        // Rule: a critical hit shows its damage in the critical hit texts, a normal one in the normal texts.
        [Theory]
        [InlineData(0, "HitTextPooling", "HitCriticalTextPooling")]
        [InlineData(1, "HitCriticalTextPooling", "HitTextPooling")]
        public void CriticalHitsShowInTheirOwnTexts(double critChance, string shown, string notShown)
        {
            using (TheStart start = new TheStart())
            {
                start.AcceptAgreement();
                start.SetGameVar(CRIT_CHANCE, critChance);
                string output = start.Run("tap 1", "show " + shown, "show " + notShown);
                Assert.Contains(shown + "/SpawnContainerHierarchy/Prefab(Clone)/text: ", output);
                Assert.DoesNotContain(notShown + "/SpawnContainerHierarchy/", output);
            }
        }

        // Job 3: a dead enemy's coins fall and are collected into the bank; a stage 10 boss drops a fragment.
        [Fact]
        public void DropsAreCollectedIntoTheBank()
        {
            using (TheStart start = WithoutCriticalHits())
            {
                string output = start.Run(
                    "tap 15", "wait 5", "press PlayerModel get_Gold", "show BankPanel",
                    "press StageModel SetStageProgress 10 10 10 true", "press ProgressPanel AttackPressed",
                    "press EnemyController QA_InstaKillEnemy", "wait 5", "press PlayerModel get_Fragments", "show BankPanel");
                string[] answers = TheStart.Answers(output);
                Assert.Equal(3.131, double.Parse(answers[2].Substring(4), CultureInfo.InvariantCulture), 3);
                Assert.Contains("BankPanel/Gold: 3", output);
                Assert.Equal("ok: 1", answers[7]);
                Assert.Contains("BankPanel/Fragments: 1", output);
            }
        }

        // Job 3's rule: graduating just after the coins flew into the bank (their effect still playing) counts their gold once.
        [Fact]
        public void CoinsJustCountedAreNotCountedAgainAtGraduation()
        {
            using (TheStart start = WithoutCriticalHits())
            {
                string output = start.Run(
                    "tap 15", "wait 3.8", "press PlayerModel get_Gold",
                    "press ModalPanelModel CreateGraduationModalPanel", "press GraduationModalPanel GraduateButtonPressed", "wait 2",
                    "press PlayerModel get_GoldLostToPrestige");
                string[] answers = TheStart.Answers(output);
                Assert.NotEqual("ok: 0", answers[2]);
                Assert.Equal(answers[2], answers[6]);
            }
        }

        // Job 4: the wave's last kill brings the boss and its banner; killing the boss unlocks and moves to the next stage.
        [Fact]
        public void WaveBringsTheBossAndItsDefeatTheNextStage()
        {
            using (TheStart start = WithoutCriticalHits())
            {
                string output = start.Run(
                    "press StageModel SetStageProgress 1 1 9 true", "tap 15", "show BossTextEvent", "wait 1",
                    "press StageModel get_KillsInWave", "press StageModel IsBossOn",
                    "tap 30", "wait 1",
                    "press StageModel get_CurrentStage", "press StageModel get_UnlockedStage", "press StageModel get_KillsInWave");
                string[] answers = TheStart.Answers(output);
                Assert.Equal(new[] { "ok: 10", "ok: True" }, answers.Skip(3).Take(2));
                Assert.Contains("BossTextEvent/MiniBossText: Boss!", output);
                Assert.Contains("BossTextEvent/BossSubText: Defeat it before time runs out!", output);
                Assert.Equal(new[] { "ok: 2", "ok: 2", "ok: 0" }, answers.Skip(7).Take(3));
            }
        }

        // Rule: the boss must fall within 30 s; when time runs out the fight is lost: the modal explains it (the first
        // time only), the stage stays, and the boss only comes back when the player attacks again.
        [Fact]
        public void BossTimerRunsOutAndTheFightIsLost()
        {
            using (TheStart start = WithoutCriticalHits())
            {
                string output = start.Run(
                    "press StageModel SetStageProgress 1 1 10 true", "press ProgressPanel AttackPressed",
                    "wait 29", "press StageModel IsBossOn",
                    "wait 2", "press StageModel IsBossOn", "show LossFightBossPanel",
                    "tap 20", "wait 1", "press StageModel IsBossOn", "press StageModel get_CurrentStage",
                    "press LossFightBossPanel OkButtonPressed",
                    "press ProgressPanel AttackPressed", "press StageModel IsBossOn",
                    "wait 31", "press StageModel IsBossOn", "show LossFightBossPanel");
                string[] answers = TheStart.Answers(output);
                Assert.Equal("ok: True", answers[3]);
                Assert.Equal("ok: False", answers[5]);
                Assert.Contains("LossFightBossPanelPrefab(Clone)/Title: The boss got away!", output);
                Assert.Contains("LossFightBossPanelPrefab(Clone)/OkLabel: OK", output);
                Assert.Equal(new[] { "ok: False", "ok: 1" }, answers.Skip(8).Take(2));
                Assert.Equal("ok: True", answers[12]);
                Assert.Equal("ok: False", answers[14]);
                Assert.Equal(1, output.Split('\n').Count(l => l.Contains("LossFightBossPanelPrefab(Clone)/Title")));
            }
        }

        // Job 4's rule: below the unlocked stage a kill moves on to the next stage, where one enemy comes (a frame after
        // 0.7 s), not a first one that a second replaces: a kill tried just before it comes finds nothing.
        [Fact]
        public void KillBelowTheUnlockedStageBringsOneEnemy()
        {
            using (TheStart start = WithoutCriticalHits())
            {
                string output = start.Run(
                    "press StageModel SetStageProgress 1 3 0 true", "wait 1", "press EnemyController QA_InstaKillEnemy",
                    "wait 0.666", "press EnemyController QA_InstaKillEnemy", "wait 2", "press StageModel get_CurrentStage");
                Assert.Equal("ok: 2", TheStart.Answers(output).Last());
            }
        }

        // Job 4: the boss of a theme's last stage opens the next theme: its name is shown while the stage switches.
        [Fact]
        public void LastBossOfAThemeSwitchesToTheNextTheme()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "press StageModel SetStageProgress 5 5 10 true", "press ProgressPanel AttackPressed",
                    "press EnemyController QA_InstaKillEnemy", "show StageController",
                    "wait 2", "press StageModel get_CurrentStage", "press StageModel get_CurrentTheme", "show StageController");
                string[] answers = TheStart.Answers(output);
                Assert.Contains("StageController/StageSwitchThemeText: Desert", output);
                Assert.Contains("StageController/StageSwitchUnlockText: Unlocked!", output);
                Assert.Equal(new[] { "ok: 6", "ok: 2" }, answers.Skip(4).Take(2));
                Assert.Equal(1, output.Split('\n').Count(l => l.Contains("StageSwitchThemeText")));
            }
        }

        // Job 6 (stage side): a hired ally attacks the enemy on its own; without the gold it isn't hired.
        [Theory]
        [InlineData(60, "ok: 10", true)]
        [InlineData(40, "ok: 40", false)]
        public void HiredAllyKillsEnemiesWithoutTaps(int gold, string goldLeft, bool kills)
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "press PlayerModel AddGold " + gold, "press HeroesModel UnlockHero Hero1", "press PlayerModel get_Gold",
                    "wait 12", "press StageModel get_KillsInWave");
                string[] answers = TheStart.Answers(output);
                Assert.Equal(goldLeft, answers[2]);
                Assert.Equal(kills, answers[4] != "ok: 0");
            }
        }

        // Job 26: the level's music plays in a loop on the music bus, at full volume once faded in; a boss fight plays the
        // boss music instead, until a normal enemy follows the boss.
        [Fact]
        public void LevelMusicPlaysOnTheMusicBus()
        {
            using (TheStart start = new TheStart())
            {
                const int sources = 20;
                List<string> probe = new List<string>();
                for (int i = 1; i <= sources; i++)
                    probe.AddRange(new[] { "press AudioSource#" + i + " get_clip", "press AudioSource#" + i + " get_isPlaying",
                        "press AudioSource#" + i + " get_loop", "press AudioSource#" + i + " get_volume", "press AudioSource#" + i + " get_outputAudioMixerGroup" });
                List<string> commands = new List<string> { "wait 2" };
                commands.AddRange(probe);
                commands.AddRange(new[] { "press StageModel SetStageProgress 1 1 10 true", "press ProgressPanel AttackPressed", "wait 2" });
                commands.AddRange(probe);
                commands.AddRange(new[] { "press EnemyController QA_InstaKillEnemy", "wait 3" });
                commands.AddRange(probe);
                string[] answers = TheStart.Answers(start.Run(commands.ToArray()));
                int music = Array.IndexOf(answers, "ok: LevelMusic (AudioClip)");
                Assert.True(music > 0, "no audio source holds the level music");
                Assert.Equal(new[] { "ok: True", "ok: True", "ok: 1", "ok: MUSIC (AudioMixerGroup)" }, answers.Skip(music + 1).Take(4));
                Func<int, string, string> playing = (from, clip) => answers[Array.IndexOf(answers, "ok: " + clip + " (AudioClip)", from) + 1];
                int boss = probe.Count + 4, after = 2 * probe.Count + 6; // where the second and the third probes begin
                Assert.Equal(new[] { "ok: True", "ok: False" }, new[] { playing(boss, "BossMusic"), playing(boss, "LevelMusic") });
                Assert.Equal(new[] { "ok: False", "ok: True" }, new[] { playing(after, "BossMusic"), playing(after, "LevelMusic") });
            }
        }

        // Job 26: with every source for important effects busy, a new important effect takes the place of the oldest one.
        [Fact]
        public void ImportantEffectReplacesTheOldest()
        {
            using (TheStart start = new TheStart())
            {
                List<string> commands = new List<string> { "wait 2" };
                foreach (string effect in new[] { "CollectDiamond", "SuperPunch", "Instakill", "FingerOfGodStart" })
                    commands.Add("press SoundModel Play " + effect);
                for (int i = 1; i <= 20; i++)
                    commands.Add("press AudioSource#" + i + " get_clip");
                string[] answers = TheStart.Answers(start.Run(commands.ToArray()));
                Assert.Contains("ok: Instakill (AudioClip)", answers);
                Assert.Contains("ok: FingerOfGodStart (AudioClip)", answers);
                Assert.DoesNotContain("ok: CollectDiamond (AudioClip)", answers);
            }
        }

        // Job 27: the number bench adds two numbers and shows the sum in short form and in full.
        [Fact]
        public void SumsShowInShortForm()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "press InputField#1 get_gameObject", "press InputField#2 get_gameObject",
                    "press InputField#1 set_text 500", "press InputField#2 set_text 12", "press testDoubles suma", "show testDoubles",
                    "press InputField#1 set_text 999999", "press InputField#2 set_text 2", "press testDoubles suma", "show testDoubles",
                    "press InputField#1 set_text 1.5e30", "press InputField#2 set_text 2.5e30", "press testDoubles suma", "show testDoubles");
                Assert.Equal(new[] { "ok: ain (GameObject)", "ok: bin (GameObject)" }, TheStart.Answers(output).Take(2));
                string[] sums = output.Split('\n').Where(l => l.StartsWith("testDoubles/cout", StringComparison.Ordinal)).Select(l => l.TrimEnd('\r')).ToArray();
                Assert.Equal(new[] { "testDoubles/cout: 512", "testDoubles/cout: 1.00M", "testDoubles/cout: 4.00af" }, sums);
                Assert.Contains("testDoubles/dout: 1000001", output);
            }
        }
    }
}
