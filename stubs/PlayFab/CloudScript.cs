// Stands in for the title's CloudScript on the PlayFab server: the server-side functions the game calls by name, each
// working on the calling player's account (its saved game in player data, its statistics and tags) as its name says.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace PlayFab.Internal
{
    public static class CloudScript
    {
        /// <summary>The player data key under which the game uploads its saved game.</summary>
        public const string SaveDataKey = "ComplexDataModel";
        public const string MaxStageStatistic = "MaxStage";
        public const string ExtraDataTag = "ExtraData=";

        private static readonly Dictionary<string, Func<StandInAccount, object>> s_functions = new Dictionary<string, Func<StandInAccount, object>>
        {
            { "UpdateMaxStage", UpdateMaxStage },
            { "UpdateExtraData", UpdateExtraData },
            { "AutoBan", AutoBan }
        };

        public static object Execute(StandInAccount account, string functionName)
        {
            Func<StandInAccount, object> function;
            if (!s_functions.TryGetValue(functionName, out function))
                throw new StandInException(PlayFabErrorCode.CloudScriptNotFound, "No cloud script function named " + functionName);
            return function(account);
        }

        #region Functions
        /// <summary>Sets the MaxStage statistic to the furthest stage of the saved game (it never goes down).</summary>
        private static object UpdateMaxStage(StandInAccount account)
        {
            JObject save = SavedGame(account);
            int stage = Math.Max((int?)save.SelectToken("StageModel.UnlockedStage") ?? 0, (int?)save.SelectToken("StageModel.CurrentStage") ?? 0);
            int best;
            account.Statistics.TryGetValue(MaxStageStatistic, out best);
            account.Statistics[MaxStageStatistic] = Math.Max(best, stage);
            return new Dictionary<string, int> { { MaxStageStatistic, account.Statistics[MaxStageStatistic] } };
        }

        /// <summary>
        /// Stores the leaderboard's extra data as the player's ExtraData tag: MaxHLvl, the furthest ally hired (HeroN with
        /// a level; 0 when none), whose avatar the rankings show.
        /// </summary>
        private static object UpdateExtraData(StandInAccount account)
        {
            int level = 0;
            if (SavedGame(account).SelectToken("HeroModel.HeroLevels") is JObject heroLevels)
                foreach (JProperty hero in heroLevels.Properties())
                    if (hero.Name.StartsWith("Hero") && int.TryParse(hero.Name.Substring(4), out int n) && (int)hero.Value > 0)
                        level = Math.Max(level, n);
            int index = account.Tags.FindIndex(t => t.StartsWith(ExtraDataTag));
            if (index >= 0)
            {
                level = Math.Max(level, (int?)JObject.Parse(account.Tags[index].Substring(ExtraDataTag.Length))["MaxHLvl"] ?? 0);
                account.Tags.RemoveAt(index);
            }
            string extraData = "{\"MaxHLvl\":" + level + "}";
            account.Tags.Add(ExtraDataTag + extraData);
            return extraData;
        }

        /// <summary>Bans the account when its saved game is beyond what the title allows (GameVars MaxStage / MaxDiamonds).</summary>
        private static object AutoBan(StandInAccount account)
        {
            JObject save = SavedGame(account);
            JObject gameVars = JObject.Parse(StandInServer.ReadTitleData()["GameVars"]);
            bool beyondStage = (double?)save.SelectToken("StageModel.UnlockedStage") > (double?)gameVars["MaxStage"];
            bool beyondDiamonds = (double?)save.SelectToken("PlayerModel.Diamonds") > (double?)gameVars["MaxDiamonds"];
            if (beyondStage || beyondDiamonds)
                account.Banned = true;
            return new Dictionary<string, bool> { { "Banned", account.Banned } };
        }
        #endregion

        private static JObject SavedGame(StandInAccount account)
        {
            PlayFab.ClientModels.UserDataRecord record;
            return account.Data.TryGetValue(SaveDataKey, out record) ? JObject.Parse(record.Value) : new JObject();
        }
    }
}
