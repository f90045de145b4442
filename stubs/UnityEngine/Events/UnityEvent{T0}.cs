// Stand-in for UnityEngine.Events.UnityEvent<T0> (Unity engine): an event with one argument.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var listener in Listeners()) ((UnityAction<T0>)listener)(arg0);
        }
    }
}
