/*
 * A modal showing one active skill's icon, level, name, description, duration and cooldown.
 * InitPanel must run first: it loads the ActiveSkillInfo that every other method reads, subscribes
 * to language changes and fills the texts. After that, Update refreshes the recharge countdown and
 * the availability labels every frame. OnDestroy removes the language subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

namespace Telvano.TapHero
{
	public class ActiveSkillModalPanel : ModalPanel
	{
		public Image SkillImage = null;
		public MeshText SkillName = null;
        public MeshText LevelLabel = null;
        public MeshText LevelValue = null;
		public MeshText SkillDescription = null;
		public MeshText Duration = null;
		public MeshText Recharge = null;
		public MeshText Available = null;
		public MeshText Locked = null;
        public MeshText InUse = null;
		
		private string skillName;
		private ActiveSkillInfo skillInfo;

		public AlertModalPanel.CloseButtonDelegate closeButtonDelegate = null;

        protected override void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
            base.OnDestroy();
        }

        protected virtual void HideAndDestroyPanel()
		{
			Destroy();
		}

		/// <summary>
		/// Destruction is requested before the optional callback runs, and the callback receives
		/// this panel.
		/// </summary>
		public void SmallClosePressed()
		{
			HideAndDestroyPanel();
			if (closeButtonDelegate == null) { return; }
			closeButtonDelegate(this);
		}

		public void InitPanel(int skillID)
		{
            // The explicit cast throws InvalidCastException if the entry for skillID is not an
            // ActiveSkillInfo.
            skillInfo = (ActiveSkillInfo) Singleton<SkillModel>.Instance.AllSkillInfo[skillID];
			
			SkillImage.sprite = Singleton<IconsCache>.Instance.PlayerBoy.SkillIcon[skillInfo.GetIconID()];

            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
            UpdateLanguage();
        }

        protected override void UpdateLanguage()
        {
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(LevelLabel);

            UpdatePanel();            
        }

		public void UpdatePanel()
		{		
			LocalizationModel lm = Singleton<LocalizationModel>.Instance;
            LevelLabel.Text = lm.GetLocalizedString("LEVEL");
            LevelValue.Text = skillInfo.SkillLevel.ToString();
            SkillName.Text = skillInfo.GetLocalizedName();
            SkillDescription.Text = skillInfo.GetDescription();
            lm.LocalizeMeshText(Available);
            lm.LocalizeMeshText(Locked);
            lm.LocalizeMeshText(InUse);

			// Example: an active time of 30.7 becomes "30", which is placed into the localized
			// SKILL_DURATION format string.
			string duration = Math.Floor(skillInfo.GetActiveTime()).ToString();
			Duration.Text = string.Format(Singleton<LocalizationModel>.Instance.GetLocalizedString("SKILL_DURATION"), duration);

			UpdateRefreshTime();
		}

		void Update()
		{
			UpdateRefreshTime();
		}

		private void UpdateRefreshTime()
		{
			// The int cast truncates: 12.9 s of cooldown left shows as 12.
			Recharge.Text = string.Format(Singleton<LocalizationModel>.Instance.GetLocalizedString("SKILL_RECHARGE"), (int)skillInfo.GetCooldownLeft());

			UpdateSkillAvailabilityText();
		}

		private void UpdateSkillAvailabilityText()
		{
            // Exactly one of the four labels is visible. Locked shows when the skill is locked.
            // InUse shows when it is unlocked and running. Available shows when it is unlocked,
            // idle and NegativeCoolDown is true. Recharge shows in every other case.
            Locked.gameObject.SetActive(!skillInfo.IsUnlocked);
			InUse.gameObject.SetActive(skillInfo.IsUnlocked && skillInfo.IsSkillActivated());
			Available.gameObject.SetActive(skillInfo.IsUnlocked && 
                !skillInfo.IsSkillActivated() && skillInfo.NegativeCoolDown());
			Recharge.gameObject.SetActive(skillInfo.IsUnlocked && 
                !skillInfo.IsSkillActivated() && !skillInfo.NegativeCoolDown());
		}
	}
}
