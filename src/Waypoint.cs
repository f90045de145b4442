using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point of a traffic route. The leg to nextWaypoints[i] is a quadratic Bezier curve through
/// handles[i]; a missing handle is made at the middle of its leg.
/// </summary>
public class Waypoint : MonoBehaviour
{
	public List<Waypoint> nextWaypoints = new List<Waypoint>();
	public List<Transform> handles = new List<Transform>();

	private Transform myTransform;

	private void Awake()
	{
		myTransform = transform;
		for (int i = handles.Count; i < nextWaypoints.Count; i++)
		{
			Transform handle = new GameObject("Handle" + i).transform;
			handle.position = (myTransform.position + nextWaypoints[i].transform.position) * 0.5f;
			handle.SetParent(myTransform, true);
			handles.Add(handle);
		}
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}

	/// <summary>
	/// Picks a random next waypoint, avoiding those in recent while another is left; branch is its
	/// index (the handle to use). Null at a dead end.
	/// </summary>
	public Waypoint GetNextWaypoint(out int branch, List<Waypoint> recent)
	{
		branch = 0;
		if (nextWaypoints == null || nextWaypoints.Count == 0)
		{
			return null;
		}
		List<int> choices = new List<int>();
		for (int i = 0; i < nextWaypoints.Count; i++)
		{
			if (recent == null || !recent.Contains(nextWaypoints[i]))
			{
				choices.Add(i);
			}
		}
		branch = choices.Count > 0 ? choices[Random.Range(0, choices.Count)] : Random.Range(0, nextWaypoints.Count);
		return nextWaypoints[branch];
	}

	/// <summary>
	/// The point at t (0..1) of the curve from this waypoint through handle to end, and the curve's
	/// direction there.
	/// </summary>
	public Vector3 GetNextPosition(float t, Vector3 handle, Vector3 end, out Vector3 forward)
	{
		t = Mathf.Clamp01(t);
		Vector3 start = GetPosition();
		float u = 1f - t;
		forward = (2f * u * (handle - start) + 2f * t * (end - handle)).normalized;
		return u * u * start + 2f * u * t * handle + t * t * end;
	}
}
