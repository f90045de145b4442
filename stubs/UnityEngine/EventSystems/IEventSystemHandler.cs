// Stand-in for UnityEngine.EventSystems.IEventSystemHandler (Unity engine): the base of the event handlers.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
