// Stand-in for UnityEngine.UI Toggle, Slider, InputField, ScrollRect and LayoutElement: they keep their values.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_isOn;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        /// <summary>Switched on or off (as a touch does), it tells onValueChanged's listeners.</summary>
        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value)
                    return;
                m_isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        private float m_value;

        /// <summary>The range the value keeps to: 0..1 unless the scene sets it, as in Unity.</summary>
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;

        /// <summary>Clamped to minValue..maxValue as Unity does.</summary>
        public float value
        {
            get { return m_value; }
            set { m_value = Mathf.Clamp(value, minValue, maxValue); }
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
