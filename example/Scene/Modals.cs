using System;
using UnityEngine;

namespace Example
{
    public partial class TapHeroStart
    {
        // ModalPanelModel's prefab fields and the ModalPanel each Create... method takes from it.
        private static readonly string[,] s_modalPrefabs =
        {
            { "ActiveSkillPrefab", "ActiveSkillModalPanel" },
            { "AgreementModalPanelPrefab", "AgreementModalPanel" },
            { "AmuletModalPanelPrefab", "GizmosModalPanel" },
            { "CalificationModalPanelPrefab", "CalificationModalPanel" },
            { "ChangeNameModalPanelPrefab", "ChangeNameModalPanel" },
            { "ConfirmPurchasePanelPrefab", "ConfirmPurchaseModalPanel" },
            { "ConnectionLostModalPanelPrefab", "ConnectionLostModalPanel" },
            { "ConnectionRetryModelPanelPrefab", "ConnectionRetryModalPanel" },
            { "EquipmentConfirmationPrefab", "AlertModalPanel" },
            { "FailedModalPanelPrefab", "FailedModalPanel" },
            { "FragmentExplanationModalPanelPrefab", "FragmentExplanationModalPanel" },
            { "FundingPanelPrefab", "FundingModalPanel" },
            { "GizmoPresentationModalPanelPrefab", "GizmoPresentationModalPanel" },
            { "GraduationModalPanelPrefab", "GraduationModalPanel" },
            { "HeroPassivesPrefab", "HeroPassivesModalPanel" },
            { "LossFightBossPanelPrefab", "LossFightBossPanel" },
            { "MaintenanceModalPanelPrefab", "MaintenanceModalPanel" },
            { "OfflineGoldVideoRewardModalPanelprefab", "OfflineGoldVideoRewardModalPanel" },
            { "PlayerModalPanelPrefab", "PlayerModalPanel" },
            { "RankingModalPanelPrefab", "RankingModalPanel" },
            { "StatsModalPanelPrefab", "StatsModalPanel" },
            { "SuccessIAPModalPanelPrefab", "SuccessIAPModalPanel" },
            { "SupportModalPanelPrefab", "SupportModalPanel" },
            { "WatchVideoModalPanelPrefab", "WatchVideoModalPanel" },
        };

        // What the modals instantiate: modal type, prefab field, the item's components.
        private static readonly string[,] s_modalItems =
        {
            { "CalificationModalPanel", "StarPrefab", "CalificationStar", "Image" },
            { "HeroPassivesModalPanel", "PassiveItemPrefab", "HeroPassiveItem", null },
            { "RankingModalPanel", "RankingItemPrefab", "RankingItem", null },
            { "SuccessIAPModalPanel", "IAPDiamondsItemPrefab", "IAPItemUI", null },
        };

        // The labels a modal localizes from the key its prefab gives them: modal type, label field, key.
        private static readonly string[,] s_modalLabels =
        {
            { "AgreementModalPanel", "Title", "AGREEMENT_TITLE" },
            { "AgreementModalPanel", "Description", "AGREEMENT_DESCRIPTION" },
            { "AgreementModalPanel", "Url", "AGREEMENT_URL" },
            { "AgreementModalPanel", "Ok", "OK" },
            { "CalificationModalPanel", "TitleText", "RATE_TITLE" },
            { "CalificationModalPanel", "DescriptionText", "RATE_DESCRIPTION" },
            { "CalificationModalPanel", "VoteText", "RATE_VOTE" },
            { "CalificationModalPanel", "VoteLaterText", "RATE_LATER" },
            { "CalificationModalPanel", "NoVoteText", "RATE_NO" },
            { "SupportModalPanel", "TitleText", "SUPPORT_TITLE" },
            { "SupportModalPanel", "DescriptionText", "SUPPORT_DESCRIPTION" },
            { "SupportModalPanel", "PlaceHolderText", "SUPPORT_PLACEHOLDER" },
            { "SupportModalPanel", "ButtonText", "SEND" },
            { "MaintenanceModalPanel", "Title", "MAINTENANCE_TITLE" },
            { "MaintenanceModalPanel", "Quit", "QUIT" },
            { "ChangeNameModalPanel", "ChangeNameTitle", "CHANGE_NAME_TITLE" },
            { "ChangeNameModalPanel", "EnterText", "CHANGE_NAME_ENTER" },
            { "LossFightBossPanel", "Title", "LOSS_BOSS_TITLE" },
            { "LossFightBossPanel", "Description", "LOSS_BOSS_DESCRIPTION" },
            { "LossFightBossPanel", "OkLabel", "OK" },
            { "GraduationModalPanel", "Title", "GRADUATION" },
            { "GraduationModalPanel", "Description", "GRADUATION_DESCRIPTION" },
            { "GraduationModalPanel", "TotalStagesLabel", "GRADUATION_STAGE" },
            { "GraduationModalPanel", "TimePlayedLabel", "STATS_TIME_PLAYING" },
            { "GraduationModalPanel", "RewardsLabel", "GRADUATION_REWARDS" },
            { "GraduationModalPanel", "StagesLabel", "GRADUATION_STAGES" },
            { "GraduationModalPanel", "AlliesLabel", "GRADUATION_ALLIES" },
            { "GraduationModalPanel", "BonusLabel", "GRADUATION_BONUS" },
            { "GraduationModalPanel", "TotalLabel", "GRADUATION_TOTAL" },
            { "GraduationModalPanel", "WeaponsLabel", "GRADUATION_WEAPONS" },
            { "GraduationModalPanel", "StartingStageLabel", "GRADUATION_STARTING_STAGE" },
            { "GraduationModalPanel", "GraduateButtonLabel", "GRADUATE" },
            { "RankingModalPanel", "Ranking", "RANKING" },
            { "RankingModalPanel", "WorldOff", "RANKING_WORLD" },
            { "RankingModalPanel", "WorldOn", "RANKING_WORLD" },
            { "RankingModalPanel", "LocalOff", "RANKING_LOCAL" },
            { "RankingModalPanel", "LocalOn", "RANKING_LOCAL" },
            { "RankingModalPanel", "WorldTemporal", "RANKING_WORLD_TEMPORAL" },
            { "RankingModalPanel", "GoToTop", "RANKING_GO_TO_TOP" },
        };

