// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled.
using System;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && attachedTo != null && attachedTo.activeInHierarchy; } }
    }
}
