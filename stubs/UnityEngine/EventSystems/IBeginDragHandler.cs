// Stand-in for UnityEngine.EventSystems.IBeginDragHandler (Unity engine): receives a drag starting.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
