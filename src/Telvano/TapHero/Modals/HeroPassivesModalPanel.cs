/*
 * Builds a modal that shows one hero's avatar, level, DPS, story and a list of passive skills,
 * with an extra rebirth entry at the end. InitPanel runs once after creation. It fills the avatar,
 * formats level and DPS into strings, and creates one item from PassiveItemPrefab under Content
 * for each skill the hero has. Locked items show the level that unlocks them. It then subscribes
 * to language changes. UpdatePanel and UpdateLanguage rewrite only the name, the story and the
 * stored level and DPS strings. OnDestroy removes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Telvano.TapHero
{
	public class HeroPassivesModalPanel : ModalPanel {

		private string heroName;
		private string heroLevel;
		private string heroDPS;
		private string heroStory;
		/// <summary>
		/// Kept so that UpdatePanel can rebuild the localization keys for the name and story after
		/// a language change.
		/// </summary>
		private HeroID HeroID;

		public GameObject PassiveItemPrefab;

		public Image HeroAvatar;
		public Sprite RebornSprite;

		public MeshText HeroName;
		public MeshText Level;
		public MeshText DPS;
		public MeshText HeroStory;

		public Transform Content;

		protected override void OnDestroy()
		{
			LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
			base.OnDestroy ();

		}
		protected  virtual void HideAndDestroyPanel()
		{
			Destroy ();
		}

		/// <summary>
		/// Unity defers Destroy to the end of the frame, so the panel handed to closeButtonDelegate
		/// is still a live object when the delegate runs; the delegate is optional and is skipped
		/// when null.
		/// </summary>
		public void SmallClosePressed ()
		{
			this.HideAndDestroyPanel ();

			if (closeButtonDelegate != null)
				closeButtonDelegate (this);
		}

		//This delegate will be called when the close button is pressed
		public AlertModalPanel.CloseButtonDelegate closeButtonDelegate;

		public void InitPanel(HeroID heroID)
		{
			this.HeroID = heroID;

            // The icon cache is indexed by the hero ID value minus one, so a hero whose ID value
            // is 1 uses entry 0; the skill icons below use the same offset.
            HeroAvatar.sprite = IconsCache.Instance.Hero[(int)heroID - 1].Avatar;

            HeroInfo info = HeroesModel.Instance.AllHeroInfo[heroID];
            // Level and DPS are formatted once here, and UpdatePanel only copies them into the
            // labels, so they are not refreshed while the panel stays open.
            heroLevel = info.HeroLevel.ToString();
            heroDPS = Utils.ShowDoubleInShortString((double)info.CurrentDPS * GameVarsModel.UIMultiplier);

            for (int i = 0; i < info.HeroSkills.Count; ++i)
            {
                SkillInfo skillInfo = SkillModel.Instance.AllSkillInfo[info.HeroSkills[i]];
                var passiveObj = Instantiate(PassiveItemPrefab);
                // SetParent keeps the world scale by default, so the local scale is reset to one
                // to fit the layout under Content.
                passiveObj.transform.SetParent(Content);
                passiveObj.transform.localScale = Vector3.one;

                var passive = passiveObj.GetComponent<HeroPassiveItem>();
                // Skill icons are matched by position: the i-th entry of HeroSkills uses the i-th
                // SkillIcon of the hero.
                passive.Image.sprite = IconsCache.Instance.Hero[(int)info.HeroID - 1].SkillIcon[i];
                passive.SkillName.Text = skillInfo.GetLocalizedName();
                passive.Description.Text = skillInfo.GetDescription();
                LocalizationModel.Instance.LocalizeMeshText(passive.LevelLabel);
                if (skillInfo.IsUnlocked)
                {
                    passive.Locked.SetActive(false);
                    passive.LevelLabel.gameObject.SetActive(false);
                    passive.LevelValue.gameObject.SetActive(false);
                }
                else
                {
                    float levelValue = (int)skillInfo.RequiredLevel;
                    // Evolved heroes show the requirement shifted by 1000, so a required level of
                    // 50 reads 50 normally and 1050 once the hero has evolved.
                    passive.LevelValue.Text = (!info.IsEvolved()) ? levelValue.ToString() : (levelValue + 1000).ToString();
                    LocalizationModel.Instance.LocalizeMeshText(passive.UnLockText);
                }
            }

            //INSTANTIATE AND LOCALIZE PASSIVE REBORN 
            var rebornObj = Instantiate(PassiveItemPrefab);
            rebornObj.transform.SetParent(Content);
            rebornObj.transform.localScale = Vector3.one;

            var rebornPassive = rebornObj.GetComponent<HeroPassiveItem>();
            rebornPassive.Image.sprite = RebornSprite;
            rebornPassive.SkillName.Text = LocalizationModel.Instance.GetLocalizedString("ALLY_REBIRTH");
            rebornPassive.Description.Text = LocalizationModel.Instance.GetLocalizedString("ALLY_REBIRTH_DESCRIPTION");
            LocalizationModel.Instance.LocalizeMeshText(rebornPassive.LevelLabel);
            // The rebirth entry unlocks at hero level 1000: a hero at level 999 sees it locked
            // with 1000 shown, and at level 1000 the lock and level labels are hidden.
            if (info.HeroLevel < 1000)
            {
                rebornPassive.LevelValue.Text = "1000";
                LocalizationModel.Instance.LocalizeMeshText(rebornPassive.UnLockText);
            }
            else
            {
                rebornPassive.Locked.SetActive(false);
                rebornPassive.LevelLabel.gameObject.SetActive(false);
                rebornPassive.LevelValue.gameObject.SetActive(false);
            }

            // This subscription is undone in OnDestroy; calling InitPanel a second time would add
            // a second subscription and a second set of items.
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
            UpdateLanguage ();
		}

		protected override void UpdateLanguage()
		{
			UpdatePanel ();
		}

		public void UpdatePanel()
		{
            // Keys are built from the enum member's name in upper case plus a suffix, so a member
            // named Abc reads ABC_NAME and ABC_STORY.
            heroName = HeroID.ToString().ToUpper() + "_NAME";
            HeroName.Text = LocalizationModel.Instance.GetLocalizedString(heroName);

            heroStory = HeroID.ToString().ToUpper() + "_STORY";
            HeroStory.Text = LocalizationModel.Instance.GetLocalizedString(heroStory);
            Level.Text = heroLevel;
            DPS.Text = heroDPS;

        }

	}
}
