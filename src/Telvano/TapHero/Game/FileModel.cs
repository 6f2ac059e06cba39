using FullSerializer;
using UnityEngine;


namespace Telvano.TapHero
{
    public class FileModel : MonoBehaviour
    {
        public static string LoadTextResource(string path)
        {
            var data = string.Empty;
            var text = Resources.Load<TextAsset>(path);

            data = text.text;

            return data;
        }
    }
}
