// Stand-in for TextMesh Pro (TMPro): the text components keep their text and settings; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public float characterSpacing { get; set; }
        public float fontSizeMax { get; set; } = 72f;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public string text { get; set; } = "";

        // Stand-in: the field takes the keyboard focus (the phone's keyboard opens).
        public void ActivateInputField()
        {
            Debug.Log("[TMP_InputField] " + name + " focused: keyboard open");
        }
    }
}
