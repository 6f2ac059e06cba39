// Stand-in for UnityEngine.Gizmos: the editor's scene-view drawing aids. They draw only in the editor; a player, like
// this program, draws nothing for them, so the calls keep only the colour.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            // Drawn only in the editor's scene view.
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
            // Drawn only in the editor's scene view.
        }
    }
}
