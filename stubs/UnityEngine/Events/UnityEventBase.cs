// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine): the listener list that Instantiate copies.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<Delegate> m_Listeners = new List<Delegate>();

        protected void AddDelegate(Delegate listener)
        {
            if (listener != null) m_Listeners.Add(listener);
        }

        /// <summary>
        /// Only the last equal listener is removed here, whereas Unity's RemoveListener drops every
        /// match.
        /// </summary>
        protected void RemoveDelegate(Delegate listener)
        {
            int at = m_Listeners.FindLastIndex(d => Equals(d, listener));
            if (at >= 0) m_Listeners.RemoveAt(at);
        }

        protected Delegate[] Listeners()
        {
            return m_Listeners.ToArray();
        }

    }
}
