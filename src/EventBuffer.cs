using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands the Photon events on to the game's handlers. Events that come while no handler is
/// listening are held and handed to the first one that subscribes (the room cache replays on
/// joining); handlers of destroyed objects are dropped.
/// </summary>
public static class EventBuffer
{
	public delegate void EventCallback(byte eventCode, object content, int senderID);

	private struct HeldEvent
	{
		public Room room;
		public byte eventCode;
		public object content;
		public int senderID;
	}

	private static EventCallback handlers;
	private static readonly Queue<HeldEvent> held = new Queue<HeldEvent>();

	public static event EventCallback OnEventCall
	{
		add
		{
			PhotonNetwork.OnEventCall -= Receive;
			PhotonNetwork.OnEventCall += Receive;
			handlers += value;
			while (held.Count > 0 && HasHandlers())
			{
				HeldEvent e = held.Dequeue();
				if (e.room == PhotonNetwork.room)
					Deliver(e.eventCode, e.content, e.senderID);
			}
		}
		remove
		{
			handlers -= value;
		}
	}

	private static void Receive(byte eventCode, object content, int senderID)
	{
		if (HasHandlers())
		{
			Deliver(eventCode, content, senderID);
		}
		else
		{
			HeldEvent e = new HeldEvent();
			e.room = PhotonNetwork.room;
			e.eventCode = eventCode;
			e.content = content;
			e.senderID = senderID;
			held.Enqueue(e);
		}
	}

	private static bool HasHandlers()
	{
		if (handlers != null)
		{
			foreach (Delegate handler in handlers.GetInvocationList())
			{
				if (IsDestroyed(handler))
					handlers -= (EventCallback)handler;
			}
		}
		return handlers != null;
	}

	private static void Deliver(byte eventCode, object content, int senderID)
	{
		foreach (Delegate handler in handlers.GetInvocationList())
		{
			if (IsDestroyed(handler))
				continue;
			try
			{
				((EventCallback)handler)(eventCode, content, senderID);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	private static bool IsDestroyed(Delegate handler)
	{
		UnityEngine.Object target = handler.Target as UnityEngine.Object;
		return !ReferenceEquals(target, null) && target == null;
	}
}
