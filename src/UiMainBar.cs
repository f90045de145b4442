/*
 * Runs the top bar of the menu and game UI. It shows the battery count and refill countdown and
 * the coin and blueprint balances, and it sends clicks on the home, back, battery and store
 * buttons to the screen manager or the scene loader. Values come from the GameSettings singleton.
 * Coins and blueprints count from the last shown value toward the stored one inside a coroutine,
 * while the battery text is set directly. SetVisual should be called whenever the screen changes,
 * so the navigation and battery buttons match the current scene, screen and sale state. Visibility
 * can be set outright or for a limited time, which Update counts down.
 */
using UnityEngine;

using System.Collections;
using UnityEngine.UI;
using System;

public class UiMainBar : MonoBehaviour {

	public Animator animator;
	public CanvasGroup canvasGroup;

	public Text batteryValue;
	public Text batteryTime;

	public Text coinsText;
	public Color colorCoins;

	public Text blueprintsText;
	public Color colorBlueprints;

	public GameObject buttonHome;
	public GameObject buttonBack;
	public GameObject batteryObject;

	public Button buttonBattery;
	public Button buttonUnlimitedBatt;
	public Animation unlimitedBattAnimation;
	public CanvasGroup unlimitedBattPopUp;

	public UiParticleEmitter particleEmitterCoins;
	public UiParticleEmitter particleEmitterBlueprints;
	public UiParticleEmitter particleEmitterBatteries;

	/// <summary>
	/// A one-shot request: SetVisual clears it and plays the unlimited-battery animation, so it
	/// must be set before the next SetVisual call.
	/// </summary>
	public bool showUnlimitedBattAnimation = false;
	/// <summary>
	/// True while the pop-up fade coroutine runs, so ExecuteUnlimitedBatteries does not start a
	/// second fade.
	/// </summary>
	private bool showUnlimitedPopUp = false;

	/// <summary>
	/// Last values written to the texts, not the stored balances. The count coroutines start from
	/// these and only update them through SetCoins and SetBlueprints.
	/// </summary>
	private int coins;
	private int blueprints;
	private bool visibility;
	/// <summary>
	/// Both count coroutines share one looping sound, so each checks the other's flag before
	/// stopping it.
	/// </summary>
	private bool isPlayingSoundCoins;
	private bool isPlayingSoundBlueprints;

	/// <summary>
	/// Countdown behind VisibleForTime; Update hides the bar once visibleForTime reaches zero.
	/// </summary>
	private bool isVisibleForTime=false;
	private float visibleForTime;

	public void SetVisual() {
		// Home and back are only handled in the menu scene, and back replaces home when the
		// previous screen was the lobby.
		if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Menu && buttonHome != null && buttonBack != null) {
			if (Singleton<UiManagerMenu>.Instance.IsPreviousScreenLobby) {
				buttonHome.SetActive(false);
				buttonBack.SetActive(true);
			} else {
				buttonHome.SetActive(true);
				buttonBack.SetActive(false);
			}

			// The leaderboard overrides the rule above: it shows back only when reached from the
			// multiplayer main screen, and otherwise shows neither button.
			if (Singleton<UiManagerMenu>.Instance.CurrentScreen == UiManagerMenu.Screens.MpLeaderboard) {
				if (Singleton<UiManagerMenu>.Instance.PreviousScreen == UiManagerMenu.Screens.MpMain){
					buttonBack.SetActive(true);
					buttonHome.SetActive(false);
				}
				else{
					buttonHome.SetActive(false);
					buttonBack.SetActive(false);
				}
			}
		}

		if (buttonBattery != null) {
			// With unlimited batteries the plain battery button is swapped for the unlimited one,
			// and the pop-up is reset to transparent.
			if (Singleton<GameSettings>.Instance.UnlimitedBatteries) {
				buttonBattery.gameObject.SetActive (false);
				buttonUnlimitedBatt.gameObject.SetActive (true);

				unlimitedBattPopUp.alpha = 0;
			} else {
				buttonBattery.gameObject.SetActive (true);
				buttonUnlimitedBatt.gameObject.SetActive (false);
			}

			// During a car sale the battery button stays visible but cannot be clicked.
			if (Singleton<GameSettings>.Instance.CarPreferences.carSaleManager.IsActive) {
				buttonBattery.interactable = false;
			} else {
				buttonBattery.interactable = true;
			}
		}

		if (unlimitedBattAnimation != null) {
			if (showUnlimitedBattAnimation) {
				showUnlimitedBattAnimation = false;
				PlayUnlimitedBattAnimation ();
			}
		}

