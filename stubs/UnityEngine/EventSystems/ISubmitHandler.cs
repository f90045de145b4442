// Stand-in for UnityEngine.EventSystems.ISubmitHandler (Unity engine): receives the submit button.
namespace UnityEngine.EventSystems
{
    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }
}
