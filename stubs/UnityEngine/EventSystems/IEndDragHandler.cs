// Stand-in for UnityEngine.EventSystems.IEndDragHandler (Unity engine): receives a drag ending.
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
