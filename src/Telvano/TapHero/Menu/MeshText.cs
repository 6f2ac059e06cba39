/*
 * Wraps the TextMeshProUGUI on the same GameObject and keeps a cached copy of its string. Writes
 * through Text skip the component when the value is unchanged, while ForceText always writes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

namespace Telvano.TapHero
{
    //Let's make this class also work for MeshPro
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class MeshText : MonoBehaviour
    {
        public TextMeshProUGUI UIText;
        public string Localization;
        private string m_text;

        void Awake()
        {
            SetReferences();
            // Seeds the cache from the text set in the editor; a null becomes empty so that the
            // null check in the Text setter passes.
            m_text = UIText.text;
            if (m_text == null)
            {
                m_text = string.Empty;
            }
        }

        void SetReferences()
        {
            UIText = GetComponent<TextMeshProUGUI>();
        }

        public string ForceText
        {
            set
            {
                // Resolves the component itself, so ForceText works even before Awake has run.
                SetReferences();
                UIText.text = value;
                m_text = value;
            }
        }

        public string Text
        {
            get { return m_text;  }
            set
            {
                // Before Awake m_text is null, so this setter writes nothing until Awake has
                // seeded the cache.
                if (m_text != null && !m_text.Equals(value))
                {
                    m_text = value;
                    UIText.text = m_text;
                }
            }
        }
    }
}
