// Stand-in for UnityEngine.EventSystems.IMoveHandler (Unity engine): receives a navigation move.
namespace UnityEngine.EventSystems
{
    public interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }
}
