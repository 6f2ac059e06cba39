// Stands in for the PlayFab SDK's bundled JSON serializer (PlayFab.Json.PlayFabSimpleJson), handing on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace PlayFab.Json
{
    public static class PlayFabSimpleJson
    {
        private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        public static string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj, s_settings);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, s_settings);
        }
    }
}
