/*
 * Connects the game to a PlayFab backend. On start it logs in, checks for maintenance, loads
 * remote title data and compares the client version before raising OnLoggedIn. Saves are
 * serialized with FullSerializer into compressed JSON and uploaded; then cloud scripts refresh
 * leaderboard extra data, the max stage statistic and an auto-ban check. Loading first reads the
 * stored save version, then either deserializes the current model or deserializes the older v0
 * model and converts it forward. The serializable model classes in the second namespace mirror
 * runtime game models, many turning large doubles into short strings for storage.
 */
using FullSerializer;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using Telvano.Debugging;
using Telvano.TapHero;
using Debugger = Telvano.Debugging.Debugger;
using PlayfabTelvano;
using static PlayfabTelvano.PlayfabDataModelBase;
using TapHeroPlayfabDataModel;

namespace RenmeNex
{
    /// <summary>
    /// Game-specific layer over PlayfabManagerBase: it supplies title ids, reacts to connection
    /// errors and wraps the base save, version and leaderboard calls with this game's model types
    /// and cloud script names.
    /// </summary>
    public class PlayfabManager : PlayfabManagerBase
    {
        /// <summary>
        /// Statistic name shared by the three leaderboard queries below.
        /// </summary>
        private const string STAGE_LEADERBOARD = "MaxStage";
        private const string PLAYFAB_TAG = "PLAYFAB";

        /// <summary>
        /// Compared in GetGameData with the Result field of the raw response; when it matches, the
        /// fetched save version is overridden with CurrentSaveVersion.
        /// </summary>
        public const int NoProfileData = 403;

        /// <summary>
        /// Save format version that SetSaveDataVersion writes and that GetGameData deserializes
        /// directly; a stored version of 0 is converted, and any other mismatching value makes
        /// GetGameData call nothing back.
        /// </summary>
        public int CurrentSaveVersion;

        /// <summary>
        /// Makes ErrorProcess open the retry panel once; this class only ever sets it to true.
        /// </summary>
        public bool RetryPanelShown;
        /// <summary>
        /// Realtime since startup captured when the retry panel is first opened.
        /// </summary>
        public float LastTimeWithConnection;

        public static PlayfabManager s_instance;
        public static string PlayfabDevelopmentId { get { return "YOUR_DEV_TITLE_ID"; } }
        public static string PlayfabReleaseId { get { return "YOUR_RELEASE_TITLE_ID"; } }

        /// <summary>
        /// Lazy lookup: while s_instance is null, each access searches for a GameObject named
        /// "PlayfabManager" and caches its component; it returns null if no such object exists.
        /// </summary>
        public static PlayfabManager Instance
        {
            get
            {
                // If there is no Instance, find it
                if (s_instance == null)
                {
                    var go = GameObject.Find("PlayfabManager");
                    if (go != null)
                        s_instance = go.GetComponent<PlayfabManager>();
                }

                return s_instance;
            }
        }

        /// <summary>
        /// Raised only from OnLoginSuccessful after the version check passes; it is invoked without
        /// a null check, so a listener must be assigned first.
        /// </summary>
        public OnEvent OnLoggedIn;

        #region Utils

        /// <summary>
        /// Unity calls this once on the first frame; the chain is login, then maintenance info,
        /// then OnLoginSuccessful, each step starting only inside the previous step's success
        /// callback.
        /// </summary>
        private void Start()
        {
            Login(() =>
            {
                // Maintenance stops the chain if Enabled is set, or if EnabledByDate is set and
                // RemainingSeconds is positive; for example EnabledByDate with RemainingSeconds 0
                // falls through to OnLoginSuccessful.
                GetMaintenanceInfo(maintenanceInfo =>
                {
                    //Se mira si estamos en el rango de dias de mantenimiento.
                    if (maintenanceInfo.Enabled || (maintenanceInfo.EnabledByDate && maintenanceInfo.RemainingSeconds > 0))
                    {
                        Debug.LogError("Estamos en modo mantenimiento, gestionarlo.");
                        // Listeners receive the remaining seconds; the return keeps
                        // OnLoginSuccessful and OnLoggedIn from running.
                        OnMaintenanceEnabled?.Invoke(maintenanceInfo.RemainingSeconds);

                        Debug.Log("maintenanceInfo.RemainingSeconds: " + maintenanceInfo.RemainingSeconds);
                        return;
                    }

                    OnLoginSuccessful();
                },
                () =>
                {
                    // A failed maintenance lookup ends the chain silently, so OnLoggedIn is never
                    // raised for this session.
                    return;
                });
            });
        }

