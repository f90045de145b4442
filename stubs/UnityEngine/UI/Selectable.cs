// Stand-in for UnityEngine.UI.Selectable (Unity engine): a control that can be interactable, take the pad focus and pass it on.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            Animation
        }

        // The navigation is kept field by field so that Instantiate remaps its references.
        [SerializeField] Navigation.Mode m_NavigationMode = Navigation.Mode.Automatic;
        [SerializeField] Selectable m_SelectOnUp;
        [SerializeField] Selectable m_SelectOnDown;
        [SerializeField] Selectable m_SelectOnLeft;
        [SerializeField] Selectable m_SelectOnRight;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [NonSerialized] bool hasSelection;

        public Navigation navigation
        {
            get
            {
                return new Navigation
                {
                    mode = m_NavigationMode,
                    selectOnUp = m_SelectOnUp,
                    selectOnDown = m_SelectOnDown,
                    selectOnLeft = m_SelectOnLeft,
                    selectOnRight = m_SelectOnRight
                };
            }
            set
            {
                m_NavigationMode = value.mode;
                m_SelectOnUp = value.selectOnUp;
                m_SelectOnDown = value.selectOnDown;
                m_SelectOnLeft = value.selectOnLeft;
                m_SelectOnRight = value.selectOnRight;
            }
        }
        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public AnimationTriggers animationTriggers { get { return m_AnimationTriggers; } set { m_AnimationTriggers = value; } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
        public Animator animator { get { return GetComponent<Animator>(); } }
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                // In this stub, turning interaction off leaves the EventSystem's selection on this
                // object, unlike Unity, which clears that selection.
                if (m_Interactable == value) return;
                m_Interactable = value;
                UpdateState();
            }
        }

        // Interactable, and no enclosing CanvasGroup forbids interaction.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled) continue;
                    if (!group.interactable) return false;
                    if (group.ignoreParentGroups) return true;
                }
            return true;
        }

        protected override void OnEnable()
        {
            var system = EventSystem.current;
            hasSelection = system != null && system.currentSelectedGameObject == gameObject;
            UpdateState();
        }

        protected override void OnDisable()
        {
            hasSelection = false;
        }

        public virtual void Select()
        {
            var system = EventSystem.current;
            if (system != null) system.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            hasSelection = true;
            UpdateState();
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            hasSelection = false;
            UpdateState();
        }

        // With the Animation transition, the Animator gets the trigger of the current state
        // (disabled, else highlighted while selected, else normal).
        void UpdateState()
        {
            // In this stub, only the Animation transition has any effect, unlike Unity, where
            // ColorTint (the default) also tints the target graphic.
            if (!IsActive()) return;
            string trigger = !IsInteractable() ? m_AnimationTriggers.disabledTrigger
                : hasSelection ? m_AnimationTriggers.highlightedTrigger : m_AnimationTriggers.normalTrigger;
            TriggerAnimation(trigger);
        }

        protected void TriggerAnimation(string trigger)
        {
            if (m_Transition != Transition.Animation || string.IsNullOrEmpty(trigger)) return;
            var anim = animator;
            if (anim != null && anim.isActiveAndEnabled) anim.SetTrigger(trigger);
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }

        static void Navigate(AxisEventData eventData, Selectable target)
        {
            if (target != null && target.IsActive()) eventData.selectedObject = target.gameObject;
        }

        public virtual Selectable FindSelectableOnLeft() { return Find(m_SelectOnLeft, Navigation.Mode.Horizontal, new Vector3(-1f, 0f, 0f)); }
        public virtual Selectable FindSelectableOnRight() { return Find(m_SelectOnRight, Navigation.Mode.Horizontal, new Vector3(1f, 0f, 0f)); }
        public virtual Selectable FindSelectableOnUp() { return Find(m_SelectOnUp, Navigation.Mode.Vertical, new Vector3(0f, 1f, 0f)); }
        public virtual Selectable FindSelectableOnDown() { return Find(m_SelectOnDown, Navigation.Mode.Vertical, new Vector3(0f, -1f, 0f)); }

        Selectable Find(Selectable explicitTarget, Navigation.Mode axis, Vector3 direction)
        {
            if (m_NavigationMode == Navigation.Mode.Explicit) return explicitTarget;
            if ((m_NavigationMode & axis) == 0) return null;
            return FindSelectable(transform.rotation * direction);
        }

        // The nearest active, interactable, navigable selectable in that direction: the best ratio
        // of distance along the direction to squared distance.
        Selectable FindSelectable(Vector3 direction)
        {
            direction = direction.normalized;
            // This stub measures from pivot to pivot, unlike Unity, which measures from this
            // rect's edge to the other rect's centre.
            var from = transform.position;
            Selectable best = null;
            float bestScore = 0f;
            foreach (var other in FindObjectsOfType<Selectable>())
            {
                if ((object)other == this || !other.isActiveAndEnabled || Engine.IsPlaceholder(other.gameObject)) continue;
                if (!other.IsInteractable() || other.m_NavigationMode == Navigation.Mode.None) continue;
                var offset = other.transform.position - from;
                float along = Vector3.Dot(direction, offset);
                if (along <= 0f) continue;
                float score = along / offset.sqrMagnitude;
                if (score > bestScore)
                {
                    best = other;
                    bestScore = score;
                }
            }
            return best;
        }
    }
}
