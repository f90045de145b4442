// Stand-in for UnityEngine.UI.InputField (Unity engine): an editable text, with its change and end-of-edit events.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] string m_Text = "";
        [SerializeField] Text m_TextComponent;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // The label that shows the text.
        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                if (m_TextComponent != null) m_TextComponent.text = m_Text;
            }
        }

        // A change invokes onValueChanged.
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                if (m_TextComponent != null) m_TextComponent.text = m_Text;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        // Host-facing: the player types the text and leaves the field, if it is active and
        // interactable; onValueChanged (on a change), then onEndEdit.
        public bool Type(string value)
        {
            if (!IsActive() || !IsInteractable()) return false;
            try
            {
                text = value;
                m_OnEndEdit.Invoke(m_Text);
            }
            catch (Exception e) { Engine.Report(e); }
            return true;
        }
    }
}
