using UnityEngine;

/// <summary>
/// Animates this object's localScale from one value to another over duration seconds, evenly or,
/// with smooth, easing in and out.
/// </summary>
public class ScaleObject : MonoBehaviour
{
	public float duration = 0.4f;

	private Vector3 fromScale;
	private Vector3 toScale;
	private bool smooth;
	private float progress = 1f;

	public void Scale(Vector3 from, Vector3 to, bool smooth)
	{
		fromScale = from;
		toScale = to;
		this.smooth = smooth;
		progress = 0f;
		transform.localScale = from;
	}

	private void Update()
	{
		if (progress >= 1f)
		{
			return;
		}
		progress = duration > 0f ? Mathf.Clamp01(progress + Time.deltaTime / duration) : 1f;
		float t = smooth ? progress * progress * (3f - 2f * progress) : progress;
		transform.localScale = Vector3.Lerp(fromScale, toScale, t);
	}
}
