// Stand-in for UnityEngine.NavMeshAgent (Unity engine): walks straight to its destination at its speed; there is no nav mesh.
using System;

namespace UnityEngine
{
    public class NavMeshAgent : MonoBehaviour
    {
        [SerializeField] float m_Speed = 3.5f;
        [NonSerialized] Vector3 target;
        [NonSerialized] bool hasPath;
        [NonSerialized] bool stopped;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public Vector3 destination { get { return hasPath ? target : transform.position; } }

        public bool SetDestination(Vector3 target)
        {
            if (!Usable("SetDestination")) return false;
            this.target = target;
            hasPath = true;
            return true;
        }

        public void Stop() { if (Usable("Stop")) stopped = true; }
        public void Resume() { if (Usable("Resume")) stopped = false; }

        bool Usable(string call)
        {
            if (isActiveAndEnabled) return true;
            Debug.LogError("\"" + call + "\" can only be called on an active agent that has been placed on a NavMesh.");
            return false;
        }

        void Update()
        {
            if (!hasPath || stopped) return;
            var position = transform.position;
            var toTarget = target - position;
            float distance = toTarget.magnitude, step = m_Speed * Time.deltaTime;
            if (distance <= step || distance < 1e-5f)
            {
                transform.position = target;
                hasPath = false;
                return;
            }
            // The agent moves at full speed from the first frame and faces its heading at once,
            // whereas Unity's agent speeds up at its acceleration and turns at its angularSpeed.
            transform.position = position + toTarget * (step / distance);
            var flat = new Vector3(toTarget.x, 0f, toTarget.z);
            if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
