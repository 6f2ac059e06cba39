// Stand-in for UnityEngine.UI.Image: keeps its sprite and fill amount.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private float m_fillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary>0..1, clamped as Unity does.</summary>
        public float fillAmount
        {
            get { return m_fillAmount; }
            set { m_fillAmount = Mathf.Clamp01(value); }
        }
    }
}
