// Stand-in for UnityEngine.Animator (Unity engine): parameters and triggers as state, sending the animation events the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Animator, which runs a controller's state machine, this only stores
    /// parameters and, after a trigger, sends the methods registered by AddTriggerEvent once their
    /// delay has passed.
    /// </summary>
    public class Animator : MonoBehaviour
    {
        [Serializable]
        struct TriggerEvent
        {
            public string trigger;
            public float delay;
            public string methodName;
        }

        sealed class PendingEvent
        {
            public string methodName;
            public float remaining;
            public int frame;
        }

        [SerializeField] List<TriggerEvent> m_TriggerEvents = new List<TriggerEvent>();
        [NonSerialized] readonly List<PendingEvent> pending = new List<PendingEvent>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] string m_LastTrigger;

        public string lastTrigger { get { return m_LastTrigger; } }

        public void AddTriggerEvent(string trigger, float delay, string methodName)
        {
            m_TriggerEvents.Add(new TriggerEvent { trigger = trigger, delay = delay, methodName = methodName });
        }

        public void SetTrigger(string name)
        {
            m_LastTrigger = name;
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            foreach (var e in m_TriggerEvents)
                if (e.trigger == name) pending.Add(new PendingEvent { methodName = e.methodName, remaining = e.delay, frame = Time.frameCount });
        }

        public void SetBool(string name, bool value) { bools[name] = value; }

        void Update()
        {
            foreach (var e in pending.ToArray())
            {
                if (e.frame != Time.frameCount) e.remaining -= Time.deltaTime;
                if (e.remaining > 1e-4f) continue;
                pending.Remove(e);
                gameObject.SendMessage(e.methodName, null, SendMessageOptions.DontRequireReceiver);
                if (destroyed || !isActiveAndEnabled) return;
            }
        }

        void OnDisable()
        {
            if (gameObject == null || !gameObject.activeInHierarchy) pending.Clear();
        }
    }
}
