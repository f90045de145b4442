using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a car. When the car comes within radius of an object tagged receiverTag, the object (and
/// its parents) get message. Only the local player's car (tag "Player") does this unless it is set
/// always on; an alternative message can go to objects of a second tag.
/// </summary>
public class ColliderSendMessage : MonoBehaviour
{
	public string message = "CollisionWithPlayer";
	public string receiverTag = "Civil";
	public float radius = 2.5f;

	private bool alwaysOn;
	private string alternativeMessage;
	private string alternativeTag;
	private List<GameObject> touching = new List<GameObject>();

	public void SetAlwaysOn(bool on)
	{
		alwaysOn = on;
	}

	public void SetAlternativeInfo(string msg, string tag)
	{
		alternativeMessage = msg;
		alternativeTag = tag;
	}

	private void Update()
	{
		if (!alwaysOn && !IsOnPlayer())
		{
			return;
		}
		List<GameObject> nowTouching = new List<GameObject>();
		SendToTouched(receiverTag, message, nowTouching);
		if (!string.IsNullOrEmpty(alternativeTag))
		{
			SendToTouched(alternativeTag, alternativeMessage, nowTouching);
		}
		touching = nowTouching;
	}

	private void SendToTouched(string tag, string msg, List<GameObject> nowTouching)
	{
		Vector3 pos = transform.position;
		GameObject[] objects = GameObject.FindGameObjectsWithTag(tag);
		for (int i = 0; i < objects.Length; i++)
		{
			Vector3 diff = objects[i].transform.position - pos;
			diff.y = 0f;
			if (diff.magnitude > radius || objects[i].transform.IsChildOf(transform.root))
			{
				continue;
			}
			nowTouching.Add(objects[i]);
			// Sent once on entering, not every frame of the contact.
			if (!touching.Contains(objects[i]))
			{
				for (Transform t = objects[i].transform; t != null; t = t.parent)
				{
					t.gameObject.SendMessage(msg, null, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	private bool IsOnPlayer()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			if (t.CompareTag("Player"))
			{
				return true;
			}
		}
		return false;
	}
}
