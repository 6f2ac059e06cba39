using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayfabTelvano
{
    /// <summary>
    /// The models the backend module hands to the game.
    /// </summary>
    public class PlayfabDataModelBase
    {
        #region Leaderboards
        public class LeaderboardEntryModel
        {
            public string PlayerName;
            public int Position;
            public int StatValue;
            public string PlayfabId;
            /// <summary>The player's tags ("Name=value"), where the title keeps extra leaderboard data.</summary>
            public List<string> ExtraValues;
            public PlayerLeaderboardEntry OriginalEntry;

            public LeaderboardEntryModel(PlayerLeaderboardEntry entry)
            {
                OriginalEntry = entry;
                PlayerName = entry.DisplayName;
                Position = entry.Position;
                StatValue = entry.StatValue;
                PlayfabId = entry.PlayFabId;
                ExtraValues = entry.Profile != null && entry.Profile.Tags != null
                    ? entry.Profile.Tags.Select(tag => tag.TagValue).ToList()
                    : new List<string>();
            }
        }
        #endregion

        #region Maintenance
        /// <summary>
        /// Title data "Maintenance": maintenance switched on by hand (Enabled) or scheduled between StartDate and EndDate
        /// (EnabledByDate). RemainingSeconds is worked out against the server time when read.
        /// </summary>
        [Serializable]
        public class MaintenanceInfo
        {
            public bool Enabled;
            public bool EnabledByDate;
            public DateTime StartDate;
            public DateTime EndDate;
            public int RemainingSeconds;
        }
        #endregion

        #region Responses
        [Serializable]
        public class PlayfabStandardResponseModel
        {
            public int Result;
        }
        #endregion

        #region Ads store
        /// <summary>One entry of an ads store in title data "AdsStores": which ad kind (ItemId) is on (Enabled > 0).</summary>
        [Serializable]
        public class AdsStoreItemModel
        {
            public string ItemId;
            public int Enabled;
        }

        public class AdsStoreModel
        {
            public string StoreId;
            public List<AdsStoreItemModel> Store;
        }
        #endregion
    }
}
