using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using static PlayfabTelvano.PlayfabDataModelBase;

namespace PlayfabTelvano
{
    /// <summary>
    /// The game's access to PlayFab: login, title data, the player's saved model, leaderboards, display name, catalog.
    /// Requests without an error callback that fail because the service is unavailable are queued and sent again,
    /// one after each request that succeeds (ProcessNextEnqueuedRequest); every failure goes through ErrorProcess.
    /// </summary>
    public abstract class PlayfabManagerBase : MonoBehaviour
    {
        #region Constants
        public const int RESPONSE_OK = 200;
        public const int RESPONSE_NO_DATA = 403;

        private const string SAVE_VERSION_KEY = "SaveVersion";
        private const string COMPLEX_DATA_MODEL_KEY = "ComplexDataModel";
        private const string RESULT_FIELD = "Result";
        private const string MAINTENANCE_KEY = "Maintenance";
        private const string ADS_STORES_KEY = "AdsStores";
        #endregion

        #region Events
        public Action OnConnected;
        public Action OnDisconnected;
        /// <summary>Maintenance is on; the argument is the seconds it has left.</summary>
        public Action<float> OnMaintenanceEnabled;
        /// <summary>The app is older than the latest version: (local version, latest version).</summary>
        public Action<string, string> OnIncorrectLocalVersion;
        #endregion

        #region State
        public bool LoggedIn { get; protected set; }
        public bool ConnectionLost { get; protected set; }
        public string PlayfabId { get; private set; }
        /// <summary>The player's display name on PlayFab as the login found it (empty while it has none).</summary>
        public string DisplayName { get; private set; }

        private readonly Queue<Action> m_enqueuedRequests = new Queue<Action>();
        #endregion

        #region Connection
        protected abstract string GetPlayfabDevelopmentId();
        protected abstract string GetPlayfabReleaseId();

        public void Login(Action onSuccess)
        {
            PlayFabSettings.TitleId = Application.isEditor ? GetPlayfabDevelopmentId() : GetPlayfabReleaseId();
            var request = new LoginWithCustomIDRequest
            {
                TitleId = PlayFabSettings.TitleId,
                CustomId = SystemInfo.deviceUniqueIdentifier,
                CreateAccount = true,
                InfoRequestParameters = new GetPlayerCombinedInfoRequestParams { GetPlayerProfile = true }
            };
            PlayFabClientAPI.LoginWithCustomID(request, result =>
            {
                PlayfabId = result.PlayFabId;
                DisplayName = result.InfoResultPayload.PlayerProfile.DisplayName ?? string.Empty;
                UpdateLoggedIn(true);
                if (onSuccess != null)
                    onSuccess();
                ProcessNextEnqueuedRequest();
            }, error =>
            {
                Debug.LogError("PlayFab login failed: " + error.GenerateErrorReport());
                ErrorProcess(error.Error);
            });
        }

        public virtual void UpdateLoggedIn(bool value)
        {
            LoggedIn = value;
            if (value)
            {
                ConnectionLost = false;
                if (OnConnected != null)
                    OnConnected();
            }
        }

        /// <summary>Handles a failed request; cancelledRequest sends it again. By default an unavailable service disconnects.</summary>
        public virtual void ErrorProcess(PlayFabErrorCode error, Action cancelledRequest = null)
        {
            if (error == PlayFabErrorCode.ServiceUnavailable)
            {
                if (LoggedIn)
                    ConnectionLost = true;
                LoggedIn = false;
                if (OnDisconnected != null)
                    OnDisconnected();
            }
        }

        protected void ProcessNextEnqueuedRequest()
        {
            if (LoggedIn && m_enqueuedRequests.Count > 0)
                m_enqueuedRequests.Dequeue()();
        }

        private void RequestFailed(PlayFabError error, Action request)
        {
            Debug.LogWarning("PlayFab request failed: " + error.GenerateErrorReport());
            if (error.Error == PlayFabErrorCode.ServiceUnavailable)
                m_enqueuedRequests.Enqueue(request);
            ErrorProcess(error.Error, request);
        }

