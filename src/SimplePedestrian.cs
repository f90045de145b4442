/*
 * Walks toward a random nearby nav-mesh point at start, then on every unpaused frame retargets to
 * the object tagged Player.
 */
using UnityEngine;
public class SimplePedestrian : MonoBehaviour
{
    private NavMeshAgent nmAgent;
    private float timeCounter;
    public float timeToRepath = 5f;

    void Start()
    {
        nmAgent = GetComponent<NavMeshAgent>();
        Vector3 pos = transform.position + Random.insideUnitSphere * 10f;
        NavMeshHit hit;
        // Only points within 1 unit of the mesh count, so a miss leaves no start destination.
        if (NavMesh.SamplePosition(pos, out hit, 1f, 1))
        {
            
            nmAgent.SetDestination(hit.position);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GameStateManager.gamePaused)
        {
            return;
        }
        // This replaces the start destination on the first unpaused frame.
        nmAgent.SetDestination(GameObject.FindGameObjectWithTag("Player").transform.position);
    }
}
