// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity engine): the data of a click or drag.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