        /// <summary>For requests with an error callback: the caller decides what to do, nothing is queued.</summary>
        private void RequestFailedWithCallback(PlayFabError error, Action onError)
        {
            Debug.LogWarning("PlayFab request failed: " + error.GenerateErrorReport());
            ErrorProcess(error.Error);
            if (onError != null)
                onError();
        }
        #endregion

        #region Title data
        public void GetTitleData(Action<Dictionary<string, string>> onSuccess)
        {
            PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), result =>
            {
                onSuccess(result.Data);
                ProcessNextEnqueuedRequest();
            }, error => RequestFailed(error, () => GetTitleData(onSuccess)));
        }

        /// <summary>Title data "Maintenance" (none when the key is missing), with the seconds left worked out on the server time.</summary>
        public void GetMaintenanceInfo(Action<MaintenanceInfo> onSuccess, Action onError)
        {
            var request = new GetTitleDataRequest { Keys = new List<string> { MAINTENANCE_KEY } };
            PlayFabClientAPI.GetTitleData(request, result =>
            {
                string json;
                MaintenanceInfo info = result.Data.TryGetValue(MAINTENANCE_KEY, out json)
                    ? PlayFabSimpleJson.DeserializeObject<MaintenanceInfo>(json)
                    : new MaintenanceInfo();

                PlayFabClientAPI.GetTime(new GetTimeRequest(), time =>
                {
                    bool inWindow = time.Time >= info.StartDate && time.Time < info.EndDate;
                    info.RemainingSeconds = inWindow ? (int)(info.EndDate - time.Time).TotalSeconds : 0;
                    onSuccess(info);
                    ProcessNextEnqueuedRequest();
                }, error => RequestFailedWithCallback(error, onError));
            }, error => RequestFailedWithCallback(error, onError));
        }

        /// <summary>True when the app's version is the latest one or newer.</summary>
        public bool CheckVersion(string latestVersion)
        {
            return new Version(Application.version) >= new Version(latestVersion);
        }

        /// <summary>The ads store of that id in title data "AdsStores" ({ storeId: [ { ItemId, Enabled } ] }).</summary>
        public void GetAdsStore(string storeId, Action<AdsStoreModel> onSuccess, Action onError)
        {
            var request = new GetTitleDataRequest { Keys = new List<string> { ADS_STORES_KEY } };
            PlayFabClientAPI.GetTitleData(request, result =>
            {
                string json;
                Dictionary<string, List<AdsStoreItemModel>> stores = result.Data.TryGetValue(ADS_STORES_KEY, out json)
                    ? PlayFabSimpleJson.DeserializeObject<Dictionary<string, List<AdsStoreItemModel>>>(json)
                    : new Dictionary<string, List<AdsStoreItemModel>>();

                List<AdsStoreItemModel> store;
                if (storeId != null && stores.TryGetValue(storeId, out store))
                    onSuccess(new AdsStoreModel { StoreId = storeId, Store = store });
                else if (onError != null)
                    onError();
                ProcessNextEnqueuedRequest();
            }, error => RequestFailedWithCallback(error, onError));
        }

        public void GetCatalog(Action<List<CatalogItem>> onSuccess, Action onError)
        {
            PlayFabClientAPI.GetCatalogItems(new GetCatalogItemsRequest(), result =>
            {
                onSuccess(result.Catalog);
                ProcessNextEnqueuedRequest();
            }, error => RequestFailedWithCallback(error, onError));
        }
        #endregion

        #region Player data
        /// <summary>The version of the saved model's layout (0 when none was set).</summary>
        public void GetSaveVerion(Action<int> onSuccess)
        {
            var request = new GetUserDataRequest { Keys = new List<string> { SAVE_VERSION_KEY } };
            PlayFabClientAPI.GetUserData(request, result =>
            {
                UserDataRecord record;
                onSuccess(result.Data.TryGetValue(SAVE_VERSION_KEY, out record) ? int.Parse(record.Value) : 0);
                ProcessNextEnqueuedRequest();
            }, error => RequestFailed(error, () => GetSaveVerion(onSuccess)));
        }

        public void SetSaveVerion(int version, Action onSuccess)
        {
            var request = new UpdateUserDataRequest { Data = new Dictionary<string, string> { { SAVE_VERSION_KEY, version.ToString() } } };
            PlayFabClientAPI.UpdateUserData(request, result =>
            {
                onSuccess();
                ProcessNextEnqueuedRequest();
            }, error => RequestFailed(error, () => SetSaveVerion(version, onSuccess)));
        }

        /// <summary>Keeps the model (a JSON object) in the player's data.</summary>
        public void UploadComplexDataModel(string modelJson, Action onSuccess, Action onError)
        {
            var request = new UpdateUserDataRequest { Data = new Dictionary<string, string> { { COMPLEX_DATA_MODEL_KEY, modelJson } } };
            PlayFabClientAPI.UpdateUserData(request, result =>
            {
                onSuccess();
                ProcessNextEnqueuedRequest();
            }, error => RequestFailedWithCallback(error, onError));
        }

        /// <summary>
        /// The saved model laid over the given empty model (its fields give the members the saved one lacks), with
        /// Result RESPONSE_OK; the empty model with Result RESPONSE_NO_DATA when nothing was saved yet.
        /// </summary>
        public void GetComplexDataModel(string emptyModelJson, Action<string> onSuccess, Action onError)
        {
            var request = new GetUserDataRequest { Keys = new List<string> { COMPLEX_DATA_MODEL_KEY } };
            PlayFabClientAPI.GetUserData(request, result =>
            {
                Dictionary<string, object> model = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(emptyModelJson);
                UserDataRecord record;
                if (result.Data.TryGetValue(COMPLEX_DATA_MODEL_KEY, out record))
                {
                    foreach (KeyValuePair<string, object> member in PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(record.Value))
                        model[member.Key] = member.Value;
                    model[RESULT_FIELD] = RESPONSE_OK;
                }
                else
                {
                    model[RESULT_FIELD] = RESPONSE_NO_DATA;
                }
                onSuccess(PlayFabSimpleJson.SerializeObject(model));
                ProcessNextEnqueuedRequest();
            }, error => RequestFailedWithCallback(error, onError));
        }
        #endregion

        #region Leaderboards and profile
        private static readonly PlayerProfileViewConstraints s_leaderboardProfile = new PlayerProfileViewConstraints { ShowDisplayName = true, ShowTags = true };

        public void GetLeaderboard(int startPosition, int maxResults, string statisticName, Action<List<LeaderboardEntryModel>> onSuccess)
        {
            var request = new GetLeaderboardRequest
            {
                StatisticName = statisticName,
                StartPosition = startPosition,
                MaxResultsCount = maxResults,
                ProfileConstraints = s_leaderboardProfile
            };
            PlayFabClientAPI.GetLeaderboard(request, result =>
            {
                onSuccess(result.Leaderboard.Select(entry => new LeaderboardEntryModel(entry)).ToList());
                ProcessNextEnqueuedRequest();
            }, error => RequestFailed(error, () => GetLeaderboard(startPosition, maxResults, statisticName, onSuccess)));
        }

        public void GetLeaderboardAroundPlayer(int maxResults, string statisticName, Action<List<LeaderboardEntryModel>> onSuccess)
        {
            var request = new GetLeaderboardAroundPlayerRequest
            {
                StatisticName = statisticName,
                MaxResultsCount = maxResults,
                ProfileConstraints = s_leaderboardProfile
            };
            PlayFabClientAPI.GetLeaderboardAroundPlayer(request, result =>
            {
                onSuccess(result.Leaderboard.Select(entry => new LeaderboardEntryModel(entry)).ToList());
                ProcessNextEnqueuedRequest();
            }, error => RequestFailed(error, () => GetLeaderboardAroundPlayer(maxResults, statisticName, onSuccess)));
        }

        /// <summary>onResult gets the name now set, or an empty string when the name was refused or couldn't be sent.</summary>
        public void UpdateDisplayName(string displayName, Action<string> onResult)
        {
            var request = new UpdateUserTitleDisplayNameRequest { DisplayName = displayName };
            PlayFabClientAPI.UpdateUserTitleDisplayName(request, result =>
            {
                onResult(result.DisplayName);
                ProcessNextEnqueuedRequest();
            }, error =>
            {
                Debug.LogWarning("PlayFab display name refused: " + error.GenerateErrorReport());
                ErrorProcess(error.Error);
                onResult(string.Empty);
            });
        }
        #endregion
    }
}
