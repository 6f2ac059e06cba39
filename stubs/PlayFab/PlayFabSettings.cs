// Stands in for the PlayFab SDK's PlayFabSettings: the title id, plus where the in-process server keeps its files.
using System;
using System.IO;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;

        /// <summary>The title data file served by GetTitleData (env TAPHERO_TITLEDATA; default TitleData.json in the Resources folder).</summary>
        public static string StandInTitleDataPath = Environment.GetEnvironmentVariable("TAPHERO_TITLEDATA") ?? Path.Combine(UnityEngine.Resources.Folder, "TitleData.json");

        /// <summary>The catalog served by GetCatalogItems: Catalog.json beside the title data file.</summary>
        public static string StandInCatalogPath => Path.Combine(Path.GetDirectoryName(Path.GetFullPath(StandInTitleDataPath)), "Catalog.json");

        /// <summary>Where accounts, player data, statistics and display names are kept (env TAPHERO_PLAYFAB; default ./playfab.json).</summary>
        public static string StandInDataPath = Environment.GetEnvironmentVariable("TAPHERO_PLAYFAB") ?? "playfab.json";

        /// <summary>While true the stand-in server can't be reached: every call answers ServiceUnavailable.</summary>
        public static bool StandInOffline;
    }
}