        /// <summary>
        /// En caso de login exitoso (y ausencia de mantenimiento), obtenemos los remote data y comprobamos la versión.
        /// </summary>
        public void OnLoginSuccessful()
        {
            // The version strings compared below are read from TapHeroValues after SetGameConfig
            // has applied the fetched title data to it.
            GetTitleData(result =>
            {
                TapHeroValues values = new TapHeroValues();
                values.SetGameConfig(typeof(TapHeroValues), result);
                bool correctVersion = true;
                string latestVersion = string.Empty;


                // The editor is checked against the Android version; every other non-Android
                // platform is checked against IOS_VERSION.
                if (Application.isEditor || Application.platform == RuntimePlatform.Android)
                {
                    latestVersion = TapHeroValues.ANDROID_VERSION;
                    correctVersion = CheckVersion(TapHeroValues.ANDROID_VERSION);
                }
                else
                {
                    latestVersion = TapHeroValues.IOS_VERSION;
                    correctVersion = CheckVersion(TapHeroValues.IOS_VERSION);
                }

                if (correctVersion)
                {
                    // Login is only announced as complete when the version check passes.
                    OnLoggedIn.Invoke();
                }
                else
                {
                    // On a mismatch the update panel is shown and OnLoggedIn is not raised,
                    // leaving the game blocked at the loader.
                    Loader.Instance.ShowUpdateGamePanel();
                    Debug.LogError($"Descarga la última versión de la aplicación para jugar. Local [{Application.version}]. Última version [{latestVersion}]");
                    OnIncorrectLocalVersion?.Invoke(Application.version, latestVersion);
                }
            });
        }

        /// <summary>
        /// Método que se encargará de reiniciar la app en caso de recuperar la conexión tras un error de conexión
        /// Cancelará todas las animaciones, reseteará el LeanTween y volverá a empezar la app.
        /// </summary>
        public void OnConnectionRecovered()
        {
            // Running tweens are cancelled and LeanTween reset before the reload starts, so
            // animations from the old session do not carry over.
            LeanTween.cancelAll();
            LeanTween.reset();

            // The reloader lives on a fresh GameObject marked DontDestroyOnLoad, so it survives
            // the scene load it triggers.
            GameObject reloaderObject = new GameObject();
            var reloader = reloaderObject.AddComponent<GameReloader>();
            reloader.StartReloading();

            DontDestroyOnLoad(reloaderObject);
        }

        /// <summary>
        /// The base class receives the title ids through these two overrides.
        /// </summary>
        protected override string GetPlayfabDevelopmentId()
        {
            return PlayfabDevelopmentId;
        }

        protected override string GetPlayfabReleaseId()
        {
            return PlayfabReleaseId;
        }

        /// <summary>
        /// Adds nothing to the base behaviour; it is an extension point.
        /// </summary>
        public override void UpdateLoggedIn(bool value)
        {
            base.UpdateLoggedIn(value);
        }
        #endregion

