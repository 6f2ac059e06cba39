// Stands in for the PlayFab back end: the accounts of this title (the local player and a few rival players), their player
// data, statistics, tags and display names, kept in a local JSON file (PlayFabSettings.StandInDataPath) between starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.Internal
{
    public class StandInAccount
    {
        public string PlayFabId;
        public string CustomId;
        public string DisplayName;
        public bool Banned;
        public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
        public List<string> Tags = new List<string>();
    }

    public class StandInException : Exception
    {
        public readonly PlayFabErrorCode Error;

        public StandInException(PlayFabErrorCode error, string message) : base(message)
        {
            Error = error;
        }
    }

    public static class StandInServer
    {
        private class Store
        {
            public List<StandInAccount> Accounts = new List<StandInAccount>();
        }

        private static Store s_store;
        private static string s_storePath;
        private static readonly Random s_random = new Random();

        /// <summary>The account logged in from this client, null before login.</summary>
        public static StandInAccount Current;

        public static List<StandInAccount> Accounts
        {
            get
            {
                string path = Path.GetFullPath(PlayFabSettings.StandInDataPath);
                if (s_store == null || s_storePath != path)
                {
                    s_storePath = path;
                    s_store = File.Exists(path) ? PlayFabSimpleJson.DeserializeObject<Store>(File.ReadAllText(path)) : new Store { Accounts = CreateRivals() };
                    Current = null;
                }
                return s_store.Accounts;
            }
        }

        public static void Save()
        {
            File.WriteAllText(s_storePath, PlayFabSimpleJson.SerializeObject(s_store));
        }

        public static StandInAccount CreateAccount(string customId)
        {
            var account = new StandInAccount { PlayFabId = NewPlayFabId(), CustomId = customId };
            Accounts.Add(account);
            return account;
        }

        public static Dictionary<string, string> ReadTitleData()
        {
            return PlayFabSimpleJson.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(PlayFabSettings.StandInTitleDataPath));
        }

        public static List<CatalogItem> ReadCatalog()
        {
            string path = PlayFabSettings.StandInCatalogPath;
            return File.Exists(path) ? PlayFabSimpleJson.DeserializeObject<List<CatalogItem>>(File.ReadAllText(path)) : new List<CatalogItem>();
        }

        /// <summary>The accounts that have a value for the statistic, best first, with their 0-based positions.</summary>
        public static List<PlayerLeaderboardEntry> Ranking(string statisticName, PlayerProfileViewConstraints constraints)
        {
            return Accounts
                .Where(a => a.Statistics.ContainsKey(statisticName))
                .OrderByDescending(a => a.Statistics[statisticName])
                .Select((a, i) => new PlayerLeaderboardEntry
                {
                    PlayFabId = a.PlayFabId,
                    DisplayName = a.DisplayName,
                    StatValue = a.Statistics[statisticName],
                    Position = i,
                    Profile = constraints == null ? null : new PlayerProfileModel
                    {
                        PlayerId = a.PlayFabId,
                        DisplayName = constraints.ShowDisplayName ? a.DisplayName : null,
                        Tags = constraints.ShowTags ? a.Tags.Select(t => new TagModel { TagValue = t }).ToList() : null
                    }
                })
                .ToList();
        }

        private static string NewPlayFabId()
        {
            return s_random.Next().ToString("X8") + s_random.Next().ToString("X8");
        }

        /// <summary>The rival players a new title starts with, so the rankings have someone to rank against.</summary>
        private static List<StandInAccount> CreateRivals()
        {
            var rivals = new List<StandInAccount>();
            string[] names = { "Valkyra", "Borin", "Tapmaster", "Nyx", "Gideon" };
            int[] stages = { 45, 30, 18, 9, 4 };
            int[] levels = { 24, 17, 11, 6, 2 }; // their furthest ally hired
            for (int i = 0; i < names.Length; i++)
            {
                var rival = new StandInAccount { PlayFabId = NewPlayFabId(), DisplayName = names[i] };
                rival.Statistics["MaxStage"] = stages[i];
                rival.Tags.Add("ExtraData={\"MaxHLvl\":" + levels[i] + "}");
                rivals.Add(rival);
            }
            return rivals;
        }
    }
}
