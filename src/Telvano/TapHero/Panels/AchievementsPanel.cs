/*
 * Builds the achievements list with one AchievementItem per Metrics value, except four skipped
 * metrics. Each item gets that metric's tiers from AchievementsModel.Achieves, or five placeholder
 * tiers when the metric has none. Every item refreshes on enable and whenever achievements change
 * while the panel's object is active. A counter, floored at zero, drives the player tab alert.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero
{
    public class AchievementsPanel : Panel
    {
        public GameObject AchievementItemPrefab;
        public SpriteText Title;
        public List<AchievementItem> achievementItems;
        public static Vector3 s_DiamondsDisplayPosition;

        public override void RefreshButtonPriceFactored()
        {
        }

        public override void RefreshButtonsAnimation()
        {
            foreach (AchievementItem achievementItem in achievementItems)
            {
                achievementItem.SetRewardButton();
            }
        }

        private int newRewards = 0;
        private static AchievementsPanel s_instance = null;
        /// <summary>
        /// When no instance is stored yet, looks up the scene object named "AchievementsPanel";
        /// Start later stores this instance directly.
        /// </summary>
        public static AchievementsPanel Instance
        {
            get
            {
                if (s_instance == null)
                {
                    GameObject go = GameObject.Find("AchievementsPanel");
                    if (go != null)
                        s_instance = go.GetComponent<AchievementsPanel>();
                }
                return s_instance;
            }
        }

        void Start()
        {
            s_instance = this;
            // Start recreates the list, so LoadScrollList must run after Start for the items it
            // adds to be kept.
            achievementItems = new List<AchievementItem>();
            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;
            AchievementsModel.AchievementsChanged += UpdateAllUI;
            UpdateDisplayInfo();
        }

        void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
            AchievementsModel.AchievementsChanged -= UpdateAllUI;
        }

        void UpdateLanguage()
        {
        }

        void UpdateAllUI()
        {
            // activeSelf checks only this object's own flag; OnEnable calls UpdateAllUI again
            // whenever the panel is shown.
            if (gameObject.activeSelf)
            {
                foreach (AchievementItem achievementItem in achievementItems)
                {
                    achievementItem.UpdateUI();
                }
            }
        }


        void UpdateDisplayInfo()
        {
        }

        public void Initialize()
        {
            ClearItems(null);
            LoadScrollList(false);
            base.Initialize();
        }

        public void LoadScrollList(bool retainScrollPosition = false)
        {
            foreach (Metrics metric in System.Enum.GetValues(typeof(Metrics)))
            {
                switch (metric)
                {
                    //BUG : The metrics count the metric amount that should be beneffit by the achievement and not the amount that the achievement gives. Need to think how to compute correctly or not show this metrics
                    case Metrics.Allies:
                    case Metrics.AlliesLevel:
                    case Metrics.ActiveSkills:
                    case Metrics.Equipment:
                        continue;
                    default:
                        //Get specific achievements
                        AchieveInfo[] achievesOfSameMetric = new AchieveInfo[5];

                        int achieveCount = 0;
                        foreach (var achieveInfo in AchievementsModel.Achieves)
                        {
                            if(achieveInfo.Metric == metric)
                            {
                                achievesOfSameMetric[achieveCount] = achieveInfo;
                                achieveCount++;

                            }
                        }

                        // Placeholder tiers with cost 100000000 and reward 0 let the row show
                        // progress for a metric with no defined achievements.
                        if(achieveCount == 0)
                        {
                            achieveCount = 0;
                            //Create a empty achievement for the progress to show
                            for (achieveCount = 0; achieveCount < 5; achieveCount++)
                            {
                                achievesOfSameMetric[achieveCount] = new AchieveInfo(metric, achieveCount, string.Empty, string.Empty, 100000000, 0, false);
                            }
                        }
                        

                        //Rebuild metric
                        GameObject go = GameObject.Instantiate(AchievementItemPrefab);
                        AddItem(go, true);
                        AchievementItem script = go.GetComponent<AchievementItem>();
                        script.Initialize(achievesOfSameMetric);
                        achievementItems.Add(script);   
                        break;
                }

            }
        }

        public void ShowNewIcon(bool show)
        {
            // The counter moves by one per call and is clamped at zero, and the tab alert shows
            // while it is above zero, e.g. show, show, hide leaves 1.
            newRewards = show ? ++newRewards : --newRewards;
            if (newRewards < 0)
            {
                newRewards = 0;
            }
            Singleton<UIAlertPlayerPanel>.Instance.SetPlayerTabActive(newRewards > 0);
        }

        void OnEnable()
        {
            Singleton<UIAlertPlayerPanel>.Instance.CheckAchievementsTab();
            UpdateAllUI();
        }

        void OnDisable()
        {
            Singleton<UIAlertPlayerPanel>.Instance.SetAchievementPanelDisabled();
        }
    }

}
