// Stand-in for UnityEngine.EventSystems.ISelectHandler (Unity engine): receives becoming selected.
namespace UnityEngine.EventSystems
{
    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }
}
