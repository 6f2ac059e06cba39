using System.Collections.Generic;
using UnityEngine;

namespace Telvano.TapHero
{
    /// <summary>
    /// The allies on stage: one Hero per ally of HeroesModel, shown once hired.
    /// </summary>
    public class HeroesController : Singleton<HeroesController>
    {
        #region Fields
        public delegate void AspectRatioUpdatedDelegateDef();
        public static AspectRatioUpdatedDelegateDef AspectRatioUpdatedDelegate;

        // Prefab with a Hero component, one instance per ally
        public GameObject HeroPrefab;

        // The two sides of the stage the allies stand on
        public GameObject LeftSide;
        public GameObject RightSide;

        // The allies' area of the UI, above the docked panels
        public RectTransform UI;

        private Dictionary<HeroID, Hero> m_Heroes = new Dictionary<HeroID, Hero>();
        private bool m_GameLoaded;
        private int m_ScreenWidth;
        private int m_ScreenHeight;

        /// <summary>
        /// Every ally of HeroesModel, by id
        /// </summary>
        public Dictionary<HeroID, Hero> Heroes
        {
            get
            {
                CreateMissingHeroes();
                return m_Heroes;
            }
        }
        #endregion

        #region Unity API
        private void Awake()
        {
            m_instance = this;
            m_ScreenWidth = Screen.width;
            m_ScreenHeight = Screen.height;

            GameController.SaveLoadedDelegate += SaveLoadedHandler;
            GameController.GameLoadedDelegate += GameLoadedHandler;
            GameController.HeroStatsUpdatedDelegate += HeroStatsUpdatedHandler;
        }

        private void OnDestroy()
        {
            GameController.SaveLoadedDelegate -= SaveLoadedHandler;
            GameController.GameLoadedDelegate -= GameLoadedHandler;
            GameController.HeroStatsUpdatedDelegate -= HeroStatsUpdatedHandler;
        }

        private void Update()
        {
            if (Screen.width != m_ScreenWidth || Screen.height != m_ScreenHeight)
            {
                m_ScreenWidth = Screen.width;
                m_ScreenHeight = Screen.height;
                AspectRatioUpdatedDelegate?.Invoke();
            }
        }
        #endregion

        #region Handlers
        private void SaveLoadedHandler()
        {
            foreach (var pair in Heroes)
            {
                Hero hero = pair.Value;
                hero.InitializeHero(Singleton<HeroesModel>.Instance.AllHeroInfo[pair.Key]);
                hero.gameObject.SetActive(hero.HeroInfo.IsUnlocked());
            }
        }

        private void GameLoadedHandler()
        {
            m_GameLoaded = true;
        }

        private void HeroStatsUpdatedHandler(HeroInfo heroInfo)
        {
            HandleHeroUpgrade(heroInfo.HeroID);
        }
        #endregion

        #region Public
        /// <summary>
        /// An ally was hired, levelled or got a skill: shown on stage once hired
        /// </summary>
        public void HandleHeroUpgrade(HeroID heroID)
        {
            Hero hero;
            if (!Heroes.TryGetValue(heroID, out hero))
            {
                return;
            }

            bool wasShown = hero.gameObject.activeSelf;
            bool isUnlocked = hero.HeroInfo.IsUnlocked();
            hero.gameObject.SetActive(isUnlocked);

            if (isUnlocked && !wasShown && m_GameLoaded && !Singleton<StageModel>.Instance.USE_ONLY_MODEL)
            {
                Singleton<StageController>.Instance.UpdatePlatforms(heroID);
            }
        }

        public void HandleSkillUnlock(HeroID ownerID, SkillInfo skillInfo)
        {
            Hero hero;
            if (Heroes.TryGetValue(ownerID, out hero))
            {
                hero.HandleUnlockSkill(skillInfo);
            }
        }

        public void HandleRemoveSkill(HeroID ownerID, SkillInfo skillInfo)
        {
            Hero hero;
            if (Heroes.TryGetValue(ownerID, out hero))
            {
                hero.HandleRemoveSkill(skillInfo);
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Puts on stage a Hero for each ally of HeroesModel that has none yet
        /// </summary>
        private void CreateMissingHeroes()
        {
            var allHeroInfo = Singleton<HeroesModel>.Instance.AllHeroInfo;
            if (allHeroInfo == null || m_Heroes.Count == allHeroInfo.Count)
            {
                return;
            }

            foreach (var pair in allHeroInfo)
            {
                if (m_Heroes.ContainsKey(pair.Key))
                {
                    continue;
                }

                HeroInfo heroInfo = pair.Value;
                bool isLeftSide = heroInfo.SquadID == SquadID.ModerateFour || heroInfo.SquadID == SquadID.FreeAgents;

                GameObject heroObject = Instantiate(HeroPrefab, isLeftSide ? LeftSide.transform : RightSide.transform);
                heroObject.name = pair.Key.ToString();

                Hero hero = heroObject.GetComponent<Hero>();
                hero.IsLeftSide = isLeftSide;
                hero.InitializeHero(heroInfo);
                heroObject.SetActive(heroInfo.IsUnlocked());

                m_Heroes.Add(pair.Key, hero);
            }
        }
        #endregion
    }
}
