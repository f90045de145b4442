// Stand-in for UnityEngine.UI.Button (Unity engine): a control whose press invokes onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        // Host-facing: invokes onClick if the button is active, enabled and interactable (its
        // CanvasGroups included); false if it could not be pressed.
        public bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            try { m_OnClick.Invoke(); }
            catch (Exception e) { Engine.Report(e); }
            return true;
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }
}
