// Stand-in for UnityEngine.Rigidbody (Unity engine): the body's settings as state; there is no physics engine to move it.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        [SerializeField] bool m_IsKinematic;
        [SerializeField] Vector3 m_Velocity;
        [SerializeField] RigidbodyConstraints m_Constraints;

        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }

        // No physics engine integrates forces: the body comes to rest at once, its velocity unchanged.
        public void AddForceAtPosition(Vector3 force, Vector3 position) { }
    }
}