        /// <summary>
        /// Only ServiceUnavailable triggers any handling; every other error code falls through to
        /// the empty default case.
        /// </summary>
        public override void ErrorProcess(PlayFabErrorCode error, Action cancelledRequest = null)
        {
            switch (error)
            {
                case PlayFabErrorCode.ServiceUnavailable:
                    // ConnectionLost is raised only when a session was active, telling a dropped
                    // session apart from a failure before login; LoggedIn is cleared in both
                    // cases.
                    if (LoggedIn) ConnectionLost = true;
                    LoggedIn = false;

                    //Mostramos el panel de reintentar reconexión
                    if (!RetryPanelShown)
                    {
                        // The timestamp and panel are set only on the first failure; later errors
                        // while the panel is open leave LastTimeWithConnection unchanged.
                        LastTimeWithConnection = Time.realtimeSinceStartup;
                        RetryPanelShown = true;
                        ModalPanelModel.Instance.CreateConnectionRetryPanel();
                    }
                    // Unlike the panel, OnDisconnected fires on every ServiceUnavailable error.
                    OnDisconnected?.Invoke();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Stores CurrentSaveVersion in the cloud through the base call; GetGameData later reads it
        /// back to choose a deserializer.
        /// </summary>
        public void SetSaveDataVersion()
        {
            SetSaveVerion(CurrentSaveVersion, () =>
            {
                Debugger.Log(PLAYFAB_TAG, "Save version establecido en la nube correctamente.");
            });
        }

        public void SaveGameData(PlayfabGameModel playfabGameModel)
        {
            // Save compressed json of game data
            playfabGameModel.LastSaveDate = GameController.Instance.ServerPlayfabTime.AddSeconds(Time.realtimeSinceStartup);
            // LastSaveDate above is ServerPlayfabTime shifted by the seconds since app start; for
            // example 10:00:00 plus 90.5 seconds is 10:01:30.5, which the format below writes as
            // 10:01:30.
            fsData jsonData;
            var serializer = new fsSerializer();
            // The format has no fractional seconds or time zone, and the same string is set on
            // every serializer and deserializer in GetGameData, so dates round-trip between save
            // and load.
            serializer.Config.CustomDateTimeFormatString = "MM/dd/yyyy HH:mm:ss";
            // AssertSuccessWithoutWarnings throws if serialization fails or reports warnings, in
            // which case nothing is uploaded.
            serializer.TrySerialize(typeof(PlayfabGameModel), playfabGameModel, out jsonData).AssertSuccessWithoutWarnings();
            var json = fsJsonPrinter.CompressedJson(jsonData);
            // After a successful upload, UpdateMaxStage runs only once UpdateExtraData succeeds,
            // while AutoBan starts right away without waiting for either.
            UploadComplexDataModel(json, () =>
            {
                Debugger.Log(PLAYFAB_TAG, "Partida guardada en la nube correctamente.");
                UpdateExtraData(UpdateMaxStage);
                AutoBan();
            }, () =>
            {
                Debugger.LogError(PLAYFAB_TAG, "Error subiendo partida guardada a la nube.");
            });
        }

        /// <summary>
        /// A blank PlayfabGameModel is serialized exactly like a real save and the resulting JSON
        /// is passed to GetComplexDataModel with the request.
        /// </summary>
        public void GetGameData(Action<PlayfabGameModel> onSuccess)
        {
            //DESERIALIZAR
            fsData jsonData;
            var serializer = new fsSerializer();
            serializer.Config.CustomDateTimeFormatString = "MM/dd/yyyy HH:mm:ss";
            serializer.TrySerialize(typeof(PlayfabGameModel), new PlayfabGameModel(), out jsonData).AssertSuccessWithoutWarnings();
            var json = fsJsonPrinter.CompressedJson(jsonData);
            // The stored save version is fetched first, and the data request starts only inside
            // its callback, so the branch below always has a version.
            GetSaveVerion((int version) =>
            {
                GetComplexDataModel(json, (string result) =>
                {
                    // The raw result is read twice: JsonUtility extracts the Result code, and
                    // fsJsonParser parses the whole text for the model deserializers.
                    var response = JsonUtility.FromJson<PlayfabStandardResponseModel>(result);
                    if (response.Result == NoProfileData) // If the response was No Data we asume it's because it was the first access for V4 version
                        version = CurrentSaveVersion; // As we know the last update didn't have any records, we asume we are lvl 0

                    fsData data = fsJsonParser.Parse(result);
                    // With CurrentSaveVersion 1, a stored version of 1 takes this branch and a
                    // stored 0 takes the v0 branch; a stored 2 matches neither, and onSuccess is
                    // never called.
                    if (version == CurrentSaveVersion)
                    {
                        Debugger.Log(PLAYFAB_TAG, "Obtenido save versión  -> " + version);
                        PlayfabGameModel output = null;

                        var deserializer = new fsSerializer();
                        deserializer.Config.CustomDateTimeFormatString = "MM/dd/yyyy HH:mm:ss";
                        var ret = deserializer.TryDeserialize(data, ref output);
                        ret.AssertSuccessWithoutWarnings();
                        onSuccess(output);
                    }
                    else if (version == 0)
                    {
                        Debugger.Log(PLAYFAB_TAG, "Obtenido save versión anterior -> " + version);
                        PlayfabGameModelv0 output = null;

                        var deserializer = new fsSerializer();
                        deserializer.Config.CustomDateTimeFormatString = "MM/dd/yyyy HH:mm:ss";
                        var ret = deserializer.TryDeserialize(data, ref output);
                        ret.AssertSuccessWithoutWarnings();
                        // The v0 model is upgraded through the PlayfabGameModel conversion
                        // constructor, so callers only ever receive the current model type.
                        onSuccess(new PlayfabGameModel(output));
                    }
                }, () =>
                {
                    // On failure only an error is logged; onSuccess is not called, so callers get
                    // no completion signal.
                    Debugger.LogError(PLAYFAB_TAG, "Error obteniendo partida guardada de la nube.");
                });
            });
        }

        public void GetGlobalLeaderBoard(Action<List<TapHeroLeaderboardEntry>> onSuccess)
        {
            // Requests 100 entries starting at position 0 and wraps each one in
            // TapHeroLeaderboardEntry, which parses its extra data.
            GetLeaderboard(0, 100, STAGE_LEADERBOARD, (List<LeaderboardEntryModel> leaderboardList) => onSuccess(leaderboardList.Select(item => new TapHeroLeaderboardEntry(item)).ToList()));
        }


        public void GetLocalLeaderBoard(Action<List<TapHeroLeaderboardEntry>> onSuccess)
        {
            // Same wrapping as the global board, but the 100 entries are taken around the player's
            // own position.
            GetLeaderboardAroundPlayer(100, STAGE_LEADERBOARD, (List<LeaderboardEntryModel> leaderboardList) => onSuccess(leaderboardList.Select(item => new TapHeroLeaderboardEntry(item)).ToList()));
        }

        public void GetPlayerLeaderBoardEntry(Action<List<TapHeroLeaderboardEntry>> onSuccess)
        {
            // A count of 1 around the player yields just the player's entry, still delivered as a
            // list.
            GetLeaderboardAroundPlayer(1, STAGE_LEADERBOARD, (List<LeaderboardEntryModel> leaderboardList) => onSuccess(leaderboardList.Select(item => new TapHeroLeaderboardEntry(item)).ToList()));
        }

        /// <summary>
        /// Calls the UpdateMaxStage cloud script; on failure it passes itself to ErrorProcess as
        /// the request to retry, and on success it advances the base class's request queue.
        /// </summary>
        public void UpdateMaxStage()
        {
            var request = new ExecuteCloudScriptRequest();
            request.FunctionName = "UpdateMaxStage";
            request.GeneratePlayStreamEvent = true;

            PlayFabClientAPI.ExecuteCloudScript(request, result =>
            {
                Debugger.Log(PLAYFAB_TAG, "UpdateMaxStage SUCCESSFUL");
                ProcessNextEnqueuedRequest();
            },
            error =>
            {
                ErrorProcess(error.Error, UpdateMaxStage);
                Debugger.Log(PLAYFAB_TAG, "UpdateMaxStage FAILED: " + error.ErrorMessage);
            }, null, null);
        }

        public void UpdateExtraData(Action onSuccess)
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "UpdateExtraData",
                GeneratePlayStreamEvent = true
            };

            PlayFabClientAPI.ExecuteCloudScript(request, result =>
            {
                Debugger.Log(PLAYFAB_TAG, "UpdateExtraData SUCCESSFUL");
                // The caller's continuation runs before the queue advances; on failure the retry
                // lambda keeps the same onSuccess.
                onSuccess();
                ProcessNextEnqueuedRequest();
            },
            error =>
            {
                ErrorProcess(error.Error, () => UpdateExtraData(onSuccess));
                Debugger.Log(PLAYFAB_TAG, "UpdateExtraData FAILED: " + error.ErrorMessage);
            });
        }

