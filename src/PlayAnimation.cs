using UnityEngine;

/// <summary>
/// Left disabled in the scene; enabling it plays the animation (the HUD's appear animation).
/// </summary>
public class PlayAnimation : MonoBehaviour
{
	public Animator animator;
	public string trigger = "Start";

	private void OnEnable()
	{
		animator.SetTrigger(trigger);
	}
}
