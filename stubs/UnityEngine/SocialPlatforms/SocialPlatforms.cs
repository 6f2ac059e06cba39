// Stand-in for UnityEngine.SocialPlatforms. GameModel.cs imports the namespace but uses nothing from it, so the stand-in
// holds no API: only this internal type, which makes the namespace exist for that using line.
namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceAnchor
    {
    }
}