        /// <summary>
        /// Calls the AutoBan cloud script with the same success and retry pattern as
        /// UpdateMaxStage.
        /// </summary>
        public void AutoBan()
        {
            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "AutoBan",
                GeneratePlayStreamEvent = true
            };

            PlayFabClientAPI.ExecuteCloudScript(request, result =>
            {
                Debugger.Log(PLAYFAB_TAG, "AutoBan SUCCESS");
                ProcessNextEnqueuedRequest();
            },
            error =>
            {
                ErrorProcess(error.Error, AutoBan);
                Debugger.Log(PLAYFAB_TAG, "AutoBan FAILED: " + error.ErrorMessage);
            });
        }
        /// <summary>
        /// Target of the JSON stored after "ExtraData=" in leaderboard extra values; JsonUtility
        /// matches the field by name.
        /// </summary>
        public class LeaderboardExtraData
        {
            public int MaxHLvl;
        }
    }
}
namespace TapHeroPlayfabDataModel
{
    /// <summary>
    /// Current save format. Its parameterless constructor is what GetGameData serializes to build
    /// its blank template.
    /// </summary>
    [Serializable]
    public class PlayfabGameModel : PlayfabModel
    {
        public PlayfabPlayerModel PlayerModel;
        public PlayfabStageModel StageModel;
        public PlayfabGizmoModel GizmoModel;
        public PlayfabHeroModel HeroModel;
        public PlayfabSkillModel SkillModel;
        public PlayfabPowerUpModel PowerUpModel;
        public PlayfabEquipmentModel EquipmentModel;
        public PlayfabAchievementsModel AchievementsModel;
        public PlayfabSettingsModel SettingsModel;
        public PlayfabGlobalGameModel GlobalGameModel;
        public LocalizationGameModel LocalizationModel;
        public DateTime LastSaveDate;

