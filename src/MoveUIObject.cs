/*
 * Slides a UI element from where it starts to that position plus relativePos over moveDuration
 * seconds.
 */
using UnityEngine;

public class MoveUIObject : MonoBehaviour 
{
	public Vector3 relativePos = Vector3.one;
	public float moveDuration = 1f;

	RectTransform myRect;

	float t = 0;

	Vector3 originalPosition;
	
	void Start () 
	{
		myRect = this.transform.GetComponent<RectTransform>();

		originalPosition = myRect.localPosition;
	}
	
	void Update () 
	{
		t += Time.deltaTime / moveDuration;

		// Vector3.Lerp clamps t to 1, so the element stops at the target.
		myRect.localPosition = Vector3.Lerp(originalPosition, originalPosition + relativePos , t);
	}
}
