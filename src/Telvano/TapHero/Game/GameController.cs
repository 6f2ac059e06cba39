using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using RenmeNex;
using TapHeroPlayfabDataModel;

namespace Telvano.TapHero
{
    /// <summary>
    /// The game's flow: loads the cloud save once PlayFab is logged in, raises the load delegates,
    /// saves the game back while playing (and keeps a local copy, hashed by GameModel), graduation, the back button and
    /// the game-wide delegates.
    /// </summary>
    public class GameController : Singleton<GameController>
    {
        #region DELEGATES
        public static Action GoldUpdateDelegate;
        public static Action DiamondUpdateDelegate;
        public static Action FragmentUpdateDelegate;

        public static Action<EnemyInfo> EnemyDeadDelegate;
        public static Action<EnemyInfo> EnemySpawnedDelegate;
        public static Action<StageInfo> StageChangedDelegate;
        public static Action StageProgressUpdateDelegate;
        public static Action<double, bool> DeltDamageDelegate;

        public static Action PlayerLevelUpgradedDelegate;
        public static Action PlayerStatsUpdatedDelegate;
        public static Action<HeroInfo> HeroStatsUpdatedDelegate;
        public static Action AllHeroesDPSUpdatedDelegate;
        public static Action UpdateAllDamageDelegate;

        public static Action<SkillInfo> SkillStateChangedDelegate;
        public static Action<ActiveSkillInfo> ActiveSkillActivatedDelegate;
        public static Action<ActiveSkillInfo> ActiveSkillDeactivatedDelegate;

        public static Action SaveLoadedDelegate;
        public static Action ModelsLoadedDelegate;
        public static Action GameLoadedDelegate;
        #endregion

        #region PROPERTIES
        private const float AUTO_SAVE_SECONDS = 60f;
        private const string LOCAL_SAVE_KEY = "SAVE";

        public bool IsGameLoaded { get; set; }
        public bool IsGraduating { get; set; }

        /// <summary>
        /// Server time at the start of the app: the server's now is ServerPlayfabTime plus Time.realtimeSinceStartup.
        /// </summary>
        public DateTime ServerPlayfabTime { get; private set; }

        private readonly List<Action> m_backButtonActions = new List<Action>();
        private float m_nextSaveTime;
        private bool m_isFirstInstall;
        #endregion

        #region INITIALIZATION
        private void Awake()
        {
            m_instance = this;

            // Device clock until the server answers
            ServerPlayfabTime = DateTime.UtcNow.AddSeconds(-Time.realtimeSinceStartup);

            PlayfabManager.Instance.OnLoggedIn += LoggedInHandler;
        }

        private void Start()
        {
            GameModel.Instance.OnSaveDataLoaded += SaveDataLoadedHandler;
            // The bank shows the player's gold, diamonds and fragments each time a game is loaded (and after a graduation)
            GameLoadedDelegate += BankPanel.Instance.Initialize;
        }

        private void OnDestroy()
        {
            if (PlayfabManager.Instance != null)
                PlayfabManager.Instance.OnLoggedIn -= LoggedInHandler;

            if (GameModel.Instance != null)
                GameModel.Instance.OnSaveDataLoaded -= SaveDataLoadedHandler;

            if (BankPanel.Instance != null)
                GameLoadedDelegate -= BankPanel.Instance.Initialize;
        }
        #endregion

        #region LOAD
        private void LoggedInHandler()
        {
            PlayerModel.Instance.UpdatePlayerName(PlayfabManager.Instance.DisplayName);
            PlayFabClientAPI.GetTime(new GetTimeRequest(), result =>
            {
                ServerPlayfabTime = result.Time.AddSeconds(-Time.realtimeSinceStartup);
                LoadGame();
            },
            error =>
            {
                Debug.LogWarning("GameController: server time not available (" + error.ErrorMessage + "), using the device clock");
                LoadGame();
            });
        }

