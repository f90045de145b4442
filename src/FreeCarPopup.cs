/*
 * Presents the free car whose index is stored in data.gotFreeCarLevel10CarIndex, then plays a
 * scale animation with a sound and blinks the car's lights.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FreeCarPopup : PopupTemplate
{
	public Image carImage;
	public GameObject carLightLeft;
	public GameObject carLightRight;
	public Animation carScaleAnimation;

	public override void Show()
	{
		base.Show();

		var carPreferences = GameSettings.Instance.CarPreferences;
		CarSettings carSettings = carPreferences.carSettings[GameSettings.Instance.data.gotFreeCarLevel10CarIndex];
		carImage.sprite = carSettings.uiSprite;

		PlayCarLightAnimation();
	}

	/// <summary>
	/// The context-menu entry lets the light sequence be replayed from the Inspector.
	/// </summary>
	[ContextMenu("PlayCarLightAnimation")]
	public void PlayCarLightAnimation()
	{
		StartCoroutine(CarLightAnimation());
	}

	/// <summary>
	/// Timeline: 0.2 s wait, scale animation and sound, 0.2 s, then three blinks of 0.2 s on with
	/// 0.1 s gaps, about 1.2 s in total. Both lights end off.
	/// </summary>
	public IEnumerator CarLightAnimation()
	{
		yield return new WaitForSeconds(0.2f);

		carScaleAnimation.Play();

		MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.BuyCar, 0, 0);

		yield return new WaitForSeconds(0.2f);

		carLightLeft.SetActive(true);
		carLightRight.SetActive(true);

		yield return new WaitForSeconds(0.2f);

		carLightLeft.SetActive(false);
		carLightRight.SetActive(false);

		yield return new WaitForSeconds(0.1f);

		carLightLeft.SetActive(true);
		carLightRight.SetActive(true);

		yield return new WaitForSeconds(0.2f);

		carLightLeft.SetActive(false);
		carLightRight.SetActive(false);

		yield return new WaitForSeconds(0.1f);

		carLightLeft.SetActive(true);
		carLightRight.SetActive(true);

		yield return new WaitForSeconds(0.2f);

		carLightLeft.SetActive(false);
		carLightRight.SetActive(false);
	}
}
