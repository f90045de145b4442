// Stand-in for UnityEngine.NavMesh (Unity engine): queries on a nav mesh that covers the ground plane (y = 0), as a flat level's does.
namespace UnityEngine
{
    public static class NavMesh
    {
        // The nearest mesh point is straight below or above the source; it is found within maxDistance.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { m_Position = new Vector3(sourcePosition.x, 0f, sourcePosition.z) };
            return Mathf.Abs(sourcePosition.y) <= maxDistance;
        }
    }
}
