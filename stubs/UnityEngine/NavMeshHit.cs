// Stand-in for UnityEngine.NavMeshHit (Unity engine): the point a nav mesh query found.
namespace UnityEngine
{
    public struct NavMeshHit
    {
        internal Vector3 m_Position;

        public Vector3 position { get { return m_Position; } }
    }
}
