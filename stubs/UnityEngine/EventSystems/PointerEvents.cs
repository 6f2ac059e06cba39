// Stand-in for UnityEngine.EventSystems (pointer handler interfaces and their event data).
namespace UnityEngine.EventSystems
{
    /// <summary>What the event system hands a pointer handler; the files only pass it through.</summary>
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
