/*
 * Offers a last save before game over. Show pauses the game, fills in the coins, the price, the
 * free-save option and the video option, and starts a 50-second countdown that ends the run if
 * nothing is chosen. The save actions add fuel and one health directly, except for the video path
 * without bought coins, which calls the rewarded video instead. Hide fades the screen out, stops
 * the countdown and, unless asked not to, resumes the game. On the first showing ever, a repair
 * animation plays in place of the countdown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UiScreenLastSave : MonoBehaviour {
	const float COUNTDOWN_TIME_START = 50;
	private float currentCountdownTime;
	//! array of all animators found in ui
	public Animator[] animators;
	//! text label showing the price for next save
	public Text priceText;
	//! text label showing the total coins
	public Text totalCoinsText;
	//! the object for buy label
	public GameObject BuyLabel;
	//! the object for price label
	public GameObject PriceLabel;
	//! the object for free label
	public GameObject FreeLabel;
	//! reference to free remaining text
	public Text remainingFreeText;
	//! reference to countdown label
	public Text countdownLabel;
	//! reference to the countdown Circle image
	public Image countdownCircle;
	//! reference to the give up button
	public Button giveUpButton;
	//! animation played when the number label changes
	public Animation countdownLabelAnimation;
	//! cached reference to rewards script
	public UiRewards uiRewards;
	//! text of give up button
	public Text giveUpLabel;
	//! animation of giving up
	public Animation freeRepairAnimation;

	public Text textRefillFuel;
	public Text textWatchVideo;

	private Coroutine countdownCoroutine;

	private GameObject saveWithVideoGO;

	[HideInInspector]
	public bool isShowing = false;

	// Use this for initialization
	public void Start () {
		// Raycasts are blocked only while the screen is shown, so the hidden screen does not catch
		// clicks.
		GetComponent<CanvasGroup> ().blocksRaycasts = false;
	}

	public void Show(){
		isShowing = true;
		for (int i = 0; i < animators.Length; i++) {
			animators[i].SetTrigger ("FadeIn");
		}
		Singleton<GameController> .Instance.carCamera.SetZoom (0);
		Singleton<GameController>.Instance.PauseGame ();

		// Players with bought coins see the fuel refill labelled as free, and below that the video
		// option is shown even without a ready video.
		if ((int)Singleton<GameSettings>.Instance.data.coinsBought > 0) {
			textRefillFuel.text = I2.Loc.ScriptLocalization.Get ("FREE FUEL REFILL");
			textWatchVideo.text = I2.Loc.ScriptLocalization.Get ("GET IT");
		}

		totalCoinsText.text = ((int)Singleton<GameSettings>.Instance.data.coins).ToString ();
		// The price is read from lastSavePrices at the index that GetLastSavesUsedCount returns,
		// the same lookup LastSaveWithCoins charges by.
		priceText.text = Singleton<GameSettings>.Instance.lastSavePrices [Singleton<GameSettings>.Instance.GetLastSavesUsedCount ()].ToString ();

		saveWithVideoGO = transform.FindChild("Bg2").gameObject;
		if (Singleton<AdsController>.Instance.rewardedVideosReady || (int)Singleton<GameSettings>.Instance.data.coinsBought > 0) {
			saveWithVideoGO.SetActive (true);
		} else {
			saveWithVideoGO.SetActive (false);
		}

		if (Singleton<GameSettings>.Instance.IsFreeSaveAvailable ()) {
			BuyLabel.SetActive (false);
			PriceLabel.SetActive (false);
			FreeLabel.SetActive (true);
			int remainingFree = (int)Singleton<GameSettings>.Instance.data.freeSaves;
			// The wording follows the count: 2 or more uses the plural text, and 1 or less uses
			// the singular.
			if (remainingFree > 1) {
				remainingFreeText.text = string.Format(I2.Loc.ScriptLocalization.Get ("FREE SAVES REMAINING"), remainingFree);
			} else {
				remainingFreeText.text = string.Format(I2.Loc.ScriptLocalization.Get ("FREE SAVE REMAINING"), remainingFree);
			}
		} else {
			BuyLabel.SetActive (true);
			PriceLabel.SetActive (true);
			FreeLabel.SetActive (false);
		}

		if (Singleton<GameSettings>.Instance.LevelPreferences.CurrentLevel.IsGoalCompleted (2, 0)) {
			giveUpLabel.text = I2.Loc.ScriptLocalization.Get ("FINISH");
		} else {
			giveUpLabel.text = I2.Loc.ScriptLocalization.Get ("GIVE UP");
		}

		uiRewards.InitAsLastSavePopUpReward (Singleton<GameSettings>.Instance.LevelPreferences.selectedLevelIndex);

		// The countdown runs only after the first showing; on the first one the repair animation
		// plays after one second and the countdown is hidden.
		if (Singleton<GameSettings>.Instance.data.showedLastScreen) {
			this.countdownCoroutine = StartCoroutine (IE_Countdown());
		} else {
			Singleton<GameSettings>.Instance.data.showedLastScreen = true;
			this.countdownCoroutine = StartCoroutine (IE_StartFreeRepairAnimation());
			countdownLabel.text = string.Empty;
			countdownCircle.enabled = false;
		}

		GetComponent<CanvasGroup> ().blocksRaycasts = true;
		Controller.selectedGameObject = giveUpButton.gameObject;
	}

	private IEnumerator IE_StartFreeRepairAnimation(){
		yield return new WaitForSeconds (1);
		freeRepairAnimation.Play ();
	}

	private IEnumerator IE_Countdown(){
		currentCountdownTime = COUNTDOWN_TIME_START;
		int lastLabelNumber = (int) currentCountdownTime;
		this.countdownLabel.text = lastLabelNumber.ToString ();

		while (true) {
			currentCountdownTime -= Time.deltaTime;
			// fillAmount shrinks from 1 to 0 over the 50 seconds; for example, 12.5 seconds left
			// gives 0.25.
			countdownCircle.fillAmount = currentCountdownTime / COUNTDOWN_TIME_START;

			if (currentCountdownTime <= 0) {
				countdownLabel.text = "0";
				ContinueWithoutLastSave ();
				countdownLabel.SetAllDirty ();
				yield break;
			} else {
				// The label steps down once time falls below the next whole number; for example,
				// from 50 it shows 49 as soon as time drops under 49.
				if (lastLabelNumber - 1 > currentCountdownTime) {
					lastLabelNumber--;
					countdownLabelAnimation.Play ();

					// Below 5 seconds, each step also plays the low-gas sound.
					if (currentCountdownTime < 5) {
						Singleton<MusicManager> .Instance.PlayOneShotSound (MusicManager.SoundType.LowGas);
					}

					countdownLabel.text = lastLabelNumber.ToString ();
						
				}
				countdownLabel.SetAllDirty ();
				// Yields once per frame, so deltaTime is subtracted once per rendered frame.
				yield return new WaitForEndOfFrame ();
			}
		}
	}

    /// <summary>
    /// With hideOnly true, the game stays paused and zoomed; LastSaveWithVideo passes true and
    /// resumes the game itself only when coins were bought.
    /// </summary>
    public void Hide(bool hideOnly = false) {
        Controller.selectedGameObject = null;
		freeRepairAnimation.Stop ();
		isShowing = false;

		GetComponent<CanvasGroup> ().blocksRaycasts = false;

		for (int i = 0; i < animators.Length; i++) {
			animators [i].SetTrigger ("FadeOut");
		}

		if (!hideOnly) {
			Singleton<GameController> .Instance.ResumeGame ();
			Singleton<GameController> .Instance.carCamera.SetZoom (1);
		}

		// Null when neither the countdown nor the first time's repair animation was started.
		if (countdownCoroutine != null) {
			StopCoroutine (countdownCoroutine);
		}
	}

	public void LastSaveWithVideo(){
		if ((int)Singleton<GameSettings>.Instance.data.coinsBought > 0) {
			// Fuel is 30 plus 0.3 per point of the lastSaveFuelBonus achievement value, so a value
			// of 10 gives 33.
			Singleton<GameController>.Instance.CarScript.AddFuel (30 + 0.3f * Singleton<AchievementsPreferences>.Instance.GetAchievementValue (AchievementType.lastSaveFuelBonus));
			Singleton<GameController>.Instance.CarScript.AddHealth (1);
			Singleton<GameController>.Instance.ResumeGame ();
			Singleton<GameController>.Instance.carCamera.SetZoom (1);
		} else {
			// Without bought coins the save goes through the rewarded video, and the game stays
			// paused after Hide(true).
			Singleton<AdsController>.Instance.callVideo();
		}

		Singleton<GameController>.Instance.lastSaveUsed = true;
		Singleton<GameController>.Instance.lastSaveUsedType = "LastSaveWithVideo";
		Hide (true);
	}

	public void ContinueWithoutLastSave(){
		Hide (false);
		Singleton<GameController>.Instance.SetGameOver (false);
	}

	public void FreeLastSave(){
		// Applies the same fuel and health as a paid save.
		Singleton<GameSettings>.Instance.UseFreeSave ();
		Singleton<GameController>.Instance.CarScript.AddFuel (30 + 0.3f * Singleton<AchievementsPreferences>.Instance.GetAchievementValue (AchievementType.lastSaveFuelBonus));
		Singleton<GameController>.Instance.CarScript.AddHealth (1);
		Singleton<GameController>.Instance.lastSaveUsed = true;
		Singleton<GameController>.Instance.lastSaveUsedType = "FreeLastSave";
		Hide (false);
	}

	public void LastSaveWithCoins(){
		GameSettings gs = Singleton<GameSettings>.Instance;
		int lastSavePrice = gs.lastSavePrices [gs.GetLastSavesUsedCount ()];
		// Does nothing if coins no longer cover the price. Otherwise it deducts the price,
		// increments lastSavesUsed and saves all data before hiding.
		if ((int)gs.data.coins >= lastSavePrice) {
			Singleton<GameController>.Instance.CarScript.AddFuel (30 + 0.3f * Singleton<AchievementsPreferences>.Instance.GetAchievementValue (AchievementType.lastSaveFuelBonus));
			Singleton<GameController>.Instance.CarScript.AddHealth (1);

			gs.data.coins = (SecuredInt)((int)gs.data.coins - lastSavePrice);
			gs.data.lastSavesUsed = (SecuredInt)((int)gs.data.lastSavesUsed + 1);
			gs.SaveAll ();

			Singleton<GameController>.Instance.lastSaveUsed = true;
			Singleton<GameController>.Instance.lastSaveUsedType = "LastSaveWithCoins";
			Hide (false);
		}
	}
}
