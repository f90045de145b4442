/*
 * Shows a message at full opacity, holds it for the given delay, then fades the canvas group out
 * at 2 alpha per second, which takes 0.5 s from fully visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiQuickPopUp : MonoBehaviour
{
	[SerializeField]
	private Text text;

	[SerializeField]
	private CanvasGroup canvasGroup;

	private float delay;

	private void Start()
	{
	}

	private void Update()
	{
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
		}
		else if (canvasGroup.alpha > 0f)
		{
			canvasGroup.alpha -= Time.deltaTime * 2f;
		}
	}

	public void Show(string text, float delay = 1.5f)
	{
		this.text.text = text;
		this.delay = delay;
		canvasGroup.alpha = 1f;
	}

	public void Hide()
	{
		canvasGroup.alpha = 0f;
	}
}
