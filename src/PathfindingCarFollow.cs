/*
 * Drives a NavMeshAgent toward the object tagged Player each frame while a game runs, stopping the
 * agent when the game is paused or not started and resuming it once play continues.
 */
using UnityEngine;

/// <summary>
/// A NavMesh car that chases the player's car while the ride runs.
/// </summary>
public class PathfindingCarFollow : MonoBehaviour
{
	[HideInInspector]
	public NavMeshAgent nmAgent;

	private Transform target;
	private bool sleeping;

	private void Awake()
	{
		nmAgent = GetComponent<NavMeshAgent>();
	}

	private void Update()
	{
		if (GameStateManager.gamePaused || !GameStateManager.gameStarted)
		{
			// sleeping makes Stop and Resume run once per transition, not every frame.
			if (!sleeping)
			{
				sleeping = true;
				nmAgent.Stop();
			}
			return;
		}
		if (sleeping)
		{
			sleeping = false;
			nmAgent.Resume();
		}
		if (target == null)
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			if (player == null)
			{
				return;
			}
			target = player.transform;
		}
		nmAgent.SetDestination(target.position);
	}
}
