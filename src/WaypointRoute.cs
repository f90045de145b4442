using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The route that RouteController spawns its traffic on. Without startingWaypoints set, every child
/// waypoint that leads on is a start.
/// </summary>
public class WaypointRoute : MonoBehaviour
{
	public List<Waypoint> startingWaypoints = new List<Waypoint>();

	/// <summary>
	/// -1 (or any index out of range) picks a random start.
	/// </summary>
	public Waypoint GetStartingWaypoint(int index)
	{
		List<Waypoint> starts = GetStartingWaypoints();
		if (starts.Count == 0)
		{
			return null;
		}
		if (index < 0 || index >= starts.Count)
		{
			index = GetRandomStartingWaypointIndex();
		}
		return starts[index];
	}

	public int GetRandomStartingWaypointIndex()
	{
		return Random.Range(0, GetStartingWaypoints().Count);
	}

	private List<Waypoint> GetStartingWaypoints()
	{
		if (startingWaypoints.Count == 0)
		{
			Waypoint[] all = GetComponentsInChildren<Waypoint>();
			for (int i = 0; i < all.Length; i++)
			{
				if (all[i].nextWaypoints.Count > 0)
				{
					startingWaypoints.Add(all[i]);
				}
			}
		}
		return startingWaypoints;
	}
}
