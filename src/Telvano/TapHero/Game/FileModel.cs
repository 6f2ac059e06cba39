/*
 * Loads a text asset from Unity's Resources folder by path and returns its contents.
 */
using FullSerializer;
using UnityEngine;


namespace Telvano.TapHero
{
    public class FileModel : MonoBehaviour
    {
        public static string LoadTextResource(string path)
        {
            var text = Resources.Load<TextAsset>(path);

            return text.text;
        }
    }
}
