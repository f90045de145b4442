/*
 * Shows localized tips one at a time, keeping the current index in the shared GameSettings lastTip
 * value. Each Activate moves to the next tip and wraps to the first after the last. The arrow
 * buttons move without wrapping, and SetButtons disables the arrow at each end.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiTips : MonoBehaviour 
{
	public Text text;
	public Button buttonLeft, buttonRight;
	public List<string> localizedTips = new List<string>();
	public Color defaultButtonColor;

	public UiTips()
	{

	}

	public void Activate()
	{
		//setTipIndex
		if( (Singleton<GameSettings>.Instance.data.lastTip + 1) < localizedTips.Count)
			Singleton<GameSettings>.Instance.data.lastTip++;
		else
			Singleton<GameSettings>.Instance.data.lastTip = 0;

		SetText(Singleton<GameSettings>.Instance.data.lastTip);
		
		SetButtons(Singleton<GameSettings>.Instance.data.lastTip);
	}

	public void Deactivate()
	{
		// Both buttons are re-enabled and their animators set back to "Normal", so an arrow
		// disabled earlier does not stay grey on the next activation.
		buttonLeft.interactable = true;
		buttonRight.interactable = true;
		
		//reset button animation
		buttonLeft.animator.SetTrigger("Normal");
		buttonRight.animator.SetTrigger("Normal");
	}

	void SetText(int locIndex)
	{
		// Each list entry is a localization key, not display text.
		text.text = I2.Loc.ScriptLocalization.Get(localizedTips[locIndex]);
	}

	void SetButtons(int locIndex)
	{

		if( (locIndex + 1) < localizedTips.Count )
		{
			buttonRight.interactable = true;
		}
		else
		{
			buttonRight.interactable = false;
		}
		
		if( (locIndex - 1) >= 0 )
		{
			buttonLeft.interactable = true;
		}
		else
		{
			buttonLeft.interactable = false;
		}
	}

	public void ExecuteButtonRight()
	{
		// At the last tip the index stays the same, but the text and buttons are still refreshed.
		if( (Singleton<GameSettings>.Instance.data.lastTip + 1) < localizedTips.Count )
			Singleton<GameSettings>.Instance.data.lastTip++;

		SetText(Singleton<GameSettings>.Instance.data.lastTip);

		SetButtons(Singleton<GameSettings>.Instance.data.lastTip);
	}

	public void ExecuteButtonLeft()
	{
		if( (Singleton<GameSettings>.Instance.data.lastTip - 1) >= 0 )
			Singleton<GameSettings>.Instance.data.lastTip--;

		SetText(Singleton<GameSettings>.Instance.data.lastTip);

		SetButtons(Singleton<GameSettings>.Instance.data.lastTip);
	}

}
