/*
 * Acts as the hub for saving, loading and resetting game progress across the other singleton
 * models. GetGameModel snapshots each model into a PlayfabGameModel. GetSaveString turns that
 * snapshot into compressed JSON and stores its SHA1 hash in PlayerPrefs, which LoadSavedString
 * checks when it restores a snapshot from a string. LoadSaveDataFromPlayfab restores from a server
 * result, or falls back to a first-install setup that seeds defaults and saves them through
 * PlayfabManager. DoGraduation and ResetGameQA reset progress, then re-fire the GameController
 * load delegates in load order so listeners rebuild against the reset models.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using FullSerializer;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using RenmeNex;
using Firebase.Analytics;

namespace Telvano.TapHero
{
public class GameModel : Singleton<GameModel>
{
    #region STATIC

    public static int BundleVersion;
    public static string AppVersion = "1.0.0";
    public static bool IsBetaBuild = false;
    public static bool IsCheetah = true;
    public static bool PrintEfficiencyLogs = true;
    /// <summary>
    /// When true, DoGraduation and ResetGameQA skip adding gold and DPS to the prestige totals and
    /// skip stamping LastReborn, and DoGraduation also skips the fragment reward and equipment
    /// unlock; both methods set it back to false when they finish.
    /// </summary>
    public static bool IsForceReset = false;
    public static bool IsTestMode = false;

    public static string BundleIdentifier = "com.telvano.taphero"; 
    #endregion

    #region DELEGATES

    public delegate void OnEvent();
	#endregion
 
    #region MVC_CONNECTIONS
    public static DeviceType DeviceType { get; private set;}
	#endregion

	#region OPTIONS

	public bool IsDeveloper = false;

	public bool OptionsPushNotifications { get; private set;  }

	public bool OptionsAutoAdvance;

	public bool OptionsCalculatorMode { get; private set;} 

	public bool HasRatedGame { get; private set; }

	public bool OptionsFlyingRewardVideo { get; private set;}
	
	public bool OptionsMultiplayerEnabled { get; private set;} 

	public bool HasOpenedFriendsPanel { get; private set;}
	public bool CanDoSeason2 { get; private set;}
	
	private bool OptionsAutoAdvanceBoy = true;
	public bool OfflineGoldTutoShown = false;

	/// <summary>
	/// Raised by both branches of LoadSaveDataFromPlayfab and by LoadSaveDataForProgressionTool
	/// once the models are populated; LoadSavedString does not raise it.
	/// </summary>
	public OnEvent OnSaveDataLoaded;
	
	public int OptionsPerformance { get; private set;}
	#endregion

	#region PROPERTIES
	public string LastSavedVersion { get; private set; }
    
    public float ActiveTime { get; private set; }
    public DateTime LastCloudSaveTime = DateTime.MinValue;
    public DateTime LastClickPeriod = DateTime.MinValue;
    
    public int FTUECurrentStep = 0;
    public bool HasPlayerVoted;
    
    public bool FirstTimeRebirth;
	/// <summary>
	/// Set from the server snapshot's LastSaveDate in LoadSaveDataFromPlayfab; loading from a local
	/// string leaves it unchanged.
	/// </summary>
	public DateTime LastLoadedSaveDataTimeStamp;

	#endregion

	#region INITIALIZATION
    void Awake()
    {
        m_instance = this;
        
        // These flags are stored in PlayerPrefs as the strings written by SetPlayerVoted and
        // DoGraduation; the defaults mean a fresh device has not voted and has not yet been
        // reborn, and Boolean.Parse throws on any text other than true or false.
        HasPlayerVoted = Boolean.Parse(PlayerPrefs.GetString("HasPlayerVoted", "false"));
        FirstTimeRebirth = Boolean.Parse(PlayerPrefs.GetString("FirstTimeRebirth", "true"));
    }
    #endregion

    #region SAVE SYSTEM

    /// <summary>
    /// Builds a new snapshot by wrapping each singleton model in its Playfab data type. The global
    /// part is built from this object, and the load methods copy it back onto this object by
    /// reflection. Every listed singleton's Instance is read here.
    /// </summary>
    public TapHeroPlayfabDataModel.PlayfabGameModel GetGameModel()
    {
        TapHeroPlayfabDataModel.PlayfabPlayerModel playerModel = new TapHeroPlayfabDataModel.PlayfabPlayerModel(PlayerModel.Instance);
        TapHeroPlayfabDataModel.PlayfabStageModel stageModel = new TapHeroPlayfabDataModel.PlayfabStageModel(StageModel.Instance);
        TapHeroPlayfabDataModel.PlayfabGizmoModel gizmoModel = new TapHeroPlayfabDataModel.PlayfabGizmoModel(GizmoModel.Instance);
        TapHeroPlayfabDataModel.PlayfabHeroModel heroModel = new TapHeroPlayfabDataModel.PlayfabHeroModel(HeroesModel.Instance.GetSaveDictionary());
        TapHeroPlayfabDataModel.PlayfabSkillModel skillModel = new TapHeroPlayfabDataModel.PlayfabSkillModel(SkillModel.Instance.GetSaveDictionary());
        TapHeroPlayfabDataModel.PlayfabPowerUpModel powerUpModel = new TapHeroPlayfabDataModel.PlayfabPowerUpModel(PowerUpModel.Instance.GetSaveDictionary());
        TapHeroPlayfabDataModel.PlayfabEquipmentModel equipmentModel = new TapHeroPlayfabDataModel.PlayfabEquipmentModel(EquipmentModel.Instance.GetUnlockedCustomizationString(), EquipmentModel.Instance.GetCurrentCustomizationString());
        TapHeroPlayfabDataModel.PlayfabAchievementsModel achievementsModel = AchievementsModel.Instance.GetSaveData();
        TapHeroPlayfabDataModel.PlayfabSettingsModel settingsModel = new TapHeroPlayfabDataModel.PlayfabSettingsModel(SettingsModel.Instance);
        TapHeroPlayfabDataModel.PlayfabGlobalGameModel globalgameModel = new TapHeroPlayfabDataModel.PlayfabGlobalGameModel(this);
        TapHeroPlayfabDataModel.LocalizationGameModel localizationModel = new TapHeroPlayfabDataModel.LocalizationGameModel(LocalizationModel.Instance);
        

        
        TapHeroPlayfabDataModel.PlayfabGameModel gameModel = new TapHeroPlayfabDataModel.PlayfabGameModel{PlayerModel = playerModel, StageModel = stageModel, GizmoModel = gizmoModel, HeroModel = heroModel, SkillModel = skillModel, PowerUpModel = powerUpModel, EquipmentModel = equipmentModel, AchievementsModel = achievementsModel, SettingsModel = settingsModel, GlobalGameModel = globalgameModel, LocalizationModel = localizationModel};
       
        return gameModel;
    }

    /// <summary>
    /// Serializes the snapshot to compact JSON with FullSerializer and records its SHA1 under
    /// "HASH" before returning it. LoadSavedString compares against that stored hash, so the string
    /// must be stored exactly as returned. AssertSuccessWithoutWarnings throws on any serializer
    /// error or warning.
    /// </summary>
    public string GetSaveString()
    {
        fsData fd;
        fsSerializer sz = new fsSerializer();
        
        fsResult sr = sz.TrySerialize(typeof(Dictionary<string, object>),GetGameModel(), out fd);
        sr.AssertSuccessWithoutWarnings();
        
        string saveString = fsJsonPrinter.CompressedJson(fd);
        
        PlayerPrefs.SetString("HASH", Utils.SHA1Sum(saveString));
        PlayerPrefs.Save();
        
        return saveString;
    }

    /// <summary>
    /// A result equal to PlayfabManager.NoProfileData means the account has no stored progress, so
    /// the first-install defaults are built and saved instead; in both cases OnSaveDataLoaded fires
    /// afterwards.
    /// </summary>
    public void LoadSaveDataFromPlayfab(TapHeroPlayfabDataModel.PlayfabGameModel gameModel)
    {
		if (gameModel.Result != PlayfabManager.NoProfileData)
		{
			PlayerModel.Instance.SetModel(gameModel.PlayerModel);

			StageModel.Instance.SetModel(gameModel.StageModel);
			GizmoModel.Instance.SetModel(gameModel.GizmoModel);
			HeroesModel.Instance.SetModel(gameModel.HeroModel);
			SkillModel.Instance.SetModel(gameModel.SkillModel);
			PowerUpModel.Instance.SetModel(gameModel.PowerUpModel);
			EquipmentModel.Instance.SetModel(gameModel.EquipmentModel);
			LocalizationModel.Instance.SetModel(gameModel.LocalizationModel);
			AchievementsModel.Instance.SetModel(gameModel.AchievementsModel);
			SettingsModel.Instance.SetModel(gameModel.SettingsModel);
			// Copies the global snapshot's values onto this GameModel by reflection, restoring the
			// options and flags captured in GetGameModel.
			ReflectionUtils.AssignByReflection(gameModel.GlobalGameModel, this);
			
			LastLoadedSaveDataTimeStamp = gameModel.LastSaveDate;
			
			if (OnSaveDataLoaded != null)
			{
				OnSaveDataLoaded();
			}
		}
		else
		{
			InitForFirstInstall();
			
			if (OnSaveDataLoaded != null)
			{
				OnSaveDataLoaded();
			}
		}
    }
    
    /// <summary>
    /// Puts the models into a stage-1 state with no gold or playtime, the default language and
    /// flying reward videos on, then notifies OnSaveDataLoaded; unlike InitForFirstInstall it saves
    /// nothing.
    /// </summary>
    public void LoadSaveDataForProgressionTool()
    {
	    
	    StageModel.Instance.SetStageProgress(1, 1, 0, true);
	    PlayerModel.Instance.Gold = 0;
	    PlayerModel.Instance.UncollectedGold= 0;
	    PlayerModel.Instance.PlayTime = 0;
	    GameModel.Instance.SetOptionsAutoAdvance(true);
	    GameController.Instance.IsGraduating = false;
	    Language language = LocalizationModel.Instance.GetDefaultLanguage();
	    LocalizationModel.Instance.SetLanguage(language);
	    GameModel.Instance.OptionsFlyingRewardVideo = true;
	    PlayerModel.Instance.PlayerInfoNormal.LoadPlayerFromSave(1);
	    
	    if (OnSaveDataLoaded != null)
	    {
		    OnSaveDataLoaded();
	    }
    }

    /// <summary>
    /// Restores progress from a local JSON string; null or empty input is treated as a first
    /// install.
    /// </summary>
    public void LoadSavedString(string json)
    {
	    if (json != null && json.Length >= 1)
	    {
		    try
		    {
			    

			    // A hash mismatch does not stop the load; it only flags the player through
			    // SetIsCheater once the player model has been applied. For example, a save changed
			    // after GetSaveString wrote it yields a different SHA1, so isSameHash is false.
			    string savedHash = PlayerPrefs.GetString("HASH");
			    var hash = Utils.SHA1Sum(json);
			    bool isSameHash = savedHash.Equals(hash);

			    fsData fd = fsJsonParser.Parse(json);
			    object deserialized = null;            
			    fsSerializer sz = new fsSerializer();
			    fsResult sr = sz.TryDeserialize(fd, typeof(TapHeroPlayfabDataModel.PlayfabGameModel), ref deserialized); 
			    sr.AssertSuccessWithoutWarnings();
			    TapHeroPlayfabDataModel.PlayfabGameModel saveData = (TapHeroPlayfabDataModel.PlayfabGameModel)deserialized;

			    PlayerModel.Instance.SetModel(saveData.PlayerModel);
			    if (!isSameHash)
				    PlayerModel.Instance.SetIsCheater(true);

			    StageModel.Instance.SetModel(saveData.StageModel);
			    GizmoModel.Instance.SetModel(saveData.GizmoModel);
			    HeroesModel.Instance.SetModel(saveData.HeroModel);
			    SkillModel.Instance.SetModel(saveData.SkillModel);
			    PowerUpModel.Instance.SetModel(saveData.PowerUpModel);
			    EquipmentModel.Instance.SetModel(saveData.EquipmentModel);
			    LocalizationModel.Instance.SetModel(saveData.LocalizationModel);
			    AchievementsModel.Instance.SetModel(saveData.AchievementsModel);
			    SettingsModel.Instance.SetModel(saveData.SettingsModel);
			    ReflectionUtils.AssignByReflection(saveData.GlobalGameModel, this);
		    }
		    catch (Exception e)
		    {
			    Debug.LogError("Error Loading GameModel Info ");
			    Debug.LogError(e.Message);

			    Debug.LogError("Failed to Load Save File " + e.Message + "\n" + e.StackTrace + "\n"+json);
		    }
	    }
	    else
	    {
		    InitForFirstInstall();
	    }
    }
    
    
    /// <summary>
    /// Starts a brand new profile. It applies the new-game state, zeroes all playtimes, sets the
    /// default language, high quality and full volumes, then saves the resulting snapshot through
    /// PlayfabManager.
    /// </summary>
    private void InitForFirstInstall()
    {
	    InitForNewGame();
	    PlayerModel.Instance.PlayTime = 0;
	    PlayerModel.Instance.PlayTimeGraduation = 0;
	    PlayerModel.Instance.PlayTimeLastGraduation = 0;
	    Language language = LocalizationModel.Instance.GetDefaultLanguage();
	    LocalizationModel.Instance.SetLanguage(language);
	    GameModel.Instance.OptionsFlyingRewardVideo = true;
	    SettingsModel.Instance.SetHighQuality();
	    SettingsModel.Instance.SetSoundVolume(1.0f);
	    SettingsModel.Instance.SetMusicVolume(1.0f);
	    PlayerModel.Instance.PlayerInfoNormal.LoadPlayerFromSave(1);
	    PlayfabManager.Instance.SaveGameData(this.GetGameModel());
    }
    
    /// <summary>
    /// Shared by first install, graduation and the QA reset. The start level is read only after the
    /// level-1 player info has been loaded, then stage progress is set to it, gold is zeroed and
    /// the menu buttons are re-enabled.
    /// </summary>
    public void InitForNewGame()
    {
	    PlayerModel.Instance.PlayerInfoNormal.LoadPlayerFromSave(1);
	    int startLevel = PlayerModel.Instance.GetStartLevel();
	    StageModel.Instance.SetStageProgress(startLevel, startLevel, 0, true);
	    PlayerModel.Instance.Gold = 0;
	    PlayerModel.Instance.UncollectedGold= 0;
	    GameModel.Instance.SetOptionsAutoAdvance(true);
	    GameController.Instance.IsGraduating = false;
		GameController.Instance.EnableMenuButtons();
    }

    private void NameSettledFirstTime()
    {
    }

    #endregion

    #region PRESTIGE
    /// <summary>
    /// Performs a prestige reset: IsGraduating is raised and IsGameLoaded lowered for the whole
    /// reset, and any coins on the stage are collected first.
    /// </summary>
    public void DoGraduation()
    {
        GameController.Instance.IsGraduating = true;
        GameController.Instance.IsGameLoaded = false;

        DroppedCoin.CollectAllStageCoins();


	// These stats are read before any reset, so the analytics event reports the values the player
	// graduated with.
	int Allies = HeroesModel.Instance.getAllAlliesLevel();
	int Level = (int)PlayerModel.Instance.PlayerInfo.PlayerLevel;
	double Damage = PlayerModel.Instance.PlayerInfo.CurrentDamage;
	double Dps = HeroesModel.Instance.CurrentAllHeroDPS;
        if (!IsForceReset)
        {
            PlayerModel.Instance.GoldLostToPrestige += PlayerModel.Instance.Gold;
            PlayerModel.Instance.DpsLostToPrestige += HeroesModel.Instance.CurrentAllHeroDPS;
            PlayerModel.Instance.LastReborn = GameController.Instance.GetCurrentLocalTime();
            PlayerModel.Instance.SaveTimeGraduation();
            // The fragment count depends on current hero levels, so it must be computed before
            // ResetHeroes runs below.
            double fragments = GeGraduationFragmentCount();
            DroppedItemsController.Instance.ShowFragment(fragments, Vector3.up * 2f, false, 30);
            PlayerModel.Instance.FirebaseCurrencyEvents("Fragment", fragments, "Graduation");
            Singleton<EquipmentModel>.Instance.UnlockRebornEquipment();
        }

        


        Singleton<SkillModel>.Instance.ResetSkills();
        Singleton<PlayerModel>.Instance.RemoveAllStatBonus();
        Singleton<HeroesModel>.Instance.ResetHeroes();

        // Counted before the analytics call, so GetGraduations already includes this graduation.
        AchievementsModel.AddAchieveMetric(Metrics.Graduations, 1);
        InitForNewGame();
        Singleton<MenuInstances>.Instance.AlliesPanel.HandleGraduation();
        Singleton<MenuInstances>.Instance.PlayerPanel.ResetRebornButton();
        Singleton<MenuInstances>.Instance.PerksPanel.ResetPanel();
        PlayerMainPanel.Instance.ResetNewIconNotifications();
        FirebaseEventGraduation(AchievementsModel.GetGraduations(), Level,
            Allies, Damage, Dps);

        // The three delegates fire in the same order as a normal load, and IsGameLoaded becomes
        // true again only after all of them have run.
        if (GameController.SaveLoadedDelegate != null)
        {
            GameController.SaveLoadedDelegate();
        }

        if (GameController.ModelsLoadedDelegate != null)
        {
            GameController.ModelsLoadedDelegate();
        }

        if (GameController.GameLoadedDelegate != null)
        {
            GameController.GameLoadedDelegate();
        }

        GameController.Instance.IsGameLoaded = true;
        IsForceReset = false;
        HeroesModel.Instance.UpdateAllDPS();


        // On Android, a player who has not voted gets the rating panel 10 seconds later.
        if (Application.platform == RuntimePlatform.Android && !GameModel.Instance.HasPlayerVoted)
        {
            StartCoroutine(ShowCalificationPanelAfterTime(10));
        }
        // Persisted so the flag stays false across launches; Awake reads it back.
        if (FirstTimeRebirth)
        {
	        PlayerPrefs.SetString("FirstTimeRebirth", "false");
	        PlayerPrefs.Save();
	        FirstTimeRebirth = false;
        }
        
    }
    
    /// <summary>
    /// Adds the ally-level part and the stage part, each passed through Mathf.Round as a float; for
    /// example, an ally part of 3 and a stage part of 7 give 10 fragments.
    /// </summary>
    public double GeGraduationFragmentCount()
    {
        double fragments = 0;
        
        fragments += Mathf.Round((float)GetAlliesLevelGraduationFragments());
        fragments += Mathf.Round((float)GetUnlockedStageGraduationFragments());

        return fragments;
    }

    /// <summary>
    /// Sums the levels of every unlocked hero that is not dead; each 1000 levels is worth one
    /// fragment, scaled by 1 plus the GraduationFragment stat bonus. Example: levels summing to
    /// 2500 with a 0.2 bonus give 2.5 × 1.2 = 3; with no bonus, 2.5 rounds to 2 because Math.Round
    /// rounds halves to even.
    /// </summary>
    public double GetAlliesLevelGraduationFragments()
    {
        int allysOverall = 0;
        foreach (HeroInfo hero in HeroesModel.Instance.AllHeroInfo.Values)
        {
            if (hero.IsUnlocked() && !hero.IsDead)
            {
                allysOverall += (int)hero.HeroLevel;
            }
        }
        double value = Singleton<PlayerModel>.Instance.GetStatBonus(BonusType.GraduationFragment);
        int allyLevelsPerFragment = 1000;
        return Math.Round((double)allysOverall / allyLevelsPerFragment * (1 + value));
    }

    /// <summary>
    /// Gives nothing at or below stage 75; above that, the stages past 75 divided by 15 are raised
    /// to the power 1.7 and rounded up. Example: UnlockedStage 120 gives 45 / 15 = 3, and 3^1.7 ≈
    /// 6.47 rounds up to 7 fragments.
    /// </summary>
    public double GetUnlockedStageGraduationFragments()
    {
        int firstStage = 75;
        int increaseStageInterval = 15;
        double power = 1.7;
        
        return Math.Ceiling(Math.Pow((Math.Max(0, StageModel.Instance.UnlockedStage - firstStage) / increaseStageInterval), power));
    }

    #endregion

    #region OPTIONS_METHODS

    public void SetOptionsAutoAdvance(bool value)
    {
        OptionsAutoAdvance = value;
    }

    public void SetOptionsFlyingRewardVideo(bool value)
    {
        OptionsFlyingRewardVideo = value;
    }

	#endregion

	#region GAMEDELETION_PROCESSING

	/// <summary>
	/// Performs a full wipe. It follows the DoGraduation flow without the fragment reward or
	/// equipment unlock, and adds locking every unlocked skill, zeroing diamonds and fragments, and
	/// resetting gizmos, achievements, equipment and all playtimes.
	/// </summary>
	public void ResetGameQA()
    {
        GameController.Instance.IsGraduating = true;
        GameController.Instance.IsGameLoaded = false;
        
        DroppedCoin.CollectAllStageCoins();
        
        if (!IsForceReset)
        {
            PlayerModel.Instance.GoldLostToPrestige += PlayerModel.Instance.Gold;
            PlayerModel.Instance.DpsLostToPrestige += HeroesModel.Instance.CurrentAllHeroDPS;
            PlayerModel.Instance.LastReborn = GameController.Instance.GetCurrentLocalTime();
         
        }
        
        PlayerModel.Instance.DeactivateAllActiveSkills();

        foreach (var skill in SkillModel.Instance.AllSkillInfo.Values)
        {
            if (skill.IsUnlocked)
            {
                SkillModel.Instance.LockSkill((int)skill.SkillID);
                // The cast relies on IsActive marking active skills; their timers are cleared so
                // cooldowns do not carry into the new game.
                if (skill.IsActive)
                    ((ActiveSkillInfo)skill).ResetTimers();
            }
        }

        PlayerModel.Instance.RemoveAllStatBonus();

        foreach (var hero in HeroesModel.Instance.AllHeroInfo.Values)
        {
            hero.ResetHero();
        }

        PlayerModel.Instance.SetDiamonds(0);
        PlayerModel.Instance.Fragments = 0; 
        GizmoModel.Instance.ResetGizmos();
        AchievementsModel.Instance.HardReset();
        EquipmentModel.Instance.ResetEquipment();
        
        InitForNewGame();
        PlayerModel.Instance.PlayTime = 0;
        PlayerModel.Instance.PlayTimeGraduation = 0;
        PlayerModel.Instance.PlayTimeLastGraduation = 0;
        
        // Damage listeners refresh only after stat bonuses and heroes are reset and InitForNewGame
        // has run.
        if (GameController.UpdateAllDamageDelegate != null)
            GameController.UpdateAllDamageDelegate();
        Singleton<MenuInstances>.Instance.AlliesPanel.HandleGraduation();
        Singleton<MenuInstances>.Instance.PlayerPanel.ResetRebornButton();
        Singleton<MenuInstances>.Instance.PerksPanel.ResetPanel();
        PlayerMainPanel.Instance.ResetNewIconNotifications();

        if (GameController.SaveLoadedDelegate != null)
        {
            GameController.SaveLoadedDelegate();
        }

        if (GameController.ModelsLoadedDelegate != null)
        {
            GameController.ModelsLoadedDelegate();
        }

        if (GameController.GameLoadedDelegate != null)
        {
            GameController.GameLoadedDelegate();
        }

        GameController.Instance.IsGameLoaded = true;
        
        IsForceReset = false;
        HeroesModel.Instance.UpdateAllDPS();
    }
    #endregion

    #region Polls

    /// <summary>
    /// Stored as a string because Awake reads it back with Boolean.Parse; once true, DoGraduation
    /// stops scheduling the rating panel on Android.
    /// </summary>
    public void SetPlayerVoted()
    {
        PlayerPrefs.SetString("HasPlayerVoted", "true");
        PlayerPrefs.Save();
        HasPlayerVoted = true;
    }
    
    #endregion

	public void AcceptPolicyPrivacy()
	{
		PlayerPrefs.SetString("PolicyPrivacy", "true");
		PlayerPrefs.Save();
	}

	#region COROUTINES

	/// <summary>
	/// WaitForSeconds counts scaled time, so a zero timeScale holds the panel back.
	/// </summary>
	IEnumerator ShowCalificationPanelAfterTime(float time)
    {
        yield return new WaitForSeconds(time);
        ModalPanelModel.Instance.CreateCalificationModalPanel();
    }
    #endregion

    #region EVENTS
    /// <summary>
    /// graduation is the count that already includes this graduation, taken from AchievementsModel;
    /// the other values were captured in DoGraduation before the reset, and PlayfabID ties the
    /// event to the account.
    /// </summary>
    void FirebaseEventGraduation(double graduation, int level, int allallylevels, double currentDmg, double currentDps)
    {
        Parameter[] FirebaseEventParam = {
            new Parameter("PlayfabID", PlayfabManager.Instance.PlayfabId),
            new Parameter("Graduation",  graduation),
            new Parameter(FirebaseAnalytics.ParameterLevel, level),
            new Parameter("AllAllyLevels", allallylevels),
            new Parameter("CurrentDMG", currentDmg),
            new Parameter("CurrentDPS", currentDps)
        };
        FirebaseAnalytics.LogEvent("Event_Graduation", FirebaseEventParam);
    }
    #endregion
}
}