        private void LoadGame()
        {
            PlayfabManager.Instance.GetGameData(gameModel =>
            {
                string localSave = PlayerPrefs.GetString(LOCAL_SAVE_KEY, string.Empty);
                if (gameModel.Result == PlayfabManager.NoProfileData && localSave.Length > 0)
                {
                    // Nothing in the cloud, but this device kept the game: its hash tells a tampered copy apart
                    GameModel.Instance.LoadSavedString(localSave);
                    SaveDataLoadedHandler();
                    SaveGame();
                    return;
                }

                m_isFirstInstall = gameModel.Result == PlayfabManager.NoProfileData;
                GameModel.Instance.LoadSaveDataFromPlayfab(gameModel);
            });
        }

        /// <summary>
        /// GameModel has given the save (or the first install) to every model: the game starts.
        /// </summary>
        private void SaveDataLoadedHandler()
        {
            if (m_isFirstInstall)
            {
                PlayerModel.Instance.SkipOfflineGold = true;
                m_isFirstInstall = false;
            }

            if (SaveLoadedDelegate != null)
                SaveLoadedDelegate();

            if (ModelsLoadedDelegate != null)
                ModelsLoadedDelegate();

            if (GameLoadedDelegate != null)
                GameLoadedDelegate();

            IsGameLoaded = true;
            HeroesModel.Instance.UpdateAllDPS();
            PlayerModel.Instance.UpdateAllDamage();

            HandleTimeAway();

            if (PlayerPrefs.GetString("PolicyPrivacy", string.Empty) != "true")
                ModalPanelModel.Instance.CreateAgreementModalPanel();

            m_nextSaveTime = Time.realtimeSinceStartup + AUTO_SAVE_SECONDS;
        }

        /// <summary>
        /// Skills cool down and the allies earn gold while the player is away.
        /// </summary>
        private void HandleTimeAway()
        {
            double secondsAway = PlayerModel.Instance.GetSecondsAway();
            if (secondsAway > 0)
                SkillModel.Instance.RecalculateCooldowns(secondsAway);

            PlayerModel.Instance.CheckOfflineGold(secondsAway);
        }
        #endregion

        #region SAVE
        public void SaveGame()
        {
            if (!IsGameLoaded || IsGraduating)
                return;

            PlayfabManager.Instance.SaveGameData(GameModel.Instance.GetGameModel());
            PlayerPrefs.SetString(LOCAL_SAVE_KEY, GameModel.Instance.GetSaveString());
            m_nextSaveTime = Time.realtimeSinceStartup + AUTO_SAVE_SECONDS;
        }

        private void OnApplicationPause(bool pause)
        {
            if (!IsGameLoaded)
                return;

            if (pause)
                SaveGame();
            else
                HandleTimeAway();
        }

        private void OnApplicationQuit()
        {
            SaveGame();
        }
        #endregion

        #region UPDATE
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && m_backButtonActions.Count > 0)
            {
                Action action = m_backButtonActions[m_backButtonActions.Count - 1];
                m_backButtonActions.RemoveAt(m_backButtonActions.Count - 1);
                action();
            }

            if (IsGameLoaded && !IsGraduating && Time.realtimeSinceStartup >= m_nextSaveTime)
                SaveGame();
        }
        #endregion

        #region BACK BUTTON
        public void PushBackButtonAction(Action action)
        {
            m_backButtonActions.Add(action);
        }

        public void RemoveBackButtonAction(Action action)
        {
            m_backButtonActions.Remove(action);
        }
        #endregion

        #region GRADUATION
        public void Rebirth()
        {
            if (IsGraduating)
                return;

            GameModel.Instance.DoGraduation();
            SaveGame();
        }
        #endregion

        #region TIME
        /// <summary>
        /// The game's clock: the server time, moved on by the time the app has run.
        /// </summary>
        public DateTime GetCurrentLocalTime()
        {
            return ServerPlayfabTime.AddSeconds(Time.realtimeSinceStartup);
        }
        #endregion

        #region MENU
        public void EnableMenuButtons()
        {
            if (MenuController.Instance != null)
                MenuController.Instance.SetMenuInteractable(true);
        }
        #endregion
    }
}
