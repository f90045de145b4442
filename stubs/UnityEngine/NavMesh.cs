// Stand-in for UnityEngine.NavMesh (Unity engine): queries on a nav mesh that covers every point.
namespace UnityEngine
{
    public static class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { m_Position = sourcePosition };
            return true;
        }
    }
}
