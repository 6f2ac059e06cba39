/*
 * Shows a read-only panel of player statistics: localized labels beside value texts read from the
 * player and achievement models. Labels and the name are refreshed when the game finishes loading,
 * when the language changes and after the change-name dialog callback. Values are refreshed by a
 * repeating coroutine that runs only while the panel is enabled. OnDestroy removes the two
 * delegate subscriptions added in Start.
 */
using UnityEngine;
using TMPro;

namespace Telvano.TapHero
{
    public class PlayerStats : Singleton<PlayerStats>
    {
        public MeshText PlayerName;
        public MeshText CriticalTap;
        public MeshText CriticalHitMultiplier;
        public MeshText TotalGoldMultiplier;
        public MeshText TotalGold;
        public MeshText TotalHits;
        public MeshText TotalEnemyKills;
        public MeshText TotalBossKills;
        public MeshText HighestLevel;
        public MeshText TotalReborns;
        public MeshText TimePlaying;
        public MeshText CriticalTapValue;
        public MeshText CriticalHitMultiplierValue;
        public MeshText TotalGoldMultiplierValue;
        public MeshText TotalGoldValue;
        public MeshText TotalHitsValue;
        public MeshText TotalEnemyKillsValue;
        public MeshText TotalBossKillsValue;
        public MeshText HighestLevelValue;
        public MeshText TotalRebornsValue;
        public MeshText TimePlayingValue;

        /// <summary>
        /// Seconds between value refreshes while the panel is enabled.
        /// </summary>
        public float RefreshTime = 0.5f;

        void Start()
        {
            Singleton<PlayerStats>.m_instance = this;
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
            GameController.GameLoadedDelegate += InitPanel;
        }

        protected void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
            GameController.GameLoadedDelegate -= InitPanel;
        }

        private void OnEnable()
        {
            // Refreshing reads PlayerInfo, so the loop is not started before player data exists;
            // if the panel was enabled earlier, the loop starts only on a later enable.
            if (PlayerModel.Instance.PlayerInfo != null)
            {
                StartCoroutine(RefreshValues());
            }
        }

        private void OnDisable()
        {
            // Ends the refresh chain while the panel is hidden; OnEnable starts a fresh one.
            StopAllCoroutines();
        }

        public void ChangeNamePressed()
        {
            // The callback re-runs UpdateLanguage, which ends in UpdateName, so a changed name is
            // shown.
            ModalPanelModel.Instance.CreateChangeNameModalPanel(() =>
            {
                UpdateLanguage();
            });
        }

        public void InitPanel()
        {
            UpdateLanguage();
        }

        protected void UpdateLanguage()
        {
            UpdateLabels();
        }

        public void UpdateLabels()
        {
            var locModel = LocalizationModel.Instance;

            locModel.LocalizeMeshText(CriticalTap);
            locModel.LocalizeMeshText(CriticalHitMultiplier);
            locModel.LocalizeMeshText(TotalGoldMultiplier);
            locModel.LocalizeMeshText(TotalGold);
            locModel.LocalizeMeshText(TotalHits);
            locModel.LocalizeMeshText(TotalEnemyKills);
            locModel.LocalizeMeshText(TotalBossKills);
            locModel.LocalizeMeshText(HighestLevel);
            locModel.LocalizeMeshText(TotalReborns);
            locModel.LocalizeMeshText(TimePlaying);

            UpdateName();
        }

        public void UpdateName()
        {
            // The name is player data rather than a localization key, so it is written straight to
            // the UI text instead of going through LocalizeMeshText.
            PlayerName.UIText.text = PlayerModel.Instance.PlayerInfo.Name;
        }

        public void UpdateValues()
        {
            CriticalTapValue.Text = Utils.ShowDoubleInShortString(PlayerModel.Instance.PlayerInfo.CriticalChance);
            CriticalHitMultiplierValue.Text = Utils.DoubleToPercentageString(PlayerModel.Instance.PlayerInfo.CriticalDamageMultiplier);
            // The gold bonus is scaled by 100 and shown with no decimals; for example, a bonus of
            // 1.25 becomes 125 %.
            TotalGoldMultiplierValue.Text = (PlayerModel.Instance.GetStatBonus(BonusType.GoldAll) * 100f).ToString("F0") + " %";

            TotalGoldValue.Text = Utils.ShowDoubleInShortString(PlayerModel.Instance.Gold);

            TotalHitsValue.Text = Utils.ShowDoubleInShortString(AchievementsModel.GetHits());
            TotalEnemyKillsValue.Text = Utils.ShowDoubleInShortString(AchievementsModel.GetKills());
            TotalBossKillsValue.Text = Utils.ShowDoubleInShortString(AchievementsModel.GetBossKills());
            HighestLevelValue.Text = Utils.ShowDoubleInShortString(AchievementsModel.GetHighestLevel());
            TotalRebornsValue.Text = Utils.ShowDoubleInShortString(AchievementsModel.GetGraduations());

            double timePlayed = PlayerModel.Instance.PlayTime;
            // PlayTime is read as seconds; for example, 3725 becomes a span of 1 hour, 2 minutes
            // and 5 seconds before formatting.
            TimePlayingValue.Text = Utils.ShowTimeSpan(System.TimeSpan.FromSeconds(timePlayed), false);
        }

        private System.Collections.IEnumerator RefreshValues()
        {
            UpdateValues();
            yield return new WaitForSeconds(RefreshTime);
            // Each pass starts a new coroutine for the next one instead of looping, and
            // StopAllCoroutines in OnDisable ends that chain.
            StartCoroutine(RefreshValues());
        }
    }
}
