// Stands in for the PlayFab SDK's PlayFabClientAPI: the client calls the game makes, answered by the stand-in server in this
// process. The work is done at the call; the callback gets its answer on the next frame (PlayFabHttp).
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Internal;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        #region Login
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(false, () =>
            {
                StandInAccount account = StandInServer.Accounts.FirstOrDefault(a => a.CustomId != null && a.CustomId == request.CustomId);
                bool created = account == null;
                if (created)
                {
                    if (request.CreateAccount != true)
                        throw new StandInException(PlayFabErrorCode.AccountNotFound, "User not found");
                    account = StandInServer.CreateAccount(request.CustomId);
                    StandInServer.Save();
                }
                if (account.Banned)
                    throw new StandInException(PlayFabErrorCode.AccountBanned, "The account making this request is currently banned");
                StandInServer.Current = account;
                LoginResult result = new LoginResult { PlayFabId = account.PlayFabId, NewlyCreated = created };
                if (request.InfoRequestParameters != null && request.InfoRequestParameters.GetPlayerProfile)
                    result.InfoResultPayload = new GetPlayerCombinedInfoResultPayload { PlayerProfile = new PlayerProfileModel { PlayerId = account.PlayFabId, DisplayName = account.DisplayName } };
                return result;
            }, resultCallback, errorCallback);
        }
        #endregion

        #region Title data, time, catalog
        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(true, () =>
            {
                Dictionary<string, string> data = StandInServer.ReadTitleData();
                if (request.Keys != null)
                    data = data.Where(kv => request.Keys.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value);
                return new GetTitleDataResult { Data = data };
            }, resultCallback, errorCallback);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(true, () => new GetTimeResult { Time = DateTime.UtcNow }, resultCallback, errorCallback);
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(true, () => new GetCatalogItemsResult { Catalog = StandInServer.ReadCatalog() }, resultCallback, errorCallback);
        }
        #endregion

        #region Player data
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(true, () => new GetUserDataResult
            {
                Data = StandInServer.Current.Data
                    .Where(kv => request.Keys == null || request.Keys.Contains(kv.Key))
                    .ToDictionary(kv => kv.Key, kv => new UserDataRecord { Value = kv.Value.Value, LastUpdated = kv.Value.LastUpdated })
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(true, () =>
            {
                foreach (var kv in request.Data)
                    StandInServer.Current.Data[kv.Key] = new UserDataRecord { Value = kv.Value, LastUpdated = DateTime.UtcNow };
                StandInServer.Save();
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(true, () =>
            {
                string name = request.DisplayName ?? string.Empty;
                if (name.Length < 3 || name.Length > 25)
                    throw new StandInException(PlayFabErrorCode.InvalidDisplayName, "DisplayName must be between 3 and 25 characters");
                if (StandInServer.Accounts.Any(a => a != StandInServer.Current && string.Equals(a.DisplayName, name, StringComparison.OrdinalIgnoreCase)))
                    throw new StandInException(PlayFabErrorCode.NameNotAvailable, "Name not available");
                StandInServer.Current.DisplayName = name;
                StandInServer.Save();
                return new UpdateUserTitleDisplayNameResult { DisplayName = name };
            }, resultCallback, errorCallback);
        }
        #endregion

        #region Leaderboards
        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(true, () => new GetLeaderboardResult
            {
                Leaderboard = StandInServer.Ranking(request.StatisticName, request.ProfileConstraints)
                    .Skip(request.StartPosition).Take(request.MaxResultsCount ?? 10).ToList()
            }, resultCallback, errorCallback);
        }

        /// <summary>The entries around the player's own, the player's in the middle where the ranking allows; none while the player has no value.</summary>
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(true, () =>
            {
                List<PlayerLeaderboardEntry> ranking = StandInServer.Ranking(request.StatisticName, request.ProfileConstraints);
                int count = request.MaxResultsCount ?? 10;
                int own = ranking.FindIndex(e => e.PlayFabId == StandInServer.Current.PlayFabId);
                int start = own < 0 ? ranking.Count : Math.Max(0, Math.Min(own - (count - 1) / 2, ranking.Count - count));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = ranking.Skip(start).Take(count).ToList() };
            }, resultCallback, errorCallback);
        }
        #endregion

        #region Cloud script
        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(true, () =>
            {
                object functionResult = CloudScript.Execute(StandInServer.Current, request.FunctionName);
                StandInServer.Save();
                return new ExecuteCloudScriptResult { FunctionName = request.FunctionName, FunctionResult = functionResult };
            }, resultCallback, errorCallback);
        }
        #endregion

        /// <summary>Does the call's work now (unless the server can't be reached or nobody is logged in) and queues its answer.</summary>
        private static void Answer<TResult>(bool needsLogin, Func<TResult> work, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            TResult result = default(TResult);
            PlayFabError error = null;
            if (PlayFabSettings.StandInOffline)
                error = new PlayFabError { Error = PlayFabErrorCode.ServiceUnavailable, ErrorMessage = "Could not reach the PlayFab server" };
            else if (needsLogin && StandInServer.Current == null)
                error = new PlayFabError { Error = PlayFabErrorCode.NotAuthenticated, ErrorMessage = "Must be logged in to call this method" };
            else
            {
                try
                {
                    result = work();
                }
                catch (StandInException e)
                {
                    error = new PlayFabError { Error = e.Error, ErrorMessage = e.Message };
                }
            }

            PlayFabHttp.Enqueue(() =>
            {
                if (error == null)
                    resultCallback?.Invoke(result);
                else
                    errorCallback?.Invoke(error);
            });
        }
    }
}
