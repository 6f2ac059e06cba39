/*
 * Shows the player's profile: the name, the localized stat labels and formatted values read from
 * PlayerModel and AchievementsModel. Every refresh path ends in UpdatePanel, which rewrites the
 * labels first and then the values. InitPanel, a language change and a finished name change all
 * reach UpdatePanel through UpdateLanguage. The panel subscribes to LanguageChangedDelegate in
 * Start and unsubscribes in OnDestroy, so a destroyed panel is no longer refreshed. Closing
 * destroys the panel first and then runs closeButtonDelegate.
 */
using System;
using UnityEngine;

namespace Telvano.TapHero
{
    public class PlayerModalPanel : ModalPanel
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

        public Action closeButtonDelegate;

        protected override void Start()
        {
            base.Start();

            // A language change refreshes the values as well as the labels, because UpdateLanguage
            // calls the whole UpdatePanel.
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
        }

        protected override void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
            base.OnDestroy();
        }

        protected virtual void HideAndDestroyPanel()
        {
            Destroy();
        }

        public void SmallClosePressed()
        {
            HideAndDestroyPanel();
            // The null-conditional call lets closing work when no callback is assigned. The
            // callback runs after the panel has already been asked to destroy itself.
            closeButtonDelegate?.Invoke();
        }

        public void ChangeNamePressed()
        {
            // The completion callback reruns UpdateLanguage, so PlayerName is read again from
            // PlayerInfo once the name dialog finishes.
            Singleton<ModalPanelModel>.Instance.CreateChangeNameModalPanel(() => {
                UpdateLanguage();
            });
        }

        public void InitPanel()
        {
            UpdateLanguage();
        }

        protected override void UpdateLanguage()
        {
            UpdatePanel();
        }

        public void UpdatePanel()
        {
            UpdateLabels();
            UpdateValues();
        }

        public void UpdateLabels()
        {
            LocalizationModel localizationModel = Singleton<LocalizationModel>.Instance;
            // The name is player data, not a localization key, so it is written straight into the
            // text instead of going through LocalizeMeshText.
            PlayerName.UIText.text = Singleton<PlayerModel>.Instance.PlayerInfo.Name;
            localizationModel.LocalizeMeshText(CriticalTap);
            localizationModel.LocalizeMeshText(CriticalHitMultiplier);
            localizationModel.LocalizeMeshText(TotalGoldMultiplier);
            localizationModel.LocalizeMeshText(TotalGold);
            localizationModel.LocalizeMeshText(TotalHits);
            localizationModel.LocalizeMeshText(TotalEnemyKills);
            localizationModel.LocalizeMeshText(TotalBossKills);
            localizationModel.LocalizeMeshText(HighestLevel);
            localizationModel.LocalizeMeshText(TotalReborns);
            localizationModel.LocalizeMeshText(TimePlaying);
        }

        public void UpdateValues()
        {
            CriticalTapValue.Text = Utils.ShowDoubleInShortString((double)Singleton<PlayerModel>.Instance.PlayerInfo.CriticalChance);
            CriticalHitMultiplierValue.Text = Utils.DoubleToPercentageString((double)Singleton<PlayerModel>.Instance.PlayerInfo.CriticalDamageMultiplier);
            // The bonus is a fraction scaled to a whole percent, so 1.5 becomes "150 %". "F0"
            // drops the decimals by rounding.
            TotalGoldMultiplierValue.Text = (Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.GoldAll) * 100).ToString("F0") + " %";
            // Gold is multiplied by UIMultiplier before it is shortened, as the gold figures in
            // the stats panel are.
            TotalGoldValue.Text = Utils.ShowDoubleInShortString(Singleton<PlayerModel>.Instance.Gold * GameVarsModel.UIMultiplier);
            TotalHitsValue.Text = Utils.ShowDoubleInShortString(AchievementsModel.GetHits());
            TotalEnemyKillsValue.Text = Utils.ShowDoubleInShortString(AchievementsModel.GetKills());
            TotalBossKillsValue.Text = Utils.ShowDoubleInShortString(AchievementsModel.GetBossKills());
            HighestLevelValue.Text = Utils.ShowDoubleInShortString(AchievementsModel.GetHighestLevel());
            TotalRebornsValue.Text = Utils.ShowDoubleInShortString(AchievementsModel.GetGraduations());

            // PlayTime is treated as seconds. A value of 3725 becomes a TimeSpan of 1 h 2 min 5 s
            // before it is formatted.
            double playTimeSeconds = Singleton<PlayerModel>.Instance.PlayTime;
            TimePlayingValue.Text = Utils.ShowTimeSpan(TimeSpan.FromSeconds(playTimeSeconds), false);
        }
    }
}
