using UnityEngine;

/// <summary>
/// Keeps a match's snapshot through the load back to the menu.
/// </summary>
public class PermanentTexture : MonoBehaviour
{
	public Texture2D texture;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
