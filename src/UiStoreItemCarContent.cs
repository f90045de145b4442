/*
 * Reads the selected car's settings from GameSettings and passes its state to carItem's visual
 * setup. When the animation finishes, it also plays carItem's coins notification and re-enables
 * menu input.
 */
using UnityEngine;

public class UiStoreItemCarContent : MonoBehaviour 
{
	public UiStoreItemCar carItem;
	public Animation blueprintAnimationFadeOut;

	public UiStoreItemCarContent()
	{

	}

	public void ChangeContent()
	{
		CarPreferences carPrefs = Singleton<GameSettings>.Instance.CarPreferences;
		// The car is chosen by carItem.currentCarIndex, so that index must be valid for
		// carSettings.
		CarSettings currentCarSettings = carPrefs.carSettings[carItem.currentCarIndex];

		carItem.SetVisualContent(currentCarSettings.state);
	}

	public void EndOfAnimation()
	{
		CarPreferences carPrefs = Singleton<GameSettings>.Instance.CarPreferences;
		CarSettings currentCarSettings = carPrefs.carSettings[carItem.currentCarIndex];

		carItem.PlayCoinsNotificationAnimation();

		// Menu input stays blocked until this runs.
		Singleton<UiManagerMenu>.Instance.allowInputs = true;
	}
}
