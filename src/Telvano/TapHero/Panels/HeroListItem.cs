/*
 * One row in the hero list. It shows a hero's avatar, name, level, DPS, skill icons and a purchase
 * button, and decides what the button buys next: hire, skill unlock, a level-up by a multiplier,
 * or graduation at the evolve level. InitializeHeroListItem must be called first. It loads the
 * sprites and texts and ends in RefreshHeroListItem, which recomputes labels, cost and button
 * state from the HeroesModel entry. nextUnlockCost is the shared state: the refresh methods set
 * it, RefreshButtonStatus compares gold against it, and HandleButtonUp refuses a purchase below
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class HeroListItem : MonoBehaviour
    {
        /// <summary>
        /// Requested levels per purchase. 1, 10 and 100 have their own cost paths, and any other
        /// value uses the affordable-levels path when MultiplyIsMax is set.
        /// </summary>
        public int MultiplyFactor;
        /// <summary>
        /// Levels the next press actually buys, as worked out by RefreshButtonPriceFactored. It
        /// falls to 1 for unhired heroes, at the evolve step, or when max mode can afford no level.
        /// </summary>
        int m_multiplyFactorApplicable;
        public bool MultiplyIsMax;

        public HeroID HeroID { get; private set; }
        public bool HasNewIcon { get; private set; }

        public Image heroAvatar;
        public MeshText heroName;
        public MeshText heroLevel;
        public MeshText heroLevelLabel;
        public MeshText damageLabel;
        public MeshText damageAmount;
        public MeshText upgradeCost;
        public MeshText levelUpLabel;
        public MeshText levelUpDescription;
        public Animator animator;
        public Button Button;
        public Transform SkillsContainer;
        public GameObject[] Skills;
        public MeshText NextSkillUnlockLabel;

        public GameObject NewIcon;

        /// <summary>
        /// Gold needed for what the button currently buys: the next level, a multi-level batch, a
        /// skill, or the hire.
        /// </summary>
        protected double nextUnlockCost;

        /// <summary>
        /// Index into the hero's skill list for the next-unlock label; set to 7 once every skill is
        /// unlocked, which stops UpdateLanguage writing that label.
        /// </summary>
        int m_nextSkillID = 0;

        protected bool heroWasEverPurchasable = false;
        /// <summary>
        /// Guards Start so the language subscription happens once, whether Unity or
        /// InitializeHeroListItem calls Start first.
        /// </summary>
        protected bool startCalled = false;
        /// <summary>
        /// Last badge state sent to the alerts panel, so the panel is told only about changes.
        /// </summary>
        bool m_NewIconState = false;

        private void Awake()
        {
            m_NewIconState = false;
            // Clears this row's alert at creation to match m_NewIconState.
            UIAlertAlliesPanel.Instance.SetAllyAlert(NewIcon, false);
        }

        protected virtual void Start()
        {
            if (startCalled) return;
            startCalled = true;

            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
        }

        void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
        }

        void UpdateLanguage()
        {
            LocalizationModel localization = LocalizationModel.Instance;
            damageLabel.Text = localization.GetLocalizedString(damageLabel.Localization);
            heroLevelLabel.Text = localization.GetLocalizedString(heroLevelLabel.Localization);
            heroName.Text = GetHeroLocalizedName();
            // Below 7 the label shows the required level of skill m_nextSkillID, offset by 1000
            // once the hero has evolved; e.g. a required level of 25 on an evolved hero shows
            // 1025.
            if(m_nextSkillID < 7)
            {
                HeroInfo heroInfo = HeroesModel.Instance.AllHeroInfo[HeroID];
                                
                if(SkillModel.Instance.AllSkillInfo != null)
                {
                    int level = (int)SkillModel.Instance.AllSkillInfo[heroInfo.HeroSkills[m_nextSkillID]].RequiredLevel;
                    if (heroInfo.IsEvolved())
                        level += 1000;

                    NextSkillUnlockLabel.Text = LocalizationModel.Instance.GetLocalizedString("LEVEL_SHORT") + "\n" + level.ToString();
                }
                
            }
            else
                NextSkillUnlockLabel.Text = string.Empty;
            RefreshHeroListItem(HeroesModel.Instance.AllHeroInfo[HeroID]);
        }

        public void InitializeHeroListItem(HeroID heroID)
        {
            // Runs Start itself if the item is initialized before Unity has called it.
            if (!startCalled) Start();
            MultiplyFactor = 1;
            MultiplyIsMax = false;

            HeroID = heroID;
            // Hero IDs are 1-based against the 0-based icon cache, so hero 1 uses entry 0.
            heroAvatar.sprite = IconsCache.Instance.Hero[(int)heroID - 1].Avatar;
            HeroInfo heroInfo = HeroesModel.Instance.AllHeroInfo[HeroID];
            // Each skill icon starts hidden and UpdateHeroSkills shows the unlocked ones; Skills
            // needs at least as many slots as the hero has skills.
            for (int i = 0; i < heroInfo.HeroSkills.Count; i++)
            {
                Skills[i].GetComponent<Image>().sprite = IconsCache.Instance.Hero[(int)heroInfo.HeroID - 1].SkillIcon[i];
                Skills[i].SetActive(false);
            }
            UpdateHeroSkills();

            // UpdateLanguage ends with RefreshHeroListItem, which completes the first refresh.
            UpdateLanguage();
        }

        public string GetHeroLocalizedName()
        {
            // The key is the upper-cased enum name followed by "_NAME".
            return LocalizationModel.Instance.GetLocalizedString(HeroID.ToString().ToUpper() + "_NAME");
        }

        public void RefreshHeroListItem(HeroInfo heroInfo)
        {
            // Rejects data for another hero and logs an error, so a mismatched call cannot
            // overwrite this row.
            if (heroInfo.HeroID != HeroID)
            {
                Debug.LogError("¿WHAT?");
                return;
            }

            damageAmount.Text = string.Empty + Utils.ShowDoubleInShortString(heroInfo.CurrentDPS * GameVarsModel.UIMultiplier);
            heroLevel.Text = heroInfo.HeroLevel.ToString() + string.Empty;

            // Hired heroes take their price and texts from RefreshButtonPriceFactored. Unhired
            // ones show the hire text, first-level DPS and cost, and a gray avatar.
            if (heroInfo.IsUnlocked())
            {
                RefreshButtonPriceFactored(heroInfo);
                heroAvatar.color = Color.white;
            }
            else
            {
                nextUnlockCost = heroInfo.NextUpgradeCost;

                if (PlayerModel.Instance.Gold >= nextUnlockCost)
                {
                    ChangeButtonToHire();
                }

                //Unlock
                levelUpLabel.Text = LocalizationModel.Instance.GetLocalizedString("HIRE");
                levelUpDescription.Text = Utils.ShowDoubleInShortString(heroInfo.NextLevelDPSDiff
                        * GameVarsModel.UIMultiplier) + " DPS";

                upgradeCost.Text = string.Empty + Utils.ShowDoubleInShortString(heroInfo.NextUpgradeCost
                        * GameVarsModel.UIMultiplier);

                heroAvatar.color = Color.gray;
            }

            // Dead heroes and heroes one level short of evolving skip this block and keep whatever
            // button state the earlier steps set.
            if ((heroInfo.IsDead == false) && (heroInfo.HeroLevel != GameVarsModel.AllyEvolveLevel - 1))
            {
                //check to see if enough gold
                if (PlayerModel.Instance.Gold >= nextUnlockCost)
                {
                    if(HeroesModel.Instance.AllHeroInfo[HeroID].HeroLevel == 0)
                    {
                        ChangeButtonToHire();
                    }
                    else if(heroInfo.NextToBeBoughtSkill != null)
                    {
                        ChangeButtonToSkill();
                    }
                    else
                    {
                        ChangeButtonToLevelUp();
                    }
                }
                else
                {
                    ChangeButtonToInactive();
                }
            }

            UpdateHeroSkills();

            // The "new" badge marks a hero that is not hired yet but is now affordable.
            if (heroInfo.HeroLevel == 0 && PlayerModel.Instance.Gold >= heroInfo.NextUpgradeCost)
            {
                ShowNewIcon(true);
            }
            else
            {
                ShowNewIcon(false);
            }
        }

        /// <summary>
        /// Works out the cost and labels of the next purchase and stores the cost in
        /// nextUnlockCost; with no argument it reads the hero's current info.
        /// </summary>
        public void RefreshButtonPriceFactored(HeroInfo heroInfo = null)
        {
            if (heroInfo == null)
            {
                heroInfo = HeroesModel.Instance.AllHeroInfo[HeroID];
            }

            nextUnlockCost = heroInfo.NextUpgradeCost;

            levelUpLabel.gameObject.SetActive(true);
            levelUpDescription.gameObject.SetActive(true);

            var nextToBeBoughtSkill = heroInfo.NextToBeBoughtSkill;
            // A pending skill comes before levels, so the multiplier is ignored and the cost is
            // the skill price.
            if (nextToBeBoughtSkill != null)
            {
                //Skill
                levelUpLabel.Text = LocalizationModel.Instance.GetLocalizedString("UPGRADE_BUTTON_UNLOCK_SKILL");
                levelUpDescription.Text = nextToBeBoughtSkill.GetLocalizedName();

                upgradeCost.Text = string.Empty + Utils.ShowDoubleInShortString(heroInfo.NextToBeBoughtSkillCost * GameVarsModel.UIMultiplier);
                nextUnlockCost = heroInfo.NextToBeBoughtSkillCost;
            }
            else
            {
                //Level
                if(heroInfo.HeroLevel == GameVarsModel.AllyEvolveLevel - 1)
                {
                    levelUpLabel.Text = LocalizationModel.Instance.GetLocalizedString("GRADUATE_ALLY");
                    m_multiplyFactorApplicable = 1;
                    levelUpDescription.Text = string.Empty;

                    //check to see if enough gold
                    if (PlayerModel.Instance.Gold >= nextUnlockCost)
                    {
                        ChangeButtonToEvolve();
                    }
                    else if (HeroesModel.Instance.AllHeroInfo[HeroID].HeroLevel == 0)
                    {
                        ChangeButtonToHire();
                    }
                    else
                    {
                        ChangeButtonToInactive();
                    }
                }
                else
                {
                    double playerGold = PlayerModel.Instance.Gold;
                    double cost = 0;
                    double dpsInc = 0;
                    m_multiplyFactorApplicable = MultiplyFactor;

                    if (heroInfo.IsUnlocked())
                    {
                        if(MultiplyFactor == 1)
                        {
                            cost = heroInfo.NextUpgradeCost;
                            dpsInc = heroInfo.NextLevelDPSDiff;
                        }
                        else if (MultiplyFactor == 10)
                        {
                            cost = heroInfo.GetUpgradeCostByMultiLevels(10);
                            dpsInc = heroInfo.Next10LevelDPSDiff;
                        }
                        else if (MultiplyFactor == 100)
                        {
                            cost = heroInfo.GetUpgradeCostByMultiLevels(100);
                            dpsInc = heroInfo.Next100LevelDPSDiff;
                        }
                        else if (MultiplyIsMax)
                        {
                            // Max mode buys as many levels as current gold covers; e.g. if gold
                            // covers 37 levels the label ends in " X 37" and the cost is the
                            // 37-level total.
                            m_multiplyFactorApplicable = heroInfo.GetNumLevelsToUnlockByGivenGoldAmount((int)heroInfo.HeroLevel, playerGold);
                            if(m_multiplyFactorApplicable > 0)
                            {
                                cost = heroInfo.GetUpgradeCostByMultiLevels(m_multiplyFactorApplicable);
                                dpsInc = heroInfo.NextLevelsDPSDiff(m_multiplyFactorApplicable);
                            }
                            else
                            {
                                // When not even one level is affordable, it falls back to a single
                                // level so the row still shows a price.
                                m_multiplyFactorApplicable = 1;
                                cost = heroInfo.NextUpgradeCost;
                                dpsInc = heroInfo.NextLevelDPSDiff;
                            }
                        }

                        string multString = string.Empty;
                        if (m_multiplyFactorApplicable > 1)
                            multString = " X " + m_multiplyFactorApplicable;

                        // Shows " X 1" when a larger factor was requested but only one level
                        // applies, so the reduction is visible.
                        if (MultiplyFactor != m_multiplyFactorApplicable && m_multiplyFactorApplicable == 1)
                            multString = " X 1";

                        levelUpDescription.Text = "+ " + Utils.ShowDoubleInShortString(dpsInc * GameVarsModel.UIMultiplier) + " DPS";
                        levelUpLabel.Text = LocalizationModel.Instance.GetLocalizedString("UPGRADE_BUTTON_LEVEL_UP") + multString;
                    }
                    else
                    {
                        // Unhired heroes are always hired one level at a time, whatever the
                        // multiplier.
                        m_multiplyFactorApplicable = 1;
                        cost = heroInfo.NextUpgradeCost;
                        dpsInc = heroInfo.NextLevelDPSDiff;

                        levelUpDescription.Text = Utils.ShowDoubleInShortString(dpsInc * GameVarsModel.UIMultiplier) + " DPS";
                        levelUpLabel.Text = LocalizationModel.Instance.GetLocalizedString("HIRE");
                    }

                    nextUnlockCost = cost;
                }

                upgradeCost.Text = string.Empty + Utils.ShowDoubleInShortString(nextUnlockCost * GameVarsModel.UIMultiplier);
            }
        }

        /// <summary>
        /// Quick refresh when gold changes. It updates the badge from the player's gold, compares
        /// newGold with the cached nextUnlockCost without repricing, sets the button state and
        /// returns whether the purchase is affordable.
        /// </summary>
        public bool RefreshButtonStatus(double newGold)
        {
            HeroInfo info = HeroesModel.Instance.AllHeroInfo[HeroID];

            if(info.HeroLevel == 0 && PlayerModel.Instance.Gold >= info.NextUpgradeCost)
            {
                ShowNewIcon(true);
            }
            else
            {
                ShowNewIcon(false);
            }

            if (newGold >= nextUnlockCost)
            {
                // Graduation is checked before hire, skill and plain level-up, matching the order
                // RefreshButtonPriceFactored used to price the purchase.
                if (HeroesModel.Instance.AllHeroInfo[HeroID].NextToBeBoughtSkill == null && HeroesModel.Instance.AllHeroInfo[HeroID].HeroLevel == GameVarsModel.AllyEvolveLevel - 1)
                    ChangeButtonToEvolve();
                else if(HeroesModel.Instance.AllHeroInfo[HeroID].HeroLevel == 0)
                    ChangeButtonToHire();
                else if (HeroesModel.Instance.AllHeroInfo[HeroID].NextToBeBoughtSkill != null)
                    ChangeButtonToSkill();
                else
                    ChangeButtonToLevelUp();
                return true;
            }
            ChangeButtonToInactive();
            return false;
        }

        /// <summary>
        /// For hired heroes only, shows the icons of unlocked skills and points the next-unlock
        /// label at the first locked skill.
        /// </summary>
        public void UpdateHeroSkills()
        {
            HeroInfo info = HeroesModel.Instance.AllHeroInfo[HeroID];
            if(info.IsUnlocked())
            {
                bool found = false;
                for (int i = 0; i < info.HeroSkills.Count; i++)
                {
                    Skills[i].SetActive(false);
                    if (SkillModel.Instance.AllSkillInfo[info.HeroSkills[i]].IsUnlocked)
                    {
                        Skills[i].SetActive(true);
                    }
                    else if(!found)
                    {
                        // The label is written only for indices below 7. found is still set past
                        // that, so the label keeps its previous text.
                        if (i < 7)
                        {
                            int level = (int)SkillModel.Instance.AllSkillInfo[info.HeroSkills[i]].RequiredLevel;
                            if (info.IsEvolved())
                                level += 1000;
                            NextSkillUnlockLabel.Text = LocalizationModel.Instance.GetLocalizedString("LEVEL_SHORT") + "\n" + level.ToString();
                        }
                        
                        found = true;
                    }
                }

                // With every skill unlocked the label is blanked and hidden, and m_nextSkillID is
                // set to 7 so UpdateLanguage leaves it empty.
                if(!found)
                {
                    NextSkillUnlockLabel.Text = string.Empty;
                    m_nextSkillID = 7;
                    NextSkillUnlockLabel.gameObject.SetActive(false);
                }
                else
                {
                    NextSkillUnlockLabel.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Hire, skill and evolve share the "NormalSpecial" animation, while a plain level-up uses
        /// "Normal".
        /// </summary>
        void ChangeButtonToHire()
        {
            animator.SetTrigger("NormalSpecial");
            Button.interactable = true;
        }

        void ChangeButtonToSkill()
        {
            animator.SetTrigger("NormalSpecial");
            Button.interactable = true;
        }

        void ChangeButtonToLevelUp()
        {
            animator.SetTrigger("Normal");
            Button.interactable = true;
        }

        void ChangeButtonToEvolve()
        {
            animator.SetTrigger("NormalSpecial");
            Button.interactable = true;
        }

        void ChangeButtonToInactive()
        {
            animator.SetTrigger("Disabled");
            Button.interactable = false;
        }

        void PlayLevelUpPS()
        {
        }

        /// <summary>
        /// Applies the purchase the row currently shows. It checks gold against nextUnlockCost and
        /// plays the error sound if gold is short. Otherwise it unlocks the next skill, upgrades by
        /// m_multiplyFactorApplicable levels, or hires the hero, then reprices the button.
        /// </summary>
        protected virtual void HandleButtonUp()
        {
            animator.SetTrigger("Pressed");

            HeroInfo heroInfo = HeroesModel.Instance.AllHeroInfo[HeroID];

            if (PlayerModel.Instance.Gold < nextUnlockCost)
            {
                SoundModel.Instance.Play(SoundEnum.UIError);
                return;
            }

            if (heroInfo.IsUnlocked())
            {
                var nextToBeBoughtSkill = heroInfo.NextToBeBoughtSkill;
                if (nextToBeBoughtSkill != null)
                {
                    heroInfo.UnlockNextSkill();
                    PlayLevelUpPS();
                }
                else
                {
                    HeroesModel.Instance.UpgradeHero(HeroID, m_multiplyFactorApplicable);
                    PlayLevelUpPS();
                }
                SoundModel.Instance.Play(SoundEnum.LevelUp);
            }
            else
            {
                HeroesModel.Instance.UnlockHero(HeroID);
                // Hiring clears the badge at once, since the hero is no longer unhired.
                ShowNewIcon(false);
                SoundModel.Instance.Play(SoundEnum.AllySpawn);
            }
            RefreshButtonPriceFactored();
        }

        public void HandleLevelUpButton()
        {
            HandleButtonUp();
        }

        public void ItemBodyPressed()
        {
            ModalPanelModel.Instance.CreateHeroPassivesPanel(HeroID);
        }


        public bool IsNew()
        {
            return HasNewIcon;
        }

        /// <summary>
        /// HasNewIcon always takes the latest value, while the alerts panel is called only when the
        /// state changes.
        /// </summary>
        void ShowNewIcon(bool show)
        {
            HasNewIcon = show;
            if(show != m_NewIconState)
            {
                UIAlertAlliesPanel.Instance.SetAllyAlert(NewIcon, show);
                m_NewIconState = show;
            }
        }
    }
}