        public PlayfabGameModel() { }

        /// <summary>
        /// Upgrades a v0 save: the player, gizmo and skill parts are converted, while the other
        /// parts share the same types and are assigned by reference.
        /// </summary>
        public PlayfabGameModel(PlayfabGameModelv0 oldModel)
        {
            PlayerModel = new PlayfabPlayerModel(oldModel.PlayerModel);
            StageModel = oldModel.StageModel;
            GizmoModel = new PlayfabGizmoModel(oldModel.GizmoModel);
            HeroModel = oldModel.HeroModel;
            SkillModel = new PlayfabSkillModel (oldModel.SkillModel);
            PowerUpModel = oldModel.PowerUpModel;
            EquipmentModel = oldModel.EquipmentModel;
            AchievementsModel = oldModel.AchievementsModel;
            SettingsModel = oldModel.SettingsModel;
            GlobalGameModel = oldModel.GlobalGameModel;
            LocalizationModel = oldModel.LocalizationModel;
            LastSaveDate = oldModel.LastSaveDate;
        }
    }

    /// <summary>
    /// Older save layout; it differs from the current one only in the player, gizmo and skill
    /// parts, which store amounts as doubles.
    /// </summary>
    [Serializable]
    public class PlayfabGameModelv0: PlayfabModel
    {
        public PlayfabPlayerModelv0 PlayerModel;
        public PlayfabStageModel StageModel;
        public PlayfabGizmoModelv0 GizmoModel;
        public PlayfabHeroModel HeroModel;
        public PlayfabSkillModelv0 SkillModel;
        public PlayfabPowerUpModel PowerUpModel;
        public PlayfabEquipmentModel EquipmentModel;
        public PlayfabAchievementsModel AchievementsModel;
        public PlayfabSettingsModel SettingsModel;
        public PlayfabGlobalGameModel GlobalGameModel;
        public LocalizationGameModel LocalizationModel;
        public DateTime LastSaveDate;
    }

    /// <summary>
    /// Stored player state; large amounts are kept as strings produced by
    /// Utils.ShowDoubleInShortString instead of doubles.
    /// </summary>
    [Serializable]
    public class PlayfabPlayerModel
    {
        public int PlayerLevel;
        public DateTime LastActiveTimeNormal;
        public int Diamonds;
        public int UsedDiamonds;
        public bool HasOfflineGold;
        public bool SkipOfflineGold;
        public bool IsCheater;
        public double PlayTime;
        public DateTime LastReborn;
        public double PlayTimeGraduation;
        public double PlayTimeLastGraduation;

        public string GoldNormal;
        public string FragmentsNormal;
        public string OriginalTimeOffset;
        public string GoldLostToGraduation;
        public string DpsLostToGraduation;
        public string UncollectedGoldNormal;

