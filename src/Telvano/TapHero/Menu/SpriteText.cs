/*
 * Caches the text and color shown by the sibling UI Text component and pushes each change to it.
 * Awake must run before either setter is used, since it fetches the Text and seeds the cached
 * color from it.
 */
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
            m_color = UIText.color;
        }

        public string Text
        {
            get { return m_text; }
            set
            {
                // Skips the UI assignment when the new string equals the cached one.
                if (!string.Equals(m_text, value))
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
                UIText.color = m_color;
            }
        }

    }
}
