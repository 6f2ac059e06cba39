// Stands in for the PlayFab SDK's PlayFab.ClientModels: the requests and results of the client calls the game makes.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    #region Login
    public class LoginWithCustomIDRequest
    {
        public string TitleId;
        public string CustomId;
        public bool? CreateAccount;
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
    }

    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetPlayerProfile;
    }

    public class LoginResult
    {
        public string PlayFabId;
        public bool NewlyCreated;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public PlayerProfileModel PlayerProfile;
    }
    #endregion

    #region Title data, time, catalog
    public class GetTitleDataRequest
    {
        public List<string> Keys;
    }

    public class GetTitleDataResult
    {
        public Dictionary<string, string> Data;
    }

    public class GetTimeRequest { }

    public class GetTimeResult
    {
        public DateTime Time;
    }

    public class GetCatalogItemsRequest
    {
        public string CatalogVersion;
    }

    public class GetCatalogItemsResult
    {
        public List<CatalogItem> Catalog;
    }

    public class CatalogItem
    {
        public string ItemId;
        public string ItemClass;
        public string DisplayName;
        public string Description;
        public string CustomData;
    }
    #endregion

    #region Player data
    public class GetUserDataRequest
    {
        public List<string> Keys;
    }

    public class UserDataRecord
    {
        public string Value;
        public DateTime LastUpdated;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult { }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult
    {
        public string DisplayName;
    }
    #endregion

    #region Leaderboards
    public class PlayerProfileViewConstraints
    {
        public bool ShowDisplayName;
        public bool ShowTags;
    }

    public class TagModel
    {
        public string TagValue;
    }

    public class PlayerProfileModel
    {
        public string PlayerId;
        public string DisplayName;
        public List<TagModel> Tags;
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public string DisplayName;
        public int StatValue;
        public int Position;
        public PlayerProfileModel Profile;
    }

    public class GetLeaderboardRequest
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetLeaderboardAroundPlayerRequest
    {
        public string StatisticName;
        public int? MaxResultsCount;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class GetLeaderboardAroundPlayerResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }
    #endregion

    #region Cloud script
    public class ExecuteCloudScriptRequest
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
    }

    public class ExecuteCloudScriptResult
    {
        public string FunctionName;
        public object FunctionResult;
    }
    #endregion
}
