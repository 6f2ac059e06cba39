// Stand-in for UnityEngine.UI.Text: keeps its text.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }
}