        // Types the game instantiates from prefabs rather than finds in the scene: ModalPanel and its subclasses.
        private static bool IsPrefabType(Type t)
        {
            for (Type b = t; b != null; b = b.BaseType)
                if (b.Name == "ModalPanel")
                    return true;
            return false;
        }

        private void WireModals()
        {
            Component model = SceneObject("ModalPanelModel");
            for (int i = 0; i < s_modalPrefabs.GetLength(0); i++)
                Prefab(model, s_modalPrefabs[i, 0], s_modalPrefabs[i, 1]);

            for (int i = 0; i < s_modalItems.GetLength(0); i++)
            {
                GameObject modal = (GameObject)GetField(model, ModalPrefabField(s_modalItems[i, 0]));
                Component panel = modal.GetComponent(GameType(s_modalItems[i, 0]));
                GameObject item = Prefab(panel, s_modalItems[i, 1], s_modalItems[i, 2]);
                if (s_modalItems[i, 3] != null)
                    item.AddComponent(GameType(s_modalItems[i, 3]));
            }

            // A stats row shows its "Description" and its "Value".
            Component stats = ((GameObject)GetField(model, "StatsModalPanelPrefab")).GetComponent(GameType("StatsModalPanel"));
            foreach (string field in new[] { "StatItemCategory", "StatItemValue" })
            {
                GameObject row = Prefab(stats, field);
                ChildOf(row, "Description", "MeshText");
                ChildOf(row, "Value", "MeshText");
            }

            for (int i = 0; i < s_modalLabels.GetLength(0); i++)
            {
                GameObject modal = (GameObject)GetField(model, ModalPrefabField(s_modalLabels[i, 0]));
                Set(GetField(modal.GetComponent(GameType(s_modalLabels[i, 0])), s_modalLabels[i, 1]), "Localization", s_modalLabels[i, 2]);
            }

            WireRewards();
            WireMail();

            // The update-game panel belongs to the loader's screen, hidden until the version check asks for it.
            Component update = SceneObject("UpdateGameModalPanel");
            update.gameObject.SetActive(false);
            Set(UnityEngine.Object.FindObjectOfType(GameType("Loader")), "UpdateGamePanel", update.gameObject);
        }

        // The reward that pops up on the stage (gold bonus): its logic, and the tap area the player touches to claim it.
        // The tap area is made in the scene being built (its empty references are filled at the build's end) and set up
        // before it joins the prefab, so it gets no blank collider or reward logic of its own.
        private void WireRewards()
        {
            GameObject reward = Prefab(SceneObject("RewardController"), "RewardPrefab", "RewardLogic");
            GameObject tapArea = new GameObject("TapArea", typeof(BoxCollider), GameType("RewardTapArea"));
            Component area = tapArea.GetComponent(GameType("RewardTapArea"));
            Set(area, "TouchCollider", tapArea.GetComponent<BoxCollider>());
            Set(area, "rewardLogic", reward.GetComponent(GameType("RewardLogic")));
            tapArea.transform.SetParent(reward.transform, false);
        }

        private static string ModalPrefabField(string modalType)
        {
            for (int i = 0; i < s_modalPrefabs.GetLength(0); i++)
                if (s_modalPrefabs[i, 1] == modalType)
                    return s_modalPrefabs[i, 0];
            throw new ArgumentException(modalType);
        }
    }
}
