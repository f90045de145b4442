// Stand-in for UnityEngine.UI.ToggleGroup (Unity engine): keeps at most one of its toggles on.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        internal void Register(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        internal void Unregister(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            foreach (var other in m_Toggles) if ((object)other != toggle && other.isOn) return true;
            return false;
        }

        /// <summary>
        /// Unlike Unity, which throws an ArgumentException for a toggle not in the group, this stub
        /// accepts any toggle.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in m_Toggles.ToArray()) if ((object)other != toggle) other.isOn = false;
        }

        // Turns every registered toggle off, whether or not the group allows it.
        public void SetAllTogglesOff()
        {
            bool allow = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            try
            {
                foreach (var toggle in m_Toggles.ToArray()) toggle.isOn = false;
            }
            finally { m_AllowSwitchOff = allow; }
        }
    }
}
