// Stand-in for UnityEngine.Collision (Unity engine): what OnCollisionEnter receives; the host builds it.
namespace UnityEngine
{
    public class Collision
    {
        readonly Collider m_Collider;
        readonly ContactPoint[] m_Contacts;

        public Collision(Collider collider, params ContactPoint[] contacts)
        {
            m_Collider = collider;
            m_Contacts = contacts ?? new ContactPoint[0];
        }

        public Collider collider { get { return m_Collider; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }
}
