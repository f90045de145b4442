// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine): the selection, and the moves, submits and clicks the host sends.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
        static EventSystem currentValue;

        [SerializeField] bool m_sendNavigationEvents = true;
        [NonSerialized] GameObject m_CurrentSelected;
        [NonSerialized] bool m_SelectionGuard;

        public static EventSystem current
        {
            get
            {
                enabledSystems.RemoveAll(s => s == null);
                if (currentValue == null) currentValue = enabledSystems.Count > 0 ? enabledSystems[0] : null;
                return currentValue;
            }
        }

        public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        protected override void OnEnable()
        {
            if (!enabledSystems.Contains(this)) enabledSystems.Add(this);
            if (currentValue == null) currentValue = this;
        }

        protected override void OnDisable()
        {
            enabledSystems.Remove(this);
            if ((object)currentValue == this) currentValue = null;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                var previous = m_CurrentSelected;
                Execute<IDeselectHandler>(previous, h => h.OnDeselect(pointer));
                m_CurrentSelected = selected;
                Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
            }
            finally { m_SelectionGuard = false; }
        }

        // Host-facing: a pad direction, sent to the move handlers of the selected object.
        public void Move(MoveDirection dir)
        {
            if (!sendNavigationEvents || m_CurrentSelected == null || dir == MoveDirection.None) return;
            var data = new AxisEventData(this) { moveDir = dir, moveVector = MoveVector(dir) };
            Execute<IMoveHandler>(m_CurrentSelected, h => h.OnMove(data));
        }

        // Host-facing: the pad's submit button, sent to the submit handlers of the selected object.
        public bool Submit()
        {
            if (!sendNavigationEvents || m_CurrentSelected == null) return false;
            var data = new BaseEventData(this);
            return Execute<ISubmitHandler>(m_CurrentSelected, h => h.OnSubmit(data));
        }

        // Host-facing: a touch on the object, if the raycast reaches it; the click goes to the nearest
        // object up its hierarchy that handles clicks.
        public bool Click(GameObject target)
        {
            if (target == null || !Raycastable(target)) return false;
            var data = new PointerEventData(this);
            for (var t = target.transform; t != null; t = t.parent)
                if (Execute<IPointerClickHandler>(t.gameObject, h => h.OnPointerClick(data))) return true;
            return false;
        }

        /// <summary>
        /// A touch reaches the object here when the object is active in the hierarchy, no enabled
        /// CanvasGroup on the way up blocks raycasts (groups above the first one that ignores
        /// parent groups are not checked), and the nearest GraphicRaycaster, if there is one, is
        /// enabled. Unlike Unity's raycast, nothing is hit-tested against a position, raycastTarget
        /// or covering graphics, and an object with no raycaster above it still counts as hit.
        /// </summary>
        static bool Raycastable(GameObject target)
        {
            if (!target.activeInHierarchy) return false;
            bool groupsChecked = false, raycasterFound = false;
            for (var t = target.transform; t != null; t = t.parent)
            {
                if (!groupsChecked)
                    foreach (var group in t.GetComponents<CanvasGroup>())
                    {
                        if (!group.enabled) continue;
                        if (!group.blocksRaycasts) return false;
                        if (group.ignoreParentGroups) groupsChecked = true;
                    }
                if (!raycasterFound)
                {
                    var raycaster = t.GetComponent<GraphicRaycaster>();
                    if (raycaster != null)
                    {
                        if (!raycaster.enabled) return false;
                        raycasterFound = true;
                    }
                }
            }
            return true;
        }

        static Vector2 MoveVector(MoveDirection dir)
        {
            switch (dir)
            {
                case MoveDirection.Left: return new Vector2(-1f, 0f);
                case MoveDirection.Up: return new Vector2(0f, 1f);
                case MoveDirection.Right: return new Vector2(1f, 0f);
                case MoveDirection.Down: return new Vector2(0f, -1f);
                default: return Vector2.zero;
            }
        }

        static bool Execute<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
        {
            if (target == null) return false;
            bool handled = false;
            foreach (var component in target.GetComponents<T>())
            {
                var behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled) continue;
                handled = true;
                try { call(component); }
                catch (Exception e) { Engine.Report(e); }
            }
            return handled;
        }
    }
}
