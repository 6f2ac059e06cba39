// Stand-in for UnityEngine.QualitySettings, BlendWeights and UnityEngine.Rendering.GraphicsDeviceType: the settings are kept.
namespace UnityEngine
{
    public enum BlendWeights
    {
        TwoBones = 2,
        FourBones = 4
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static BlendWeights blendWeights { get; set; } = BlendWeights.TwoBones;
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
        public static int vSyncCount { get; set; } = 1;

        public static void SetQualityLevel(int index)
        {
            Debug.Log("[Quality] level " + index);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        /// <summary>No graphics device: what Unity reports when it runs without drawing, as here.</summary>
        Null = 4,
        OpenGLES3 = 11
    }
}
