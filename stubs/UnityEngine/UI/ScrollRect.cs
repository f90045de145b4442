// Stand-in for UnityEngine.UI.ScrollRect (Unity engine): a scrolled content rect, its axes, velocity and normalized position.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [NonSerialized] Vector2 m_Velocity;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

        // The view is the content's parent rect (the viewport), else this one. 0 is the content's
        // left/bottom edge at the view's, 1 its right/top edge at the view's.
        RectTransform View()
        {
            var view = m_Content != null ? m_Content.parent as RectTransform : null;
            return view != null ? view : transform as RectTransform;
        }

        static float Min(Rect r, int axis) { return axis == 0 ? r.x : r.y; }
        static float Size(Rect r, int axis) { return axis == 0 ? r.width : r.height; }
        static float Pick(Vector3 v, int axis) { return axis == 0 ? v.x : v.y; }

        float ContentMin(int axis)
        {
            return Pick(m_Content.localPosition, axis) + Min(m_Content.rect, axis) * Pick(m_Content.localScale, axis);
        }

        float GetNormalized(int axis)
        {
            var view = View();
            if (m_Content == null || view == null) return 0f;
            float contentMin = ContentMin(axis), viewMin = Min(view.rect, axis);
            float hidden = Size(m_Content.rect, axis) * Pick(m_Content.localScale, axis) - Size(view.rect, axis);
            if (hidden <= 0f) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        void SetNormalized(float value, int axis)
        {
            var view = View();
            if (m_Content == null || view == null) return;
            float hidden = Size(m_Content.rect, axis) * Pick(m_Content.localScale, axis) - Size(view.rect, axis);
            float shift = Min(view.rect, axis) - value * hidden - ContentMin(axis);
            var position = m_Content.localPosition;
            if (axis == 0) position.x += shift;
            else position.y += shift;
            m_Content.localPosition = position;
        }
    }
}