        /// <summary>
        /// Counts are cast to int, and PlayTime is read from the PlayerModel.Instance singleton
        /// rather than from the model argument.
        /// </summary>
        public PlayfabPlayerModel(PlayerModel model)
        {
            Diamonds = (int)model.Diamonds;
            UsedDiamonds = (int)model.UsedDiamonds;
            PlayerLevel = (int)model.PlayerInfoNormal.PlayerLevel;

            LastActiveTimeNormal = model.LastActiveTimeNormal;
            HasOfflineGold = model.HasOfflineGold;
            SkipOfflineGold = model.SkipOfflineGold;
            IsCheater = model.IsCheater;
            PlayTime = PlayerModel.Instance.PlayTime;
            PlayTimeGraduation = model.PlayTimeGraduation;
            PlayTimeLastGraduation = model.PlayTimeLastGraduation;
            LastReborn = model.LastReborn;
            
            GoldNormal = Utils.ShowDoubleInShortString(model.GoldNormal);
            FragmentsNormal = Utils.ShowDoubleInShortString(model.FragmentsNormal);
            OriginalTimeOffset = Utils.ShowDoubleInShortString(model.OriginalTimeOffset);
            GoldLostToGraduation = Utils.ShowDoubleInShortString(model.GoldLostToGraduation);
            DpsLostToGraduation = Utils.ShowDoubleInShortString(model.DpsLostToGraduation);
            UncollectedGoldNormal = Utils.ShowDoubleInShortString(model.UncollectedGoldNormal);
        }
        /// <summary>
        /// Fields that v0 lacks, such as UsedDiamonds and both graduation play times, keep their
        /// default of zero; the float PlayTime widens to double, and the v0 sync fields are
        /// dropped.
        /// </summary>
        public PlayfabPlayerModel(PlayfabPlayerModelv0 oldModel)
        {
            Diamonds = oldModel.Diamonds;
            PlayerLevel = oldModel.PlayerLevel;
            LastActiveTimeNormal = oldModel.LastActiveTimeNormal;
            HasOfflineGold = oldModel.HasOfflineGold;
            SkipOfflineGold = oldModel.SkipOfflineGold;
            IsCheater = oldModel.IsCheater;
            PlayTime = oldModel.PlayTime;
            LastReborn = oldModel.LastReborn;

            GoldNormal = Utils.ShowDoubleInShortString(oldModel.GoldNormal);
            FragmentsNormal = Utils.ShowDoubleInShortString(oldModel.FragmentsNormal);
            OriginalTimeOffset = Utils.ShowDoubleInShortString(oldModel.OriginalTimeOffset);
            GoldLostToGraduation = Utils.ShowDoubleInShortString(oldModel.GoldLostToGraduation);
            DpsLostToGraduation = Utils.ShowDoubleInShortString(oldModel.DpsLostToGraduation);
            UncollectedGoldNormal = Utils.ShowDoubleInShortString(oldModel.UncollectedGoldNormal);
        }
    }

    /// <summary>
    /// v0 player layout, holding raw doubles plus sync counters that the current model no longer
    /// keeps.
    /// </summary>
    [Serializable]
    public class PlayfabPlayerModelv0
    {
        public int PlayerLevel;
        public DateTime LastActiveTimeNormal;
        public int Diamonds;
        public bool HasOfflineGold;
        public bool SkipOfflineGold;
        public bool IsCheater;
        public int ServerTotalSyncCount;
        public float PlayTime;
        public float PlayTimeSinceLastSyncNormal;
        public DateTime LastReborn;
        public double GoldNormal;
        public double FragmentsNormal;
        public double OriginalTimeOffset;
        public double GoldLostToGraduation;
        public double DpsLostToGraduation;
        public double UncollectedGoldNormal;

        /// <summary>
        /// Reflection copies the matching fields first, then PlayTime and PlayerLevel are
        /// overwritten, so these two assignments win over whatever reflection copied.
        /// </summary>
        public PlayfabPlayerModelv0(PlayerModel model)
        {
            ReflectionUtils.AssignByReflection(model, this);
            PlayTime = (float)PlayerModel.Instance.PlayTime;
            PlayerLevel = (int)model.PlayerInfoNormal.PlayerLevel;
        }
    }

    /// <summary>
    /// Stage progress is copied field by field from the runtime StageModel by reflection.
    /// </summary>
    [Serializable]
    public class PlayfabStageModel
    {
        public int CurrentStage;
        public int UnlockedStage;
        public int KillsInWaveBoy;
        public bool BeenToLatestStageBoy;

