// Stand-in for UnityEngine.Canvas: the UI root. Nothing is laid out here, so no canvas ever has a layout pass pending.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
            // Unity runs the pending layout passes here; the stand-in keeps no layout, so there is none to run.
        }
    }
}
