using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    [RequireComponent(typeof(Text))]
    public class SpriteText : MonoBehaviour
    {
        public Text UIText;
        public string Localization;

        private string m_text;
        private Color m_color;

        void Awake()
        {
            UIText = GetComponent<Text>();
            m_text = string.Empty;
        }

        public string Text
        {
            get { return m_text; }
            set
            {
                if (!m_text.Equals(value))
                {
                    m_text = value;
                    UIText.text = m_text;
                }
            }
        }
        public Color Color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;
            }
        }

    }
}
