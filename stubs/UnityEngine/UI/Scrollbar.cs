// Stand-in for UnityEngine.UI.Scrollbar (Unity engine): a 0..1 value and handle size; a pad move along its axis steps the value.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            TopToBottom
        }

        const float Step = 0.1f;

        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;

        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }

        bool HorizontalAxis { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft; } }
        bool Reversed { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }

        // A move along the bar's own axis, with nothing to navigate to that way, steps the value by
        // a tenth; any other move navigates.
        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    if (HorizontalAxis && FindSelectableOnLeft() == null) StepBy(Reversed ? Step : -Step);
                    else base.OnMove(eventData);
                    break;
                case MoveDirection.Right:
                    if (HorizontalAxis && FindSelectableOnRight() == null) StepBy(Reversed ? -Step : Step);
                    else base.OnMove(eventData);
                    break;
                case MoveDirection.Up:
                    if (!HorizontalAxis && FindSelectableOnUp() == null) StepBy(Reversed ? -Step : Step);
                    else base.OnMove(eventData);
                    break;
                case MoveDirection.Down:
                    if (!HorizontalAxis && FindSelectableOnDown() == null) StepBy(Reversed ? Step : -Step);
                    else base.OnMove(eventData);
                    break;
            }
        }

        // Kept on the step grid, so that repeated steps reach 0 and 1 exactly.
        void StepBy(float delta)
        {
            value = (float)Math.Round((m_Value + delta) / Step) * Step;
        }

        // In automatic navigation the bar's own axis is kept for stepping the value.
        public override Selectable FindSelectableOnLeft() { return AutomaticAlong(true) ? null : base.FindSelectableOnLeft(); }
        public override Selectable FindSelectableOnRight() { return AutomaticAlong(true) ? null : base.FindSelectableOnRight(); }
        public override Selectable FindSelectableOnUp() { return AutomaticAlong(false) ? null : base.FindSelectableOnUp(); }
        public override Selectable FindSelectableOnDown() { return AutomaticAlong(false) ? null : base.FindSelectableOnDown(); }

        bool AutomaticAlong(bool horizontalMove)
        {
            return navigation.mode == Navigation.Mode.Automatic && HorizontalAxis == horizontalMove;
        }
    }
}
