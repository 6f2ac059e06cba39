// Stand-in for UnityEngine.UI Toggle, Slider, InputField, ScrollRect and LayoutElement: they keep their values.
namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        private float m_value;

        /// <summary>0..1 (the default range), clamped as Unity does.</summary>
        public float value
        {
            get { return m_value; }
            set { m_value = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : MonoBehaviour
    {
        private float m_verticalNormalizedPosition = 1f;

        /// <summary>0 (bottom) .. 1 (top).</summary>
        public float verticalNormalizedPosition
        {
            get { return m_verticalNormalizedPosition; }
            set { m_verticalNormalizedPosition = Mathf.Clamp01(value); }
        }
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }
}
