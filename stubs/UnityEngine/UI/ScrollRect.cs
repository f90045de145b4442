// Stand-in for UnityEngine.UI.ScrollRect (Unity engine): a scrolled content rect, its horizontal axis and velocity.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [NonSerialized] Vector2 m_Velocity;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }
    }
}
