/*
 * Shares one component of type T: instance finds and caches it in the scene, Instance also creates
 * one when none exists, IsNull never creates.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T kept;

	public static T instance
	{
		get
		{
			if (kept == null)
			{
				kept = (T)FindObjectOfType(typeof(T));
			}
			return kept;
		}
	}

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				kept = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return kept;
		}
	}

	public static bool IsNull
	{
		get { return instance == null; }
	}
}