		if (showUnlimitedPopUp)
			StartCoroutine (IE_ShowUnlimitedBatPopUp ());
	}

	private void Update() {
		if (!Singleton<GameSettings>.Instance.UnlimitedBatteries) {
			if (batteryTime != null) {
				// The countdown only shows while the battery is below its maximum, and both values
				// are truncated to int before comparing.
				if ((int)Singleton<GameSettings>.Instance.data.battery < (int)Singleton<GameSettings>.Instance.data.maxBattery) {
					TimeSpan timeLeft = Singleton<GameSettings>.Instance.data.batteryRefillTime - DateTime.UtcNow;
					if (timeLeft.TotalSeconds > 0) {
						// Only a positive remaining time is written, using the two-digit minutes
						// and seconds components, so 125 seconds left shows 02:05.
						batteryTime.text = string.Format ("{0:D2}:{1:D2}", timeLeft.Minutes, timeLeft.Seconds);
					}
				} else {
					batteryTime.text = string.Empty;
				}
			}
		}
		if (isVisibleForTime) {
			visibleForTime -= Time.deltaTime;
			if (visibleForTime <= 0) {
				isVisibleForTime = false;
				this.Visibility = false;
			}
		}
	}

	/// <summary>
	/// Any assignment cancels a running timed visibility, and hiding also deactivates the home and
	/// back buttons. The Animator's Visible parameter performs the actual show or hide.
	/// </summary>
	public bool Visibility {
		get { return visibility; }
		set {
			if (!value) {
				buttonHome.SetActive(false);
				buttonBack.SetActive(false);
			}
			isVisibleForTime = false;
			canvasGroup.interactable = value;
			visibility = value;
			animator.SetBool("Visible", value);
		}
	}

	/// <summary>
	/// Visibility has to be set before the timer fields, because its setter clears
	/// isVisibleForTime.
	/// </summary>
	public void VisibleForTime(float time){
		this.Visibility = true;
		this.visibleForTime = time;
		this.isVisibleForTime = true;
	}

	public void PlayUnlimitedBattAnimation() {
		StartCoroutine (IE_PlayUnlimitedBattAnimation ());
	}

	/// <summary>
	/// Waits two seconds after starting the animation before fading in the pop-up.
	/// </summary>
	private IEnumerator IE_PlayUnlimitedBattAnimation() {
		unlimitedBattAnimation.Play();
		yield return new WaitForSeconds (2.0f);
		ExecuteUnlimitedBatteries ();
	}

	/// <summary>
	/// Cases are checked in order and only the first match acts; if none matches, the click does
	/// nothing. In the lobby scene, multiplayer is torn down before the menu loads.
	/// </summary>
	public void ExecuteButtonBack() {
		if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.MpLobby) {
			PhotonController.DisconnectAndDestroyMultiplayer (false);
			Singleton<UiLoader> .Instance.LoadMenu (UiManagerMenu.Screens.MpMain);
		} else if (Singleton<GameSettings>.Instance.CarPreferences.carSaleManager.IsActive) {
			Singleton<PopupManager>.Instance.ShowLeavingCarSalePopup();
		} else if (Singleton<UiManagerMenu>.Instance.CurrentScreen == UiManagerMenu.Screens.StoreCars 
			&& Singleton<UiManagerMenu>.Instance.uiScreenStoreCars.IsSkinMode) {
			// In the car store's skin mode, back only leaves skin mode and stays on the same
			// screen.
			Singleton<UiManagerMenu> .Instance.uiScreenStoreCars.IsSkinMode = false;
		} else if (Singleton<UiManagerMenu>.Instance.IsPreviousScreenMpMain) {
			Singleton<MusicManager>.Instance.PlayOneShotSound (MusicManager.SoundType.Click);
			Singleton<UiManagerMenu>.Instance.SwitchToScreen (UiManagerMenu.Screens.MpMain, 0.3f);
		} else if (Singleton<UiManagerMenu>.Instance.IsPreviousScreenLobby) {
			Singleton<MusicManager>.Instance.PlayOneShotSound (MusicManager.SoundType.Click);
			Singleton<UiManagerMenu>.Instance.SwitchToScreen (UiManagerMenu.Screens.Lobby, 0.3f);
		} 
	}

	public void ExecuteButtonHome() {
		Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
		Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.MainMenu, 0.3f);
	}

	public void ExecuteButtonBattery() {
		Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
		// From the game scene the menu has to be loaded as a scene and the music is brought back
		// to its default volume; in the menu a screen switch is enough. During a car sale the car
		// store opens instead of the battery store.
		if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Game) {
			Singleton<MusicManager>.Instance.AdjustVolume (Singleton<MusicManager>.Instance.defaultMusicVolume, 1.5f);
			if (Singleton<GameSettings>.Instance.CarPreferences.carSaleManager.IsActive) {
				Singleton<UiLoader>.Instance.LoadMenu(UiManagerMenu.Screens.StoreCars);
			} else {
				Singleton<UiLoader>.Instance.LoadMenu (UiManagerMenu.Screens.StoreBattery);
			}
		} else {
			Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.StoreBattery, 0.3f);
		}
	}

	public void ExecuteButtonCoins() {
		Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
		if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Game) {
			Singleton<MusicManager>.Instance.AdjustVolume(Singleton<MusicManager>.Instance.defaultMusicVolume, 1.5f);
			Singleton<UiLoader>.Instance.LoadMenu(UiManagerMenu.Screens.StoreCoins);
		} else
			Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.StoreCoins, 0.3f);
	}

	public void ExecuteButtonStore() {
		Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
		Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.StoreCars, 0.3f);
	}

	public void UpdateBattery() {
		// Reads and truncates the battery and its maximum at each call and shows them as actual /
		// max, for example 3 / 5. The text does not refresh on its own.
		SetBattery((int)Singleton<GameSettings>.Instance.data.battery, (int)Singleton<GameSettings>.Instance.data.maxBattery);
	}

	private void SetBattery(int actual, int max) {
		batteryValue.text = actual + " / " + max;
	}

	/// <summary>
	/// Each call starts its own revert, so overlapping calls each reset the colour to white after
	/// their own duration.
	/// </summary>
	public void SetBatteryTextColor(float duration, Color color){
		batteryValue.color = color;
		StartCoroutine (IE_ChangeBackBatteryTextColor (duration));
	}

	private IEnumerator IE_ChangeBackBatteryTextColor(float duration){
		yield return new WaitForSeconds(duration);
		batteryValue.color = Color.white;
	}

	private void SetCoins(int value) {
		coins = value;
		coinsText.text = Functions.GetCurrencyFormat(coins);
	}

	private void SetBlueprints(int value) {
		blueprints = value;
		blueprintsText.text = Functions.GetCurrencyFormat(blueprints);
	}

	/// <summary>
	/// With animation the text counts toward the stored balance. Without it the value is set at
	/// once and no sound plays.
	/// </summary>
	public void UpdateCoins(bool animation = true, bool withSound = true) {
		if (animation)
			StartCoroutine(IE_UpdateCoins(withSound));
		else
			SetCoins((int)Singleton<GameSettings>.Instance.data.coins);
	}

	public void UpdateBlueprints(bool animation = true, bool withSound = true) {
		if (animation)
			StartCoroutine(IE_UpdateBlueprints(withSound));
		else
			SetBlueprints((int)Singleton<GameSettings>.Instance.data.blueprints);
	}

	private IEnumerator IE_UpdateCoins(bool withSound) {
		// The step per frame is one fifteenth of the total change, so the count takes about
		// fifteen frames whatever its size. From 100 to 250 coins the step is 10.
		int absCoins = Mathf.Abs(coins - (int)Singleton<GameSettings>.Instance.data.coins);
		float animatedCoins = coins;
		float delta = 0.066666667f * absCoins;
		bool isAnimationFinished = false;

		if (absCoins > 0 && withSound) {
			Singleton<MusicManager>.Instance.PlaySound(MusicManager.SoundType.CoinsLoop, true);
			isPlayingSoundCoins = true;
		}

		while (true) {
			// The target is read again every frame, so a balance change during the count is picked
			// up. The direction still comes from the starting coins value, which only SetCoins
			// changes.
			yield return new WaitForEndOfFrame();

			if (isAnimationFinished == false) {
				if (coins > (int)Singleton<GameSettings>.Instance.data.coins) {
					animatedCoins -= delta;
					if (animatedCoins <= (int)Singleton<GameSettings>.Instance.data.coins) {
						SetCoins((int)Singleton<GameSettings>.Instance.data.coins);
						isAnimationFinished = true;
					} else {
						// Decreases show in red and increases in colorCoins; both return to white
						// when the count finishes.
						coinsText.color = Color.red;
						coinsText.text = Functions.GetCurrencyFormat((int)animatedCoins);
					}
				}
				else if (coins < (int)Singleton<GameSettings>.Instance.data.coins) {
					animatedCoins += delta;
					if (animatedCoins >= (int)Singleton<GameSettings>.Instance.data.coins) {
						SetCoins((int)Singleton<GameSettings>.Instance.data.coins);
						isAnimationFinished = true;
					} else {
						coinsText.color = colorCoins;
						coinsText.text = Functions.GetCurrencyFormat((int)animatedCoins);
					}
				}
				else {
					SetCoins((int)Singleton<GameSettings>.Instance.data.coins);
					isAnimationFinished = true;
				}
			}

			if (isAnimationFinished) {
				coinsText.color = Color.white;
				SetCoins((int)Singleton<GameSettings>.Instance.data.coins);

				// The loop sound is shared with the blueprint count, so it is left on while that
				// count still plays.
				if (!isPlayingSoundBlueprints)
					Singleton<MusicManager>.Instance.StopSound();

				isPlayingSoundCoins = false;
				yield break;
			}
		}
	}

	private IEnumerator IE_UpdateBlueprints(bool withSound) {
		// Same one-fifteenth step per frame as the coin count.
		int absBlueprints = Mathf.Abs(blueprints - (int)Singleton<GameSettings>.Instance.data.blueprints);
		float animatedBlueprints = blueprints;
		float delta = 0.066666667f * absBlueprints;
		bool isAnimationFinished = false;
		int lastCount = 0;

		// Changes of 3 or fewer skip the loop and, with sound, play a one-shot each time the
		// truncated value passes lastCount, which starts at zero.
		if (absBlueprints > 0 && withSound && absBlueprints > 3) {
			Singleton<MusicManager>.Instance.PlaySound(MusicManager.SoundType.CoinsLoop, true);
			isPlayingSoundBlueprints = true;
		}

		while (true) {
			yield return new WaitForEndOfFrame();

			if (isAnimationFinished == false) {
				if (blueprints > (int)Singleton<GameSettings>.Instance.data.blueprints) {
					animatedBlueprints -= delta;
					if (animatedBlueprints <= (int)Singleton<GameSettings>.Instance.data.blueprints) {
						SetBlueprints((int)Singleton<GameSettings>.Instance.data.blueprints);
						isAnimationFinished = true;
					} else {
						blueprintsText.color = Color.red;
						blueprintsText.text = Functions.GetCurrencyFormat((int)animatedBlueprints);
					}

					if ((int)animatedBlueprints > lastCount && absBlueprints <= 3 && withSound) {
						lastCount = (int)animatedBlueprints;
						Singleton<MusicManager>.Instance.PlayOneShotSound (MusicManager.SoundType.CoinsLoop);
					}
				}
				else if (blueprints < (int)Singleton<GameSettings>.Instance.data.blueprints) {
					animatedBlueprints += delta;
					if (animatedBlueprints >= (int)Singleton<GameSettings>.Instance.data.blueprints) {
						SetBlueprints((int)Singleton<GameSettings>.Instance.data.blueprints);
						isAnimationFinished = true;
					} else {
						blueprintsText.color = colorBlueprints;
						blueprintsText.text = Functions.GetCurrencyFormat((int)animatedBlueprints);
					}

					// From 1 to 3 blueprints the step is about 0.13. The first frame truncates to
					// 1, which exceeds lastCount 0 and plays a one-shot, and later one-shots
					// follow as the truncated value reaches 2 and 3.
					if ((int)animatedBlueprints > lastCount && absBlueprints <= 3 && withSound) {
						lastCount = (int)animatedBlueprints;
						Singleton<MusicManager>.Instance.PlayOneShotSound (MusicManager.SoundType.CoinsLoop);
					}
				}
				else {
					SetBlueprints((int)Singleton<GameSettings>.Instance.data.blueprints);
					isAnimationFinished = true;
				}
			}

			if (isAnimationFinished) {
				blueprintsText.color = Color.white;
				SetBlueprints((int)Singleton<GameSettings>.Instance.data.blueprints);

				// The loop sound is shared with the coin count, so it is left on while that count
				// still plays.
				if (!isPlayingSoundCoins)
					Singleton<MusicManager>.Instance.StopSound();

				isPlayingSoundBlueprints = false;

				yield break;
			}
		}
	}

	/// <summary>
	/// Does nothing while the pop-up is already fading.
	/// </summary>
	public void ExecuteUnlimitedBatteries() {
		if (!showUnlimitedPopUp)
			StartCoroutine(IE_ShowUnlimitedBatPopUp ());
	}

	/// <summary>
	/// Alpha changes by three per second, so each fade lasts about a third of a second. The pop-up
	/// holds at full for one second between fading in and fading out, and the flag is cleared only
	/// when the fade out ends.
	/// </summary>
	private IEnumerator IE_ShowUnlimitedBatPopUp(){
		showUnlimitedPopUp = true;

		WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame ();

		int direction = 1; //1 = subir, -1 = bajar

		while (true) {
			if (direction == 1) {
				unlimitedBattPopUp.alpha += Time.deltaTime * 3;
				if (unlimitedBattPopUp.alpha >= 1) {
					direction = -1;
					yield return new WaitForSeconds (1.0f);
				}
			} else if (direction == -1) {
				unlimitedBattPopUp.alpha -= Time.deltaTime * 3;
				if (unlimitedBattPopUp.alpha <= 0) {
					showUnlimitedPopUp = false;
					yield break;
				}
			}
			yield return waitForEndOfFrame;
		}
	}

	/// <summary>
	/// Does nothing when batteryObject is not assigned.
	/// </summary>
	public void SetBatteryVisibility (bool visible) {
		if (batteryObject != null)
			batteryObject.SetActive (visible);
	}

}
