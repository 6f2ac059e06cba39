/*
 * Shows one row of five achievement tiers that share a metric. The current star is one past the
 * highest tier that is both completed and claimed. Initialize copies the tiers, completes any tier
 * whose metric count already reaches its cost, then fills in the text, progress bar, stars and
 * claim button. ClaimReward pays out the first unclaimed tier and refreshes the row. The
 * new-reward alert goes through UIAlertPlayerPanel only when its state actually changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class AchievementItem : MonoBehaviour
    {
        public Image Icon;
        public MeshText Name;
        public MeshText Description;
        public MeshText Reward;
        public MeshText Collect;
        AchieveInfo[] Achieves;
        public Image Fill;

        public GameObject[] Stars;

        public Button ButtonLocked;
        Animator m_animator;

        public GameObject NewIcon;
        public GameObject DiamondIcon;

        private bool m_ShowingNewIcon = false;
        private int m_currentStar;

        private bool m_NewIconState;
        /// <summary>
        /// True for Gold and AlliesDPS rows, whose count and cost are multiplied by
        /// GameVarsModel.UIMultiplier before display.
        /// </summary>
        private bool m_UIValue;

        void Awake()
        {
            Singleton<UIAlertPlayerPanel>.Instance.SetAchievementsAlert(NewIcon, false);
            m_NewIconState = false;
            m_animator = ButtonLocked.GetComponent<Animator>();
        }

        void Start()
        {
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
        }

        public void Initialize(AchieveInfo[] achieves)
        {
            // Copies into a fresh five-slot array, so an input longer than five makes CopyTo
            // throw.
            Achieves = new AchieveInfo[5];
            achieves.CopyTo(Achieves, 0);
            SetCurrentStarFirstTime();
            UpdateLanguage();
            UpdateUI();
            CheckIfUIValue();
        }

        void CheckIfUIValue()
        {
            m_UIValue =     Achieves[0].Metric == Metrics.Gold || 
                            Achieves[0].Metric == Metrics.AlliesDPS;
        }
        void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
        }

        /// <summary>
        /// For stars 0 to 4, shows the current tier's name and description and appends the live
        /// count while the tier is incomplete. At star 5 the text changes only once the last tier
        /// has been claimed.
        /// </summary>
        void UpdateLanguage()
        {
            if (m_currentStar < 5)
            {
                var currentAchieve = Achieves[m_currentStar];
                Name.Text = Singleton<AchievementsModel>.Instance.GetAchievementName(currentAchieve.Metric, currentAchieve.Id);

                var count = AchievementsModel.Counts[(int)currentAchieve.Metric];
                var cost = currentAchieve.Cost;
                
                if(m_UIValue)
                {
                    count *= GameVarsModel.UIMultiplier;
                    cost *= GameVarsModel.UIMultiplier;
                }

                string newCount = Utils.ShowDoubleInShortString(count);

                Description.Text = Singleton<AchievementsModel>.Instance.GetAchievementDescription(currentAchieve.Metric, Utils.ShowDoubleInShortString(cost));

                if (!Achieves[m_currentStar].Completed)
                {
                    Description.Text += " (" + newCount + ")";

                }
                Singleton<LocalizationModel>.Instance.LocalizeMeshText(Collect);
                   

            }
            else
            {
                if(Achieves[4].Claimed)
                {
                    Name.Text = Singleton<LocalizationModel>.Instance.GetLocalizedString("ACHIEVES_COMPLETED");
                    // m_currentStar is 5 here, so this reads the last tier, index 4.
                    var currentAchieve = Achieves[m_currentStar-1];

                    Description.Text = Singleton<AchievementsModel>.Instance.GetAchievementDescription(currentAchieve.Metric, Utils.ShowDoubleInShortString(!m_UIValue? currentAchieve.Cost : currentAchieve.Cost * GameVarsModel.UIMultiplier));
                    Singleton<LocalizationModel>.Instance.LocalizeMeshText(Collect);

                }
            }
        }

        public void UpdateUI()
        {
            SetCurrentStar();
            if (m_currentStar < 5)
            {
                var currentAchieve = Achieves[m_currentStar];
                // Progress is count divided by cost, e.g. 250 of 1000 gives 0.25; Image.fillAmount
                // clamps anything above 1.
                Fill.fillAmount = Convert.ToSingle(AchievementsModel.Counts[(int)currentAchieve.Metric] / currentAchieve.Cost);
            }
            else
            {
                Fill.fillAmount = 1;
            }


            for (int i = 0; i < 5; i++)
            {
                // Stars below m_currentStar are shown, e.g. star 3 lights stars 0, 1 and 2.
                var active = m_currentStar > i;
                Stars[i].SetActive(active);
            }

            SetIcon();
            SetRewardButton();
            UpdateLanguage();
        }

        void SetIcon()
        {
            Icon.sprite = Singleton<IconsCache>.Instance.Achievements[(int)Achieves[0].Metric];
        }

        /// <summary>
        /// Finds the first unclaimed tier in order. If it is completed, the button is enabled to
        /// collect it. If all five are claimed, the row shows as finished. Otherwise the button
        /// stays disabled and shows that tier's pending reward.
        /// </summary>
        public void SetRewardButton()
        {
            bool showReward = false;
            int newUnclaimedReward = 0;
            while (newUnclaimedReward < 5 && Achieves[newUnclaimedReward].Claimed)
            {
                newUnclaimedReward++;
            }
            //To be able to claim
            if(newUnclaimedReward < 5 && Achieves[newUnclaimedReward].Completed)
            {
                Reward.Text = Achieves[newUnclaimedReward].Reward.ToString();
                showReward = true;
                Collect.Localization = "COLLECT";
                ButtonLocked.interactable = true;
                m_animator.SetTrigger("Normal");
                Reward.transform.parent.gameObject.SetActive(showReward);
                ShowNewIcon(true);
            }
            else if(newUnclaimedReward >= 5)
            {
                showReward = false;
                ButtonLocked.interactable = false;
                m_animator.SetTrigger("Disabled");
                Collect.Localization = "CLAIMED";
                Description.Text = string.Empty;
                DiamondIcon.SetActive(false);
                Reward.Text = string.Empty;
                if (m_ShowingNewIcon)
                {
                    ShowNewIcon(false);
                }
            }
            else
            {
                var currentAchieve = Achieves[m_currentStar];
                if (currentAchieve.Claimed)
                {
                    Reward.Text = "-";
                    showReward = true;
                    ButtonLocked.interactable = false;
                    m_animator.SetTrigger("Disabled");
                    Collect.Localization = "CLAIMED";
                }
                else
                {
                    Reward.Text = currentAchieve.Reward.ToString();
                    showReward = true;
                    ButtonLocked.interactable = false;
                    m_animator.SetTrigger("Disabled");
                    Collect.Localization = "LOCKED";
                }
                Reward.transform.parent.gameObject.SetActive(showReward);
                if (m_ShowingNewIcon)
                {
                    ShowNewIcon(false);
                }
            }
        }

        /// <summary>
        /// Checks all five tiers and keeps the highest one that is completed and claimed, so a
        /// claimed tier after an unclaimed one still raises the star.
        /// </summary>
        void SetCurrentStar()
        {
            m_currentStar = 0;
            for(int i = 0; i < 5; i++)
            {
                if(Achieves[i].Completed && Achieves[i].Claimed)
                {
                    m_currentStar = i + 1;
                }
            }
        }

        /// <summary>
        /// Same star rule as SetCurrentStar, but first completes any tier whose metric count
        /// already meets its cost.
        /// </summary>
        void SetCurrentStarFirstTime()
        {
            m_currentStar = 0;
            for (int i = 0; i < 5; i++)
            {
                if(!Achieves[i].Completed)
                {
                    if(AchievementsModel.Counts[(int)Achieves[i].Metric] >= Achieves[i].Cost)
                    {
						Achieves[i].Complete();
						
					}
                }
                if(Achieves[i].Completed && Achieves[i].Claimed)
                {
                    m_currentStar = i + 1;
                }
            }

        }

        /// <summary>
        /// Pays the first unclaimed tier in order; SetRewardButton then enables the button only if
        /// the following tier is already completed.
        /// </summary>
        public void ClaimReward()
        {
            m_animator.SetTrigger("Pressed");
            int newUnclaimedReward = 0;
            while (Achieves[newUnclaimedReward].Claimed)
            {
                newUnclaimedReward++;
            }
            Singleton<DroppedItemsController>.Instance.GiveAchievementDiamonds(Achieves[newUnclaimedReward].Reward, Reward.transform);
            Achieves[newUnclaimedReward].Claimed = true;
            SetRewardButton();
            UpdateLanguage();
            SoundModel.Instance.Play(SoundEnum.Button);
            UpdateUI();


        }

        /// <summary>
        /// Calls UIAlertPlayerPanel only when the state changes, so repeated calls with the same
        /// value do nothing.
        /// </summary>
        private void ShowNewIcon(bool show)
        {
            if (m_NewIconState != show)
            {
                Singleton<UIAlertPlayerPanel>.Instance.SetAchievementsAlert(NewIcon, show);
                m_NewIconState = show;
                m_ShowingNewIcon = show;
            }
        }
    }

}
