// Stand-in for UnityEngine.EventSystems.IPointerClickHandler (Unity engine): receives a click.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