        public PlayfabStageModel(StageModel model)
        {
            ReflectionUtils.AssignByReflection(model, this);
        }
    }




    [Serializable]
    public class PlayfabGizmoModel
    {
        public Dictionary<GizmoID, int> GizmoLevels;
        public Dictionary<GizmoID, string> GizmoFragmentsSpent;
        public int NextGizmoSeed;

        /// <summary>
        /// Levels are copied into a new dictionary, and each spent fragment amount is converted to
        /// a short string per key.
        /// </summary>
        public PlayfabGizmoModel(GizmoModel model)
        {
            GizmoLevels = new Dictionary<GizmoID, int>();
            foreach (var g in model.GizmoLevels)
                GizmoLevels.Add(g.Key, g.Value);
            NextGizmoSeed = model.NextGizmoSeed;

            GizmoFragmentsSpent = new Dictionary<GizmoID, string>();
            foreach (var g in model.GizmoFragmentsSpent.Keys)
                GizmoFragmentsSpent[g] = Utils.ShowDoubleInShortString(model.GizmoFragmentsSpent[g]);
        }

        /// <summary>
        /// Unlike the runtime constructor, this one shares the old GizmoLevels dictionary instead
        /// of copying it; only the fragment amounts are rebuilt as strings.
        /// </summary>
        public PlayfabGizmoModel(PlayfabGizmoModelv0 oldmodel)
        {
            GizmoLevels = oldmodel.GizmoLevels;
            NextGizmoSeed = oldmodel.NextGizmoSeed;

            GizmoFragmentsSpent = new Dictionary<GizmoID, string>();
            foreach (var g in oldmodel.GizmoFragmentsSpent.Keys)
                GizmoFragmentsSpent[g] = Utils.ShowDoubleInShortString(oldmodel.GizmoFragmentsSpent[g]);
        }
    }



    /// <summary>
    /// v0 gizmo layout with fragment amounts stored as doubles.
    /// </summary>
    [Serializable]
    public class PlayfabGizmoModelv0
    {
        public Dictionary<GizmoID, int> GizmoLevels;
        public Dictionary<GizmoID, double> GizmoFragmentsSpent;
        public int NextGizmoSeed;

        public PlayfabGizmoModelv0(GizmoModel model)
        {
            ReflectionUtils.AssignByReflection(model, this);
        }
    }






    [Serializable]
    public class PlayfabHeroModel
    {
        public Dictionary<string, int> HeroLevels;
        public Dictionary<string, DateTime> RespawnTimers;
        public Dictionary<string, int> HeroWeaponUpgrades;
        public int UnclaimedWeaponUpgrades;
        public int HeroWeaponSeed;
        public int SuperWeapon;

        /// <summary>
        /// Filled by reflection from a name-to-value dictionary rather than from a typed model.
        /// </summary>
        public PlayfabHeroModel (Dictionary<string, object> dictionary)
        {
            ReflectionUtils.AssignByReflection(dictionary, this);
        }
    }

    [Serializable]
    public class PlayfabSkillModel
    {
        public Dictionary<string, int> Levels;
        public Dictionary<string, string> ActiveTime;
        public Dictionary<string, string> Cooldown;

        public PlayfabSkillModel(Dictionary<string, object> dictionary)
        {
            ReflectionUtils.AssignByReflection(dictionary, this);
        }
        /// <summary>
        /// Levels is shared with the old model, while active times and cooldowns are converted per
        /// key from doubles to short strings.
        /// </summary>
        public PlayfabSkillModel(PlayfabSkillModelv0 oldModel)
        {
            Levels = oldModel.Levels;
            ActiveTime = new Dictionary<string, string>();
            Cooldown = new Dictionary<string, string>();

            foreach (var item in oldModel.ActiveTime.Keys)
                ActiveTime[item] = Utils.ShowDoubleInShortString(oldModel.ActiveTime[item]);

            foreach (var item in oldModel.Cooldown.Keys)
                Cooldown[item] = Utils.ShowDoubleInShortString(oldModel.Cooldown[item]);
        }

    }






    /// <summary>
    /// v0 skill layout with times stored as doubles.
    /// </summary>
    [Serializable]
    public class PlayfabSkillModelv0
    {
        public Dictionary<string, int> Levels;
        public Dictionary<string, double> ActiveTime;
        public Dictionary<string, double> Cooldown;

