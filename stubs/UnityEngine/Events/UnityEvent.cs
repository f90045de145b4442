// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): an event without arguments.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

        public void Invoke()
        {
            foreach (var listener in Listeners()) ((UnityAction)listener)();
        }
    }
}
