// Stand-in for UnityEngine.UI Graphic / MaskableGraphic: the base of the UI elements that draw, keeping colour and material.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public virtual Material material { get; set; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
