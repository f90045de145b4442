// Stand-in for UnityEngine.ContactPoint (Unity engine): a point where two colliders touch.
namespace UnityEngine
{
    public struct ContactPoint
    {
        readonly Vector3 m_Point;
        readonly Vector3 m_Normal;

        public ContactPoint(Vector3 point, Vector3 normal)
        {
            m_Point = point;
            m_Normal = normal;
        }

        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
    }
}
