using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TapHero.Tests
{
    // Gizmos, equipment, achievements, graduation and the shop, played through the start.
    public class GearTests
    {
        #region Jobs
        // Job 9: a gizmo (one of those not owned, at random) bought and levelled with fragments, then converted back to
        // fragments for diamonds. (The gizmos panel is docked in the shop's menu: its modal shows the gizmo.)
        [Fact]
        public void GizmoIsBoughtLevelledAndConverted()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "press PlayerModel AddFragment 100",
                    "press BuyAmuletItem ButtonPressed",
                    "press GizmoModel get_OwnedGizmoCount",
                    "show GizmoPresentationModalPanel",
                    "press GizmoListItem InfoButtonPressed",
                    "show GizmosModalPanel",
                    "press GizmosModalPanel LevelUpButtonPressed",
                    "press PlayerModel get_Fragments",
                    "show GizmosModalPanel",
                    "press PlayerModel AddDiamond 10",
                    "press GizmosModalPanel ConvertButtonPressed",
                    "press AlertModalPanel YesButtonPressed",
                    "wait 3",
                    "press GizmoModel get_OwnedGizmoCount",
                    "press PlayerModel get_Fragments",
                    "press PlayerModel get_Diamonds",
                    "show BankPanel");

                string[] answers = TheStart.Answers(output);
                Assert.Equal("ok: 1", answers[2]); // bought for 1 fragment
                Assert.Contains("GizmoPresentationModalPanelPrefab(Clone)/GizmoName:", output);
                Assert.Contains("AmuletModalPanelPrefab(Clone)/LevelValue: 1", output);
                int levelUpCost = int.Parse(Regex.Match(output, @"AmuletModalPanelPrefab\(Clone\)/UpgradeValue: (\d+)").Groups[1].Value);
                Assert.Equal("ok: " + (99 - levelUpCost), answers[5]);
                Assert.Contains("AmuletModalPanelPrefab(Clone)/LevelValue: 2", output);
                Assert.Equal(new[] { "ok: 0", "ok: 100", "ok: 8" }, answers.Skip(10).ToArray()); // its fragments back for 2 diamonds
                Assert.Contains("BankPanel/Fragments: 100", output);
            }
        }

        // Job 10: a diamond-priced hat unlocked through the purchase modal, worn by the player, its bonus applied.
        [Fact]
        public void EquipmentIsUnlockedWithDiamondsAndWorn()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "press PlayerModel AddDiamond 60",
                    "press MenuInstances EquipmentTryToUnlock Head 6",
                    "show ConfirmPurchaseModalPanel",
                    "press ConfirmPurchaseModalPanel PurchaseButtonPressed",
                    "press PlayerModel get_Diamonds",
                    "press EquipmentModel IsUnlocked Head 6",
                    "press PlayerController get_ShownHeadID",
                    "press PlayerModel GetStatBonus GoldAll");

                Assert.Contains("ConfirmPurchasePanelPrefab(Clone)/DescriptionText: Tricorn hat", output);
                Assert.Contains("ConfirmPurchasePanelPrefab(Clone)/PriceText: 50", output);
                string[] answers = TheStart.Answers(output);
                Assert.Equal(new[] { "ok: 10", "ok: True", "ok: 6", "ok: 20" }, answers.Skip(3).ToArray());
            }
        }

        // Job 11: gold and taps are counted; the treasurer achievement's diamonds are claimed and the claim is saved.
        [Fact]
        public void AchievementIsCountedAndClaimed()
        {
            using (TheStart start = new TheStart())
            {
                start.AcceptAgreement();
                string output = start.Run(
                    "press PlayerModel AddGold 100",
                    "tap 2",
                    "press AchievementItem#2 ClaimReward",
                    "wait 3",
                    "press PlayerModel get_Diamonds",
                    "show BankPanel",
                    "press GameController SaveGame");

                Assert.Equal("ok: 5", TheStart.Answers(output)[4]);
                Assert.Contains("BankPanel/Diamonds: 5", output);
                string saved = File.ReadAllText(start.PlayfabFile).Replace("\\\"", "\"");
                Assert.Contains("\"Counts\":[\"0\",\"100\",\"0\",\"0\",\"0\",\"2\"", saved); // kills, gold, .., hits
                Assert.Contains("\"Claims\":[false,false,false,false,false,true,false", saved);       // the gold's first
            }
        }

        // Job 12: the graduation row and modal show their labels; the row's button is enabled at the player level
        // UnlockGraduationLevel (2 here: one more button can be pressed); graduating from stage 150 gives its fragments,
        // starts again at stage 1 with no gold, keeps the gizmos and unlocks the first graduation equipment; the equipment
        // and gizmos kept go on giving their bonuses.
        [Fact]
        public void GraduationGivesFragmentsAndResetsProgress()
        {
            using (TheStart start = new TheStart())
            {
                start.SetGameVar("UnlockGraduationLevel", 2);
                string[] buttons = Enumerable.Range(1, 40).Select(i => "press Button#" + i + " get_interactable").ToArray();
                string output = start.Run(new[] { "press PlayerModel AddGold 5000", "wait 1", "press MenuController ShowPlayerPanel", "wait 1" }
                    .Concat(buttons).Concat(new[] { "press PlayerModel UpgradePlayer" }).Concat(buttons).Concat(new[] {
                    "show RebirthListItem",
                    "press PlayerModel AddFragment 1",
                    "press BuyAmuletItem ButtonPressed",
                    "press PlayerModel GetStatBonus AllDamageGizmo",
                    "press StageModel SetStageProgress 150 150 0 true",
                    "press ModalPanelModel CreateGraduationModalPanel", // what the graduation row's button does
                    "show GraduationModalPanel",
                    "press GraduationModalPanel GraduateButtonPressed",
                    "wait 5",
                    "press PlayerModel get_Fragments",
                    "press PlayerModel get_Gold",
                    "press StageModel get_CurrentStage",
                    "press GizmoModel get_OwnedGizmoCount",
                    "press EquipmentModel IsUnlocked Head 3",
                    "show BankPanel",
                    "press PlayerModel GetStatBonus TapDamagePassive", // the trail won at stage 20
                    "press PlayerModel GetStatBonus AllDamageGizmo" }).ToArray());

                string[] answers = TheStart.Answers(output);
                Assert.Equal(answers.Skip(4).Take(40).Count(a => a == "ok: True") + 1, answers.Skip(45).Take(40).Count(a => a == "ok: True"));
                Assert.Contains("RebirthListItemPrefab(Clone)/RebirthTitle: Graduation", output);
                Assert.Contains("GraduationModalPanelPrefab(Clone)/TotalValue: 16", output);
                Assert.Contains("GraduationModalPanelPrefab(Clone)/TotalLabel: Total", output);
                Assert.Contains("GraduationModalPanelPrefab(Clone)/GraduateButtonLabel: Graduate", output);
                Assert.Equal(new[] { "ok: 16", "ok: 0", "ok: 1", "ok: 1", "ok: True", "ok: 10", answers[87] }, answers.TakeLast(7).ToArray());
                Assert.Contains("BankPanel/Fragments: 16", output);
                Assert.Contains("BankPanel/Gold: 0", output);
            }
        }

        // Job 13: a diamond pack bought (what a shop button does) answers unpaid and gives nothing.
        [Fact]
        public void PackPurchaseIsUnpaid()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "press IAPManager GetLocalizedPrice diamonds_500",
                    "press IAPModel PurchaseIAP diamonds_500",
                    "wait 1",
                    "show FailedModalPanel",
                    "press PlayerModel get_Diamonds",
                    "show BankPanel");

                Assert.Equal("ok: 2.99 USD", TheStart.Answers(output)[0]);
                Assert.Contains("[Store] purchase of diamonds_500 not paid", output);
                Assert.Contains("FailedModalPanelPrefab(Clone)/Title: Purchase failed", output);
                Assert.DoesNotContain("SuccessIAPModalPanelPrefab(Clone)", output);
                Assert.Equal("ok: 0", TheStart.Answers(output)[3]);
                Assert.Contains("BankPanel/Diamonds: 0", output);
            }
        }
        #endregion

        #region Rules
        // The n-th gizmo costs floor(n * 1.35^n) fragments: the first 1, the second 3; short of fragments, nothing is
        // bought or levelled and nothing is spent.
        [Fact]
        public void GizmoCostsFragmentsAndNeedsEnoughOfThem()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "press PlayerModel AddFragment 3",
                    "press GizmoModel get_NextGizmoCost",
                    "press BuyAmuletItem ButtonPressed",
                    "press GizmoModel get_NextGizmoCost",
                    "press BuyAmuletItem ButtonPressed",
                    "show NotificationsPanel",
                    "press GizmoListItem LevelUpButtonPressed",
                    "press GizmoModel get_OwnedGizmoCount",
                    "press PlayerModel get_Fragments",
                    "press GizmoListItem InfoButtonPressed",
                    "show GizmosModalPanel");

                string[] answers = TheStart.Answers(output);
                Assert.Equal(new[] { "ok: 1", "ok", "ok: 3" }, answers.Skip(1).Take(3).ToArray());
                Assert.Contains("NotificationsPanel/NotificationText: Not enough fragments", output);
                Assert.Equal(new[] { "ok: 1", "ok: 2" }, answers.Skip(6).Take(2).ToArray());
                Assert.Contains("AmuletModalPanelPrefab(Clone)/LevelValue: 1", output);
            }
        }

        // Equipment unlocks by itself at its player level or stage, not one before.
        [Theory]
        [InlineData("press PlayerModel UpgradePlayer 8", "press PlayerModel UpgradePlayer 1", 1)] // Cap: level 10
        [InlineData("press StageModel SetStageProgress 4 4 0 true", "press StageModel SetStageProgress 5 5 0 true", 2)] // Helmet: stage 5
        public void EquipmentUnlocksAtItsLevelOrStage(string justBefore, string reached, int headID)
        {
            using (TheStart start = new TheStart())
            {
                string isUnlocked = "press EquipmentModel IsUnlocked Head " + headID;
                string output = start.Run("press PlayerModel AddGold 1000000", justBefore, isUnlocked, reached, isUnlocked);

                string[] answers = TheStart.Answers(output);
                Assert.Equal("ok: False", answers[2]);
                Assert.Equal("ok: True", answers[4]);
            }
        }

        // An equipment panel refreshes its own group: after its UI is reset (as graduation does) its bonus title is still
        // the group's bonus, and a set's icon is updated on the set's item of the group (a game with four trails here).
        [Fact]
        public void EquipmentPanelRefreshesItsOwnGroup()
        {
            using (TheStart start = new TheStart())
            {
                JArray equipment = JArray.Parse((string)JObject.Parse(File.ReadAllText(start.TitleDataFile))["Equipment"]);
                foreach (JToken trail in equipment.Where(e => (string)e["CustomizationID"] == "Stars" || (string)e["CustomizationID"] == "Rainbow").ToList())
                    trail.Remove();
                start.SetTitleData("Equipment", equipment.ToString(Formatting.None));
                string output = start.Run(
                    "press PlayerModel AddGold 1000000",
                    "press PlayerModel UpgradePlayer 9", // the Cap, the Student set's hat
                    "wait 1",
                    "press MenuController ShowShopPanel",
                    "wait 1",
                    "press EquipmentPanel get_BonusValue",
                    "press EquipmentPanel ResetUI",
                    "press EquipmentPanel get_BonusValue",
                    "press MenuInstances EquipmentUpdateAllSetIcons Student");

                string[] answers = TheStart.Answers(output);
                Assert.NotEqual("ok: 0", answers[5]);
                Assert.Equal(answers[5], answers[7]);
                Assert.Equal("ok", answers[8]);
            }
        }

        // A shop item of a class the shop doesn't lay out (neither diamonds nor a pack) is left out, and the packs after it are shown.
        [Fact]
        public void ShopLeavesOutItemsOfOtherClasses()
        {
            using (TheStart start = new TheStart())
            {
                string folder = Path.Combine(start.Folder, "store");
                Directory.CreateDirectory(folder);
                JArray catalog = JArray.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(start.TitleDataFile), "Catalog.json")));
                catalog.Add(JObject.FromObject(new { ItemId = "no_ads", ItemClass = "Item", DisplayName = "No ads", Description = "", CustomData = "{\"ItemId\":\"no_ads\",\"Amount\":0}" }));
                File.WriteAllText(Path.Combine(folder, "Catalog.json"), catalog.ToString());
                File.Copy(start.TitleDataFile, Path.Combine(folder, "TitleData.json"));
                start.Settings["TAPHERO_TITLEDATA"] = Path.Combine(folder, "TitleData.json");
                string output = start.Run("wait 1", "press ShopPanel Show", "wait 1", "show ShopPanel");

                Assert.Contains("ShopButtonPrefab(Clone)/Title: 150 diamonds", output);
                Assert.Contains("ShopButtonPrefab(Clone)/Price: 5.99 USD", output);
                Assert.DoesNotContain("No ads", output);
            }
        }

        // Equipment that comes with graduations can't be bought; a diamond one the player can't afford offers the funding
        // modal, whose pack purchase answers unpaid: nothing is unlocked and no diamonds are given.
        [Fact]
        public void LockedEquipmentIsNotUnlockedWithoutPaying()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "press MenuInstances EquipmentTryToUnlock Head 3",
                    "press MenuInstances EquipmentTryToUnlock Head 4",
                    "show FundingModalPanel",
                    "press FundingModalPanel JustEnoughButtonPressed",
                    "wait 1",
                    "show FailedModalPanel",
                    "press EquipmentModel IsUnlocked Head 3",
                    "press EquipmentModel IsUnlocked Head 4",
                    "press PlayerModel get_Diamonds");

                Assert.Contains("FundingPanelPrefab(Clone)/Title: Not enough diamonds", output);
                Assert.Contains("FundingPanelPrefab(Clone)/EnoughValuePrice: 2.99 USD", output);
                Assert.Contains("FundingPanelPrefab(Clone)/EnoughValueText: 500 diamonds", output);
                Assert.Contains("[Store] purchase of diamonds_500 not paid", output);
                Assert.Contains("FailedModalPanelPrefab(Clone)/Title: Purchase failed", output);
                Assert.Equal(new[] { "ok: False", "ok: False", "ok: 0" }, TheStart.Answers(output).Skip(4).ToArray());
            }
        }

        // Below the first fragment stage a graduation still gives one fragment.
        [Fact]
        public void EarlyGraduationGivesOneFragment()
        {
            using (TheStart start = new TheStart())
            {
                string output = start.Run(
                    "press RebirthListItem RebirthPressed",
                    "show GraduationModalPanel",
                    "press GraduationModalPanel GraduateButtonPressed",
                    "wait 8",
                    "press PlayerModel get_Fragments");

                Assert.Contains("GraduationModalPanelPrefab(Clone)/TotalValue: 0", output);
                Assert.Equal("ok: 1", TheStart.Answers(output)[3]);
            }
        }
        #endregion
    }
}