        public PlayfabSkillModelv0(Dictionary<string, object> dictionary)
        {
            ReflectionUtils.AssignByReflection(dictionary, this);
        }
    }

    [Serializable]
    public class PlayfabPowerUpModel
    {
        public Dictionary<PowerUpID, int> PowerUps;

        /// <summary>
        /// Keeps the given dictionary itself, so later changes to it also show up in this model.
        /// </summary>
        public PlayfabPowerUpModel(Dictionary<PowerUpID, int> dictionary)
        {
            PowerUps = dictionary;
        }
    }

    [Serializable]
    public class PlayfabEquipmentModel
    {
        public string UnlockedPlayerCustomizations;
        public string CurrentPlayerCustomizations;

        public PlayfabEquipmentModel(string unlocked, string current)
        {
            UnlockedPlayerCustomizations = unlocked;
            CurrentPlayerCustomizations = current;
        }
    }

    [Serializable]
    public class PlayfabAchievementsModel
    {
        public string[] Counts;
        public List<bool> Claims;

        /// <summary>
        /// Counts gets the given length with every entry null until filled, and Claims starts empty
        /// regardless of length.
        /// </summary>
        public PlayfabAchievementsModel(int length)
        {
            Counts = new string[length];
            Claims = new List<bool>();
        }
    }

    [Serializable]
    public class PlayfabSettingsModel
    {
        public float MusicVolume;
        public float SoundVolume;
        public int Quality;

        /// <summary>
        /// Copies from model.Info, not from the SettingsModel itself.
        /// </summary>
        public PlayfabSettingsModel(SettingsModel model)
        {
            ReflectionUtils.AssignByReflection(model.Info, this);
        }
    }

    [Serializable]
    public class PlayfabGlobalGameModel
    {
        public bool OptionsAutoAdvance;
        public bool OfflineGoldTutoShown;
        public bool OptionsFlyingRewardVideo;
        public int FTUECurrentStep;

        /// <summary>
        /// Option flags and tutorial progress are copied from the runtime GameModel by reflection.
        /// </summary>
        public PlayfabGlobalGameModel(GameModel model)
        {
            ReflectionUtils.AssignByReflection(model, this);
        }
    }

    [Serializable]
    public class LocalizationGameModel
    {
        public Language CurrentLanguage;

        /// <summary>
        /// Copies the current language from the runtime LocalizationModel by reflection.
        /// </summary>
        public LocalizationGameModel(LocalizationModel model)
        {
            ReflectionUtils.AssignByReflection(model, this);
        }
    }
    
    /// <summary>
    /// Leaderboard entry that also exposes the parsed extra data; the first constructor rebuilds
    /// the base from the wrapped entry's original PlayFab entry and copies its ExtraValues before
    /// parsing.
    /// </summary>
    public class TapHeroLeaderboardEntry : PlayfabDataModelBase.LeaderboardEntryModel
    {
        RenmeNex.PlayfabManager.LeaderboardExtraData m_leaderboardExtraData;
        public TapHeroLeaderboardEntry(PlayfabDataModelBase.LeaderboardEntryModel entry) : base(entry.OriginalEntry)
        {
            ExtraValues = entry.ExtraValues;
            ProcessExtraData();
        }
        public TapHeroLeaderboardEntry(PlayerLeaderboardEntry entry) : base(entry)
        {
            ProcessExtraData();
        }
        /// <summary>
        /// Every value containing "ExtraData=" is parsed, and the last match wins; Split('=')[1]
        /// takes the text between the first and second '=', so "ExtraData={\"MaxHLvl\":12}" gives
        /// MaxHLvl 12; with no match the data stays null.
        /// </summary>
        void ProcessExtraData()
        {
            foreach (var value in ExtraValues)
            {
                if (value.Contains("ExtraData="))
                {
                    m_leaderboardExtraData = JsonUtility.FromJson<RenmeNex.PlayfabManager.LeaderboardExtraData>(value.Split('=')[1]);
                }
            }
        }

        public RenmeNex.PlayfabManager.LeaderboardExtraData LeaderBoardExtraData
        {
            get { return m_leaderboardExtraData; }
        }
    }

}
