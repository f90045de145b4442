using UnityEngine;

/// <summary>
/// A scene object shown grey until colorized: its renderers' "_Lerp" goes from 1 to 0.
/// </summary>
public class ColorizeObject : MonoBehaviour
{
	[HideInInspector]
	public Transform cachedTransform;

	private MeshRenderer[] myRenderers;

	private void Awake()
	{
		cachedTransform = transform;
		myRenderers = GetComponentsInChildren<MeshRenderer>(true);
		SetLerp(1f);
	}

	public void Colorize()
	{
		SetLerp(0f);
	}

	private void Decolorize()
	{
		SetLerp(1f);
	}

	private void SetLerp(float value)
	{
		for (int i = 0; i < myRenderers.Length; i++)
		{
			myRenderers[i].material.SetFloat("_Lerp", value);
		}
	}
}
