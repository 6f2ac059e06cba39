// Stand-in for UnityEngine.AudioClip: a sound asset with a name and a length; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds. The blank clips that stand for the game's sound files last one second.</summary>
        public float length { get; } = 1f;
    }
}
