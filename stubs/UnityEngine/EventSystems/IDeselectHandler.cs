// Stand-in for UnityEngine.EventSystems.IDeselectHandler (Unity engine): receives losing the selection.
namespace UnityEngine.EventSystems
{
    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }
}
