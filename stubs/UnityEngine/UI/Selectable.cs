// Stand-in for UnityEngine.UI Selectable and Button: interactable state and the click event.
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Kept per button outside its fields, so that a copy made by Instantiate starts with no listeners added at run
        // time, as in Unity, instead of sharing the original's.
        private static readonly ConditionalWeakTable<Button, ButtonClickedEvent> s_onClick = new ConditionalWeakTable<Button, ButtonClickedEvent>();

        public ButtonClickedEvent onClick
        {
            get { return s_onClick.GetValue(this, button => new ButtonClickedEvent()); }
        }
    }
}
