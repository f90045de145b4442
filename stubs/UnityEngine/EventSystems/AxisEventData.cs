// Stand-in for UnityEngine.EventSystems.AxisEventData (Unity engine): the data of a navigation move.
namespace UnityEngine.EventSystems
{
    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
            moveDir = MoveDirection.None;
        }

        public MoveDirection moveDir { get; set; }
        public Vector2 moveVector { get; set; }
    }
}
