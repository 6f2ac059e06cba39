/*
 * Shows a graduation summary before a rebirth: the current stage, play time and a breakdown of
 * graduation fragments. InitPanel subscribes to language changes, localizes the labels, fills the
 * values and then hides the weapons and starting-stage areas. The graduate button destroys the
 * panel, invokes the optional delegate and then always calls GameController.Rebirth, while the
 * close button only destroys the panel.
 */
using System;
using UnityEngine;

namespace Telvano.TapHero
{
    public class GraduationModalPanel : ModalPanel
    {
        public delegate void GraduateButtonDelegate(ModalPanel modalPanel);
        public GraduateButtonDelegate graduateButtonDelegate;
        
        public MeshText Title;
        public MeshText Description;
        public MeshText TotalStagesLabel;
        public MeshText TotalStages;
        public MeshText TimePlayedLabel;
        public MeshText TimePlayed;

        public MeshText RewardsLabel;
        public MeshText StagesLabel;
        public MeshText AlliesLabel;
        public MeshText BonusLabel;
        public MeshText TotalLabel;
        public MeshText StagesValue;
        public MeshText AlliesValue;
        public MeshText BonusValue;
        public MeshText TotalValue;

        public MeshText WeaponsLabel;
        public MeshText Weapons;
        public MeshText StartingStageLabel;
        public MeshText StartingStage;

        public MeshText GraduateButtonLabel;

        public GameObject StartingStageArea;
        public GameObject WeaponsArea;
        

        public void InitPanel()
        {
            LocalizationModel.LanguageChangedDelegate += this.UpdateLanguage;

            // The labels are localized while both optional areas are still active, so their labels
            // get text once before the areas are hidden below.
            this.UpdateLanguage();
            this.UpdateInfo();

            this.StartingStageArea.SetActive(false);
            this.WeaponsArea.SetActive(false);
        }

        public void GraduateButtonPressed()
        {
            SoundModel.Instance.Play(SoundEnum.Button);
            Destroy();
            if (graduateButtonDelegate != null)
            {
                this.graduateButtonDelegate(this);
            }
            // Rebirth runs whether or not a delegate is set.
            GameController.Instance.Rebirth();
        }

        public void ClosePressed()
        {
            SoundModel.Instance.Play(SoundEnum.Button);
            this.Destroy();
        }

        private void UpdateInfo()
        {
            this.TotalStages.Text = StageModel.Instance.CurrentStage.ToString();
            double totalGraduationFragmentFinal = GameModel.Instance.GeGraduationFragmentCount();
            double alliesLevelGraduationFragment = GameModel.Instance.GetAlliesLevelGraduationFragments();
            double unlockedStageGraduationFragment = GameModel.Instance.GetUnlockedStageGraduationFragments();

            // Splits the allies' fragments into a base and a rounded-up bonus whose sum equals the
            // allies' total. Example: 101 fragments with a 0.5 stat bonus gives 101 / 1.5 = 67.33,
            // a bonus of ceil(33.67) = 34, and a base of 101 - 34 = 67.
            double alliesReward = alliesLevelGraduationFragment / (1 + PlayerModel.Instance.GetStatBonus(BonusType.GraduationFragment));

            var ceilBonus = Math.Ceiling(alliesLevelGraduationFragment - alliesReward);
            alliesReward = alliesLevelGraduationFragment - ceilBonus;

            this.StagesValue.Text = Utils.ShowDoubleInShortString(unlockedStageGraduationFragment);
            this.AlliesValue.Text = "+ " + Utils.ShowDoubleInShortString(alliesReward);
            this.BonusValue.Text = "+ " + Utils.ShowDoubleInShortString(ceilBonus);
            // The total comes from GeGraduationFragmentCount directly, not from adding up the
            // values shown above it.
            this.TotalValue.Text = Utils.ShowDoubleInShortString(totalGraduationFragmentFinal);

            // These are fixed texts; their areas are deactivated in InitPanel.
            this.Weapons.Text = "1";
            this.StartingStage.Text = "100";

            // PlayTime is treated as a number of seconds.
            double totalPlayTimeSec = PlayerModel.Instance.PlayTime;

            this.TimePlayed.Text = Utils.ShowTimeSpan(TimeSpan.FromSeconds(totalPlayTimeSec), false);
        }

        protected override void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= this.UpdateLanguage;

            base.OnDestroy();
        }

        protected override void UpdateLanguage()
        {
            LocalizationModel.Instance.LocalizeMeshText(this.Title);
            LocalizationModel.Instance.LocalizeMeshText(this.Description);
            LocalizationModel.Instance.LocalizeMeshText(this.TotalStagesLabel);
            LocalizationModel.Instance.LocalizeMeshText(this.TimePlayedLabel);

            LocalizationModel.Instance.LocalizeMeshText(this.RewardsLabel);
            LocalizationModel.Instance.LocalizeMeshText(this.StagesLabel);
            LocalizationModel.Instance.LocalizeMeshText(this.AlliesLabel);
            LocalizationModel.Instance.LocalizeMeshText(this.BonusLabel);
            LocalizationModel.Instance.LocalizeMeshText(this.TotalLabel);

            LocalizationModel.Instance.LocalizeMeshText(this.GraduateButtonLabel);

            // While an area is inactive, its label is not re-localized on a language change.
            if (this.WeaponsArea.activeSelf)
            {
                LocalizationModel.Instance.LocalizeMeshText(this.WeaponsLabel);
            }

            if (this.StartingStageArea.activeSelf)
            {
                LocalizationModel.Instance.LocalizeMeshText(this.StartingStageLabel);
            }
        }
    }
}
