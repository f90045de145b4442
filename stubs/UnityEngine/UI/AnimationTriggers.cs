// Stand-in for UnityEngine.UI.AnimationTriggers (Unity engine): the Animator triggers of a selectable's states.
using System;

namespace UnityEngine.UI
{
    /// <summary>
    /// This stub keeps only three triggers, unlike Unity, which also has a pressed trigger.
    /// </summary>
    [Serializable]
    public class AnimationTriggers
    {
        [SerializeField] string m_NormalTrigger = "Normal";
        [SerializeField] string m_HighlightedTrigger = "Highlighted";
        [SerializeField] string m_DisabledTrigger = "Disabled";

        public string normalTrigger { get { return m_NormalTrigger; } set { m_NormalTrigger = value; } }
        public string highlightedTrigger { get { return m_HighlightedTrigger; } set { m_HighlightedTrigger = value; } }
        public string disabledTrigger { get { return m_DisabledTrigger; } set { m_DisabledTrigger = value; } }
    }
}
