/*
 * Shows a level's rewards as a row of widgets tied to painted-percent thresholds, in four modes:
 * during play, after the level, in the menu and in the last-save pop-up. An InitAs method picks
 * the mode, fills or reuses the widgets in rewards through the AddReward helpers and sets their
 * starting look, either by Animator triggers or, in the menu, by a Star image. In play, polling
 * CheckAndNotifyInGame flashes each newly reached reward once. After the level,
 * IE_AfterscreenAnimation counts up to MaskCamera's painted percent, moves the bar and plays the
 * effects of each reward it crosses, marking rewardingAnimation on the shared level settings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using I2.Loc;

public class UiRewards : MonoBehaviour {

	/// <summary>
	/// Mode set by the InitAs methods; it decides which child objects of a widget are used and
	/// whether states are shown through the Animator or through the Star image.
	/// </summary>
	public enum Type {
		None,
		Game,
		Afterscreen,
		Menu,
		LastSavePopUp,		
	}

	/// <summary>
	/// Filled image whose fillAmount is given the same 0..1 fraction as the slider position in
	/// SetBarPosition.
	/// </summary>
	public Image progressBar;
	/// <summary>
	/// Only its rect width is read, to set how far the slider travels.
	/// </summary>
	public RectTransform barRT;
	public Transform sliderTransform;
	public Text sliderLabel;
	public Animation warningAnimation;
	public UiParticleEmitter coinsParticleEmitter;
	public UiParticleEmitter blueprintParticleEmitter;
	public UiParticleEmitter batteryParticleEmitter;
	/// <summary>
	/// In the Afterscreen, Menu and LastSavePopUp modes, entry i shows reward i of the level, so
	/// the list must hold at least as many entries as the level has rewards.
	/// </summary>
	public List<GameObject> rewards = new List<GameObject>();
	/// <summary>
	/// Cloned only when an AddReward helper runs with instantiate true, which happens only in
	/// InitAsLastSavePopUpReward.
	/// </summary>
	public GameObject prefab;

	/// <summary>
	/// Index into levelSettings; only InitAsGameReward and InitAsAfterscreenReward assign it, so
	/// the menu and pop-up modes leave it as it was.
	/// </summary>
	private int currentLevel = 0;
	/// <summary>
	/// One flag per reward of the current level, allocated only in InitAsGameReward;
	/// CheckAndNotifyInGame and ShouldShowFinishNow index it, so that init must run before them.
	/// </summary>
	private bool[] isNotified = null;
	/// <summary>
	/// Set only in game mode; it makes the AddReward helpers look under "Panel/" and use
	/// CoinValue/BlueprintValue instead of Layout/LayoutBlueprint.
	/// </summary>
	private bool isGameReward = false;
	/// <summary>
	/// Created in InitAsAfterscreenReward and used without a null check by the afterscreen
	/// coroutine, so that init must come first.
	/// </summary>
	private AudioSource loopSound;
	private Type type = Type.None;

	/// <summary>
	/// Sets up in-play mode without building widgets: it allocates isNotified and registers
	/// description strings, which reads rewards[0], so that entry must already exist. Once type has
	/// left None, later calls do nothing.
	/// </summary>
	public void InitAsGameReward(int levelIndex) {
		if (type == Type.None) { // type will be None only at start, not for menu rewards!
			type = Type.Game;
			isGameReward = true;
			currentLevel = levelIndex;
			LevelSettings levelSettings = GameSettings.Instance.LevelPreferences.levelSettings[currentLevel];
			isNotified = new bool[levelSettings.rewards.Length];
			// Runs before CacheAllFonts so the strings for this level are already registered when
			// the cache is built.
			PrecacheDescription();
			FontCacheManager.Instance.CacheAllFonts();
			// no animation in game
		}
	}


	/// <summary>
	/// Reuses the existing widgets one per reward, gives them their starting look, and puts bar and
	/// label at zero so IE_AfterscreenAnimation can count up from there.
	/// </summary>
	public void InitAsAfterscreenReward(int levelIndex) {
		type = Type.Afterscreen;
		currentLevel = levelIndex;
		RewardStruct[] rewardStructs = GameSettings.Instance.LevelPreferences.levelSettings[levelIndex].rewards;
		for (int i = 0; i < rewardStructs.Length; i++) {
			AddReward(rewardStructs[i], false, i);		
		}
		// Rewards already met but not yet animated are left untouched for the coroutine to reveal;
		// the returned flag is not used here.
		SetDefaultStates(levelIndex);

		SetBarPosition(0f);
		sliderLabel.text = "0%";

		// loop sound
		loopSound = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Reuses widgets like the afterscreen, but currentLevel is not changed. Because type is Menu,
	/// each AddReward helper disables the widget's Animator, so states are shown by toggling the
	/// Star image.
	/// </summary>
	public void InitAsMenuReward(int levelIndex) {
		
		type = Type.Menu;

		RewardStruct[] rewardStructs = GameSettings.Instance.LevelPreferences.levelSettings[levelIndex].rewards;
		for (int i = 0; i < rewardStructs.Length; i++) {
			AddReward(rewardStructs[i], false, i);		
		}
		SetDefaultStates(levelIndex);
	}

	/// <summary>
	/// Destroys whatever widgets exist and builds fresh ones from prefab, so it works no matter
	/// what the list held before.
	/// </summary>
	public void InitAsLastSavePopUpReward(int levelIndex) {

		type = Type.LastSavePopUp;

		ClearRewards();

		RewardStruct[] rewardStructs = GameSettings.Instance.LevelPreferences.levelSettings[levelIndex].rewards;

		for (int i = 0; i < rewardStructs.Length; i++) {
			// With instantiate true the index argument is ignored and each new widget is appended,
			// so list order follows reward order.
			AddReward(rewardStructs[i], true, 0);
		}

		// Show correct state for each reward -> if painted enough, show checkmark, else show lock
		LevelSettings levelSettings = GameSettings.Instance.LevelPreferences.levelSettings[levelIndex];
		for (int i = 0; i < levelSettings.rewards.Length; i++) {
			// Tested against the live painted percent, unlike SetDefaultStates; unmet rewards get
			// no trigger and keep the prefab's initial look.
			if (levelSettings.IsGoalCompleted(i, MaskCamera.Instance.PercentCompleted)) {
				SetFinishedState(i);
			}
		}			

	}

	/// <summary>
	/// Maps a 0..1 fraction onto the bar: x = -width/2 + width * percent, e.g. width 400 and 0.25
	/// gives -200 + 100 = -100. Only x changes, y is kept.
	/// </summary>
	private void SetBarPosition(float percent) {
		float minX = - barRT.rect.width/2f;
		float length = (barRT.rect.width) * percent;
		sliderTransform.localPosition = new Vector2(minX + length, sliderTransform.localPosition.y);
		progressBar.fillAmount = percent;
	}

	/// <summary>
	/// Polled during play. A reward fires when its goal is met at the current painted percent, it
	/// is not yet rewarded, isNotified is still false for it, and its afterscreen animation has not
	/// run.
	/// </summary>
	public void CheckAndNotifyInGame() {
		bool somethingHappened = false;
		LevelSettings levelSettings = GameSettings.Instance.LevelPreferences.levelSettings[currentLevel];
		for (int i = 0; i < levelSettings.rewards.Length; i++) {
			if (levelSettings.IsGoalCompleted(i, MaskCamera.Instance.PercentCompleted) && !levelSettings.rewards[i].isRewarded && !isNotified[i] && !levelSettings.rewards[i].rewardingAnimation) {
				somethingHappened = true;
				isNotified[i] = true;

				// instantiate is false and rewardIndex defaults to 0, so rewards[0] is
				// reconfigured for this reward instead of a new widget being created.
				AddReward(levelSettings.rewards[i], false);
				// The last entry of the list is then shown, given a random star-outline rotation
				// and animated.
				rewards[rewards.Count - 1].SetActive(true);
				rewards[rewards.Count - 1].transform.FindChild("StarOutline").localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360)));
				Animator animator = rewards[rewards.Count - 1].GetComponent<Animator>();
				// The Animator is switched on before the trigger so ExplosionGame can play.
				animator.enabled = true;
				animator.SetTrigger("ExplosionGame");

				// Only reward indices 0 to 2 have a sound; any higher index stays silent.
				switch(i) {
					case 0: Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.RewardStar1); break;
					case 1: Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.RewardStar2); break;
					case 2: Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.RewardStar3); break;
				}		

			}
		}
	}

	/// <summary>
	/// Uses the same test as CheckAndNotifyInGame, but only for the third reward (index 2). It is
	/// true once that goal is met in play and not yet shown or paid. It always returns false on
	/// level index 0 and needs isNotified from InitAsGameReward.
	/// </summary>
	public bool ShouldShowFinishNow() {
		if (currentLevel > 0 ) {
			LevelSettings levelSettings = GameSettings.Instance.LevelPreferences.levelSettings[currentLevel];
			if (levelSettings.IsGoalCompleted(2, MaskCamera.Instance.PercentCompleted) && !levelSettings.rewards[2].isRewarded &&!isNotified[2] && !levelSettings.rewards[2].rewardingAnimation) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Hides the first widget, the one CheckAndNotifyInGame reconfigures.
	/// </summary>
	public void HideGameReward() {
		rewards[0].SetActive(false);
	}

	// rewardIndex used for InitAsMenu/AfterscreenReward, where we want to replace default setting of [0] which is given in LastSave poup window
	private void AddReward(RewardStruct reward, bool instantiate = true, int rewardIndex = 0)
	{
		 
		// The unlock percent is truncated for the label, e.g. 33.9 becomes 33. A reward type not
		// listed here adds and changes nothing.
		switch (reward.rewardType) {
			case Rewards.Coins: AddRewardCoins((int) reward.GetUnlockPercent(), reward.coinsReward, instantiate, rewardIndex); break;
			case Rewards.Blueprint: AddRewardBlueprint ((int) reward.GetUnlockPercent(), reward.blueprintsReward, instantiate, rewardIndex); break;
			case Rewards.UnlockMap: AddRewardUnlockNextMap((int) reward.GetUnlockPercent(), instantiate, rewardIndex); break;
			case Rewards.UnlockCarPrice: AddRewardUnlockCar((int) reward.GetUnlockPercent(), instantiate, rewardIndex); break;
			case Rewards.FreeSave: AddRewardFreeLastSave((int) reward.GetUnlockPercent(), instantiate, rewardIndex); break;
			case Rewards.EnergyRefill: AddRewardRefillEnergy((int) reward.GetUnlockPercent(), instantiate, rewardIndex); break;
			case Rewards.EnergyIncrease: AddRewardIncreaseEnergy((int) reward.GetUnlockPercent(), instantiate, rewardIndex); break;
			case Rewards.FreeCar: AddRewardFreeCar((int) reward.GetUnlockPercent(), reward.carID, instantiate, rewardIndex); break;
		}
	}

	/// <summary>
	/// Applies the pre-animation look, calling IsGoalCompleted with 0 instead of the live painted
	/// percent. Returns true when at least one met reward, in Game or Afterscreen mode, still lacks
	/// rewardingAnimation; such rewards are skipped so the coroutine can reveal them.
	/// </summary>
	public bool SetDefaultStates(int levelIndex)
	{
		bool anyLeftToAnimate = false;
		LevelSettings levelSettings = GameSettings.Instance.LevelPreferences.levelSettings[levelIndex];
		for (int i = 0; i < levelSettings.rewards.Length; i++) {
			// if goal achievied already			
			if (levelSettings.IsGoalCompleted(i, 0f) ) {
				// dont show it yet as completed, show after animation with particle effect
				if (!levelSettings.rewards[i].rewardingAnimation) {
					// only in Game or Afterscreen
					if (type == Type.Game || type == Type.Afterscreen) {
						anyLeftToAnimate = true;
						continue;
					}
				}
				SetFinishedState(i);
			} else {
				// goal not achieved, for main menu, just hide background
				if (type == Type.Menu) {
					// Menu widgets have their Animator disabled, so hiding the Star image is their
					// whole locked look.
					rewards[i].transform.FindChild("Star").GetComponent<Image>().enabled = false;
				} else {
					// and in last save pop up or in afterscreen, holed as locked
					rewards[i].GetComponent<Animator>().SetTrigger("Default");
				}			
			}

		}
		return anyLeftToAnimate;
	}

	/// <summary>
	/// Started by name so StopAfterscreenAnimation can stop it with the same string. The returned
	/// Coroutine lets a caller yield until counting ends; with anim false everything is applied in
	/// one pass.
	/// </summary>
	public Coroutine PlayAfterscreenAnimation(bool anim = true) {
		return StartCoroutine("IE_AfterscreenAnimation", anim);
	}

	public void StopAfterscreenAnimation() {
		StopCoroutine("IE_AfterscreenAnimation");
	}

	/// <summary>
	/// Each frame it raises the visual percent, updates label and bar, and handles every reward
	/// whose threshold has been crossed. It ends after drawing the frame on which the painted
	/// percent is reached.
	/// </summary>
	public IEnumerator IE_AfterscreenAnimation(bool anim = true) {
		int levelIndex = currentLevel;
		LevelSettings level = GameSettings.Instance.LevelPreferences.levelSettings[levelIndex];
		float currentVisualPercent = 0f;
		float paintedPercent = MaskCamera.Instance.PercentCompleted;
		// visual percent increase per frame
		float increment = 1.1666667f;
		// A step of 200 passes any percent up to 200, so the first pass clamps to the target and
		// the loop ends after one iteration.
		if (!anim) {
			// without animation, jump almost instantly
			increment = (200f);
		}
		bool animating = true;

		// The one-second pause and the loop sound happen only when something was painted and
		// animation is on.
		if (paintedPercent > 0f && anim) {
			yield return new WaitForSeconds(1.0f);
			loopSound.clip = Singleton<MusicManager>.Instance.GetSound(MusicManager.SoundType.CoinsLoop).audioClip;
			loopSound.volume = Singleton<MusicManager>.Instance.GetSound(MusicManager.SoundType.CoinsLoop).volume;
			loopSound.loop = true;
			loopSound.Play();
		}

		while (true) {
			currentVisualPercent += increment;

			// Clamping keeps label and bar from overshooting; animating is cleared so this last
			// value is still drawn before the exit at the bottom.
			if (currentVisualPercent >= paintedPercent) {
				currentVisualPercent = paintedPercent;
				// stop if visual is equal to real percent of completion
				animating = false;
			}
			// The label is truncated, e.g. 42.9 shows "42%".
			sliderLabel.text = ((int)currentVisualPercent) + "%";

			// Set slider bar metter
			// check if at start or not at all
			if (currentVisualPercent < level.rewards[0].GetUnlockPercent()) {
				SetBarPosition(0f);
				// don't go further in function
			} else {
				// calculate coefficient by witch we multiply width by
				float barPercentLength = 0f;
				// how much barPercentLength we have to add to progressBarPercent
				float progressBarPercent = 0f;
				// from start to first reward
				if (currentVisualPercent >= level.rewards[0].GetUnlockPercent() 
					&& currentVisualPercent <= level.rewards[1].GetUnlockPercent()) {
					// between start and first
					barPercentLength = (100f/(level.rewards[1].GetUnlockPercent() - level.rewards[0].GetUnlockPercent()));
					// The first segment maps reward 0..reward 1 onto 0..0.5 of the bar. With
					// thresholds 30, 60, 90 and a visual of 45: barPercentLength = 100/30 ≈ 3.33
					// and 15/100 * 3.33 * 0.5 = 0.25. Past reward 0 the level needs at least three
					// rewards.
					progressBarPercent = (currentVisualPercent - level.rewards[0].GetUnlockPercent() ) / 100f * barPercentLength * .5f ;
				} else if (currentVisualPercent >= level.rewards[1].GetUnlockPercent() 
						   && currentVisualPercent <= level.rewards[2].GetUnlockPercent()) {
					// between first and second
					barPercentLength = (100f/(level.rewards[2].GetUnlockPercent() - level.rewards[1].GetUnlockPercent()));
					// The second segment maps onto 0.5..1: a visual of 75 with the same thresholds
					// gives 15/100 * 3.33 * 0.5 + 0.5 = 0.75. At exactly reward 1 both segments
					// give 0.5.
					progressBarPercent = (currentVisualPercent - level.rewards[1].GetUnlockPercent() ) / 100f * barPercentLength * .5f + .5f;
					if (progressBarPercent > 1f) {
						progressBarPercent = 1f;
					}
				} else if (currentVisualPercent >= level.rewards[2].GetUnlockPercent()) {
					// At or past the third threshold the bar is full.
					progressBarPercent = 1f;
				}

				SetBarPosition(progressBarPercent);

				// check for notification
				for (int i = 0; i < level.rewards.Length; i++) {
					if (currentVisualPercent >= level.rewards[i].GetUnlockPercent()) {
						if (!level.rewards[i].rewardingAnimation || !anim) {
							level.rewards[i].rewardingAnimation = true;
							if (anim) {
								PlayCompletedAnimation(i);
								// The loop sound pauses while the star explodes; each branch below
								// starts it again.
								loopSound.Stop();

								// The waits sit inside the for loop, so the count and the bar stop
								// while a reward plays, and later rewards are handled after it.
								yield return new WaitForSeconds(0.4f);
								float delayAfterRewardAnimation = 0.5f;
								// Coins fly from the widget's coin icon; when the first particle
								// is disabled, UpdateGameCoins refreshes the HUD counter.
								if (coinsParticleEmitter != null && level.rewards[i].rewardType == Rewards.Coins) {
									coinsParticleEmitter.from.position = rewards[i].transform.FindChild("Layout/Coin").position;
									coinsParticleEmitter.onFirstParticleDisabled = UpdateGameCoins;
									coinsParticleEmitter.Activate();
									yield return new WaitForSeconds(delayAfterRewardAnimation);
									loopSound.Play();
								} else if (blueprintParticleEmitter != null && level.rewards[i].rewardType == Rewards.Blueprint) { 
									// More than 3 blueprints sends 5 particles; 3 or fewer sends
									// 1.
									if (level.rewards[i].blueprintsReward > 3) {
										// mountainUnlock
										blueprintParticleEmitter.amount = 5;
									} else {
										blueprintParticleEmitter.amount = 1;
									}
									blueprintParticleEmitter.from.position = rewards[i].transform.FindChild("LayoutBlueprint/Blueprint").position;
									blueprintParticleEmitter.onFirstParticleDisabled = UpdateGameBlueprints;
									blueprintParticleEmitter.Activate();
									yield return new WaitForSeconds(delayAfterRewardAnimation);
									loopSound.Play();
								} else if (batteryParticleEmitter != null && level.rewards[i].rewardType == Rewards.EnergyIncrease) { 
									batteryParticleEmitter.amount = 1;
									batteryParticleEmitter.from.position = rewards[i].transform.FindChild("Description").position;
									batteryParticleEmitter.onFirstParticleDisabled = UpdateGameBattery;
									batteryParticleEmitter.Activate();
									yield return new WaitForSeconds(delayAfterRewardAnimation);
									loopSound.Play();
								} else if (batteryParticleEmitter != null && level.rewards[i].rewardType == Rewards.EnergyRefill) { 
									batteryParticleEmitter.amount = 1;
									batteryParticleEmitter.from.position = rewards[i].transform.FindChild("Description").position;
									batteryParticleEmitter.onFirstParticleDisabled = UpdateGameBattery;
									batteryParticleEmitter.Activate();
									yield return new WaitForSeconds(delayAfterRewardAnimation);
									loopSound.Play();
								} else if (level.rewards[i].rewardType == Rewards.UnlockMap || level.rewards[i].rewardType == Rewards.FreeCar || level.rewards[i].rewardType == Rewards.UnlockCarPrice) {
									GameObject go = rewards[i].transform.FindChild("AnimatedLock").gameObject;
									go.SetActive(true);
									yield return new WaitForSeconds(delayAfterRewardAnimation);
									loopSound.Play();
								} else if (level.rewards[i].rewardType == Rewards.FreeSave) {
									GameObject go = rewards[i].transform.FindChild("FreeLastSaveAnimation").gameObject;
									go.SetActive(true);
									yield return new WaitForSeconds(delayAfterRewardAnimation);
									loopSound.Play();
								} else {// other
									loopSound.Play();

								}
							} else {
								// don't show animation, and go through all setting instantly, set star completed
								SetFinishedState(i);
								// Instant path: emitters are reset and the one-shot lock and
								// free-save objects hidden, so the widget rests in its finished
								// look.
								if (coinsParticleEmitter != null) {
									coinsParticleEmitter.Reset();
								}
								if (blueprintParticleEmitter != null) {
									blueprintParticleEmitter.Reset();
								}
								if (batteryParticleEmitter != null) {
									batteryParticleEmitter.Reset();
								}
								if (level.rewards[i].rewardType == Rewards.UnlockMap || level.rewards[i].rewardType == Rewards.FreeCar || level.rewards[i].rewardType == Rewards.UnlockCarPrice) {
									GameObject go = rewards[i].transform.FindChild("AnimatedLock").gameObject;
									go.SetActive(false);
								} else if (level.rewards[i].rewardType == Rewards.FreeSave) {
									GameObject go = rewards[i].transform.FindChild("FreeLastSaveAnimation").gameObject;
									go.SetActive(false);
								}
							}


						} // end if already animated
					} // end if >= progress
				} // end for all rewards
			} // end if progress < first

			// Runs after the clamped final frame has been drawn; stops the loop sound even when
			// anim was off.
			if (!animating) {
				loopSound.Stop();
				yield break;
			}
			// end if !animating

			yield return new WaitForEndOfFrame();
		} // end while true

	}

	/// <summary>
	/// Emitter callback. It looks up the Canvas by name on each call and does nothing if none
	/// exists.
	/// </summary>
	private void UpdateGameCoins() {
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas != null) {
			canvas.GetComponent<GUIGame>().uiMainBar.UpdateCoins(true, false);
		}	
	}

	private void UpdateGameBlueprints() {
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas != null) {
			canvas.GetComponent<GUIGame>().uiMainBar.UpdateBlueprints(true, false);
		}	
	}

	/// <summary>
	/// Besides refreshing the battery count, it tints the battery text green.
	/// </summary>
	private void UpdateGameBattery() {
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas != null) {
			canvas.GetComponent<GUIGame>().uiMainBar.UpdateBattery();
			canvas.GetComponent<GUIGame>().uiMainBar.SetBatteryTextColor(1f, Color.green);
		}	
	}


	/// <summary>
	/// Afterscreen star burst with a random outline rotation; an index past the list is ignored.
	/// </summary>
	public void PlayCompletedAnimation(int rewardIndex) {
		if (rewardIndex < rewards.Count) {
			rewards[rewardIndex].transform.FindChild("StarOutline").localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360)));
			rewards[rewardIndex].GetComponent<Animator>().SetTrigger("Explosion");
			switch(rewardIndex) {
				case 0: Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.RewardStar1); break;
				case 1: Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.RewardStar2); break;
				case 2: Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.RewardStar3); break;
			}		
		}
	}

	/// <summary>
	/// Menu widgets get their Star image back, since their Animator is disabled; other modes use
	/// the Finished trigger. An index past the list is ignored.
	/// </summary>
	public void SetFinishedState(int rewardIndex) {
		if (rewardIndex < rewards.Count) {
			if (type == Type.Menu) {
				rewards[rewardIndex].transform.FindChild("Star").GetComponent<Image>().enabled = true;
			} else {
				rewards[rewardIndex].GetComponent<Animator>().SetTrigger("Finished");
			}
		}
	}

	/// <summary>
	/// Each AddReward helper picks a widget, disables its Animator in Menu mode, shows the children
	/// for its reward type and hides the rest, writes the percent label, and appends the widget
	/// only if it created it.
	/// </summary>
	public void AddRewardBlueprint(int unlockPercentage, int blueprints, bool instantiate, int rewardIndex = 0) {
		string panelPrefix = string.Empty;
		// Game widgets keep their children under a Panel object.
		if (isGameReward) {
			panelPrefix = "Panel/";
		}
		GameObject go;
		if (instantiate) {
			// SetParent keeps the world placement, so local position and scale are reset
			// afterwards.
			go = Instantiate(prefab);
			go.transform.SetParent(transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
		} else {
			// Reuse needs rewards to already contain an entry at rewardIndex.
			go = rewards[rewardIndex];
		}

		if (type == Type.Menu) {
			// With the Animator off, SetDefaultStates and SetFinishedState fall back to the Star
			// image.
			go.GetComponent<Animator>().enabled = false;
		}
		if (isGameReward) {
			go.transform.FindChild(panelPrefix + "BlueprintValue").gameObject.SetActive(true);
			// The amount is formatted by Functions.GetCurrencyFormat and prefixed with "+".
			go.transform.FindChild(panelPrefix + "BlueprintValue").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(blueprints);
			go.transform.FindChild(panelPrefix + "CoinValue").gameObject.SetActive(false);
		} else {
			go.transform.FindChild(panelPrefix + "LayoutBlueprint").gameObject.SetActive(true);
			go.transform.FindChild(panelPrefix + "LayoutBlueprint/Value").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(blueprints);
			go.transform.FindChild(panelPrefix + "Layout").gameObject.SetActive(false);
			// StarOutlineMap stays visible only for map-unlock rewards.
			GameObject outlineMap = go.transform.FindChild(panelPrefix + "StarOutlineMap").gameObject;
			if (outlineMap != null) {
				outlineMap.SetActive(false);
			}
		}

		go.transform.FindChild(panelPrefix + "Car").gameObject.SetActive(false);
		go.transform.FindChild(panelPrefix + "Description").gameObject.SetActive(false);
		// TextPercent is optional; the label is written only when the child exists.
		Transform textPercent = go.transform.FindChild(panelPrefix + "TextPercent");
		if (textPercent != null) {
			textPercent.GetComponent<Text>().text = unlockPercentage + "%";
		}
		// Reused widgets are already in the list, so only new ones are added.
		if (instantiate) {
			rewards.Add(go);
		}
	}

	/// <summary>
	/// Same as the blueprint helper with the roles swapped: coin children shown, blueprint children
	/// hidden.
	/// </summary>
	public void AddRewardCoins(int unlockPercentage, int coins, bool instantiate, int rewardIndex = 0) {
		string panelPrefix = string.Empty;
		if (isGameReward) {
			panelPrefix = "Panel/";
		}
		GameObject go;
		if (instantiate) {
			go = Instantiate(prefab);
			go.transform.SetParent(transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
		} else {
			go = rewards[rewardIndex];
		}

		if (type == Type.Menu) {
			go.GetComponent<Animator>().enabled = false;
		}
		if (isGameReward) {
			go.transform.FindChild(panelPrefix + "CoinValue").gameObject.SetActive(true);
			go.transform.FindChild(panelPrefix + "CoinValue").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(coins);
			go.transform.FindChild(panelPrefix + "BlueprintValue").gameObject.SetActive(false);
		} else {
			go.transform.FindChild(panelPrefix + "Layout").gameObject.SetActive(true);
			go.transform.FindChild(panelPrefix + "Layout/CoinValue").GetComponent<Text>().text = "+" + Functions.GetCurrencyFormat(coins);
			go.transform.FindChild(panelPrefix + "LayoutBlueprint").gameObject.SetActive(false);
			GameObject outlineMap = go.transform.FindChild(panelPrefix + "StarOutlineMap").gameObject;
			if (outlineMap != null) {
				outlineMap.SetActive(false);
			}
		}

		go.transform.FindChild(panelPrefix + "Car").gameObject.SetActive(false);
		go.transform.FindChild(panelPrefix + "Description").gameObject.SetActive(false);
		Transform textPercent = go.transform.FindChild(panelPrefix + "TextPercent");
		if (textPercent != null) {
			textPercent.GetComponent<Text>().text = unlockPercentage + "%";
		}
		if (instantiate) {
			rewards.Add(go);
		}
	}

	/// <summary>
	/// No amount is shown; both value groups are hidden and a localized, centred description takes
	/// their place.
	/// </summary>
	public void AddRewardFreeLastSave(int unlockPercentage, bool instantiate, int rewardIndex = 0) {
		string panelPrefix = string.Empty;
		if (isGameReward) {
			panelPrefix = "Panel/";
		}
		GameObject go;
		if (instantiate) {
			go = Instantiate(prefab);
			go.transform.SetParent(transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
		} else {
			go = rewards[rewardIndex];
		}

		if (type == Type.Menu) {
			go.GetComponent<Animator>().enabled = false;
		}
		if (isGameReward) {
			go.transform.FindChild(panelPrefix + "CoinValue").gameObject.SetActive(false);
			go.transform.FindChild(panelPrefix + "BlueprintValue").gameObject.SetActive(false);
		} else {
			go.transform.FindChild(panelPrefix + "Layout").gameObject.SetActive(false);
			go.transform.FindChild(panelPrefix + "LayoutBlueprint").gameObject.SetActive(false);
			GameObject outlineMap = go.transform.FindChild(panelPrefix + "StarOutlineMap").gameObject;
			if (outlineMap != null) {
				outlineMap.SetActive(false);
			}
		}
		GameObject text = go.transform.FindChild(panelPrefix + "Description").gameObject;
		text.SetActive(true);
		Text t = text.GetComponent<Text>();
		t.text = ScriptLocalization.Get("FREE LAST SAVE");
		t.alignment = TextAnchor.MiddleCenter;

		go.transform.FindChild(panelPrefix + "Car").gameObject.SetActive(false);
		Transform textPercent = go.transform.FindChild(panelPrefix + "TextPercent");
		if (textPercent != null) {
			textPercent.GetComponent<Text>().text = unlockPercentage + "%";
		}
		if (instantiate) {
			rewards.Add(go);
		}
	}

	/// <summary>
	/// The only reward type that turns StarOutlineMap on.
	/// </summary>
	public void AddRewardUnlockNextMap(int unlockPercentage, bool instantiate, int rewardIndex = 0) {
		string panelPrefix = string.Empty;
		if (isGameReward) {
			panelPrefix = "Panel/";
		}
		GameObject go;
		if (instantiate) {
			go = Instantiate(prefab);
			go.transform.SetParent(transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
		} else {
			go = rewards[rewardIndex];
		}
		if (type == Type.Menu) {
			go.GetComponent<Animator>().enabled = false;
		}
		if (isGameReward) {
			go.transform.FindChild(panelPrefix + "CoinValue").gameObject.SetActive(false);
			go.transform.FindChild(panelPrefix + "BlueprintValue").gameObject.SetActive(false);
		} else {
			go.transform.FindChild(panelPrefix + "Layout").gameObject.SetActive(false);
			go.transform.FindChild(panelPrefix + "LayoutBlueprint").gameObject.SetActive(false);
			GameObject outlineMap = go.transform.FindChild(panelPrefix + "StarOutlineMap").gameObject;
			if (outlineMap != null) {
				outlineMap.SetActive(true);
			}
		}
		GameObject text = go.transform.FindChild(panelPrefix + "Description").gameObject;
		text.SetActive(true);
		Text t = text.GetComponent<Text>();
		t.text = ScriptLocalization.Get("UNLOCK NEXT MAP");
		t.alignment = TextAnchor.MiddleCenter;


		go.transform.FindChild(panelPrefix + "Car").gameObject.SetActive(false);;
		Transform textPercent = go.transform.FindChild(panelPrefix + "TextPercent");
		if (textPercent != null) {
			textPercent.GetComponent<Text>().text = unlockPercentage + "%";
		}
		if (instantiate) {
			rewards.Add(go);
		}
	}

	/// <summary>
	/// Description-only reward with the "UNLOCK NEXT CAR" text.
	/// </summary>
	public void AddRewardUnlockCar(int unlockPercentage, bool instantiate, int rewardIndex = 0) {
		string panelPrefix = string.Empty;
		if (isGameReward) {
			panelPrefix = "Panel/";
		}
		GameObject go;
		if (instantiate) {
			go = Instantiate(prefab);
			go.transform.SetParent(transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
		} else {
			go = rewards[rewardIndex];
		}

		if (type == Type.Menu) {
			go.GetComponent<Animator>().enabled = false;
		}
		if (isGameReward) {
			go.transform.FindChild(panelPrefix + "CoinValue").gameObject.SetActive(false);
			go.transform.FindChild(panelPrefix + "BlueprintValue").gameObject.SetActive(false);
		} else {

			go.transform.FindChild(panelPrefix + "Layout").gameObject.SetActive(false);
			go.transform.FindChild(panelPrefix + "LayoutBlueprint").gameObject.SetActive(false);
			GameObject outlineMap = go.transform.FindChild(panelPrefix + "StarOutlineMap").gameObject;
			if (outlineMap != null) {
				outlineMap.SetActive(false);
			}
		}
		GameObject text = go.transform.FindChild(panelPrefix + "Description").gameObject;
		text.SetActive(true);
		Text t = text.GetComponent<Text>();
		t.text = ScriptLocalization.Get("UNLOCK NEXT CAR");
		t.alignment = TextAnchor.MiddleCenter;


		go.transform.FindChild(panelPrefix + "Car").gameObject.SetActive(false);
		Transform textPercent = go.transform.FindChild(panelPrefix + "TextPercent");
		if (textPercent != null) {
			textPercent.GetComponent<Text>().text = unlockPercentage + "%";
		}
		if (instantiate) {
			rewards.Add(go);
		}
	}

	/// <summary>
	/// Description-only reward with the "REFILL BATTERIES" text.
	/// </summary>
	public void AddRewardRefillEnergy(int unlockPercentage, bool instantiate, int rewardIndex = 0) {
		string panelPrefix = string.Empty;
		if (isGameReward) {
			panelPrefix = "Panel/";
		}
		GameObject go;
		if (instantiate) {
			go = Instantiate(prefab);
			go.transform.SetParent(transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
		} else {
			go = rewards[rewardIndex];
		}

		if (type == Type.Menu) {
			go.GetComponent<Animator>().enabled = false;
		} 
		if (isGameReward) {
			go.transform.FindChild(panelPrefix + "CoinValue").gameObject.SetActive(false);
			go.transform.FindChild(panelPrefix + "BlueprintValue").gameObject.SetActive(false);
		} else {
			go.transform.FindChild(panelPrefix + "Layout").gameObject.SetActive(false);
			go.transform.FindChild(panelPrefix + "LayoutBlueprint").gameObject.SetActive(false);
			GameObject outlineMap = go.transform.FindChild(panelPrefix + "StarOutlineMap").gameObject;
			if (outlineMap != null) {
				outlineMap.SetActive(false);
			}
		}
		GameObject text = go.transform.FindChild(panelPrefix + "Description").gameObject;
		text.SetActive(true);
		Text t = text.GetComponent<Text>();
		t.text = ScriptLocalization.Get("REFILL BATTERIES");
		t.alignment = TextAnchor.MiddleCenter;


		go.transform.FindChild(panelPrefix + "Car").gameObject.SetActive(false);
		Transform textPercent = go.transform.FindChild(panelPrefix + "TextPercent");
		if (textPercent != null) {
			textPercent.GetComponent<Text>().text = unlockPercentage + "%";
		}
		if (instantiate) {
			rewards.Add(go);
		}
	}

	/// <summary>
	/// Description-only reward with the "+1 BATTERY SLOT" text.
	/// </summary>
	public void AddRewardIncreaseEnergy(int unlockPercentage, bool instantiate, int rewardIndex = 0) {
		string panelPrefix = string.Empty;
		if (isGameReward) {
			panelPrefix = "Panel/";
		}
		GameObject go;
		if (instantiate) {
			go = Instantiate(prefab);
			go.transform.SetParent(transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
		} else {
			go = rewards[rewardIndex];
		}

		if (type == Type.Menu) {
			go.GetComponent<Animator>().enabled = false;		
		}
		if (isGameReward) {
			go.transform.FindChild(panelPrefix + "CoinValue").gameObject.SetActive(false);
			go.transform.FindChild(panelPrefix + "BlueprintValue").gameObject.SetActive(false);
		} else {
			go.transform.FindChild(panelPrefix + "Layout").gameObject.SetActive(false);
			go.transform.FindChild(panelPrefix + "LayoutBlueprint").gameObject.SetActive(false);
			GameObject outlineMap = go.transform.FindChild(panelPrefix + "StarOutlineMap").gameObject;
			if (outlineMap != null) {
				outlineMap.SetActive(false);
			}
		}
		GameObject text = go.transform.FindChild(panelPrefix + "Description").gameObject;
		text.SetActive(true);
		Text t = text.GetComponent<Text>();
		t.text = ScriptLocalization.Get("+1 BATTERY SLOT");
		t.alignment = TextAnchor.MiddleCenter;
		

		go.transform.FindChild(panelPrefix + "Car").gameObject.SetActive(false);
		Transform textPercent = go.transform.FindChild(panelPrefix + "TextPercent");
		if (textPercent != null) {
			textPercent.GetComponent<Text>().text = unlockPercentage + "%";
		}
		if (instantiate) {
			rewards.Add(go);
		}
	}

	/// <summary>
	/// Unlike the other description rewards, the text is top-aligned and the Car image is shown,
	/// using the sprite at carID in the car settings, which must be a valid index.
	/// </summary>
	public void AddRewardFreeCar(int unlockPercentage, int carID, bool instantiate, int rewardIndex = 0) {
		string panelPrefix = string.Empty;
		if (isGameReward) {
			panelPrefix = "Panel/";
		}
		GameObject go;
		if (instantiate) {
			go = Instantiate(prefab);
			go.transform.SetParent(transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
		} else {
			go = rewards[rewardIndex];
		}

		if (type == Type.Menu) {
			go.GetComponent<Animator>().enabled = false;			
		}
		if (isGameReward) {
			go.transform.FindChild(panelPrefix + "CoinValue").gameObject.SetActive(false);
			go.transform.FindChild(panelPrefix + "BlueprintValue").gameObject.SetActive(false);
		} else {
			go.transform.FindChild(panelPrefix + "Layout").gameObject.SetActive(false);
			go.transform.FindChild(panelPrefix + "LayoutBlueprint").gameObject.SetActive(false);
			GameObject outlineMap = go.transform.FindChild(panelPrefix + "StarOutlineMap").gameObject;
			if (outlineMap != null) {
				outlineMap.SetActive(false);
			}
		}
		GameObject text = go.transform.FindChild(panelPrefix + "Description").gameObject;
		text.SetActive(true);
		Text t = text.GetComponent<Text>();
		t.text = ScriptLocalization.Get("FREE CAR");
		t.alignment = TextAnchor.UpperCenter;

		go.transform.FindChild(panelPrefix + "Car").gameObject.SetActive(true);;
		go.transform.FindChild(panelPrefix + "Car").GetComponent<Image>().sprite = GameSettings.Instance.CarPreferences.carSettings[carID].uiSprite;
		Transform textPercent = go.transform.FindChild(panelPrefix + "TextPercent");
		if (textPercent != null) {
			textPercent.GetComponent<Text>().text = unlockPercentage + "%";
		}
		if (instantiate) {
			rewards.Add(go);
		}
	}

	/// <summary>
	/// Reads the font size from rewards[0]'s Panel/Description, which only the game layout has, and
	/// registers each description string this level can show at that size. Coins and Blueprint
	/// rewards have no description, so nothing is added for them.
	/// </summary>
	public void PrecacheDescription() {
		RewardStruct[] rewardStructs = GameSettings.Instance.LevelPreferences.levelSettings[currentLevel].rewards;
		GameObject go = rewards[0];
		GameObject text = go.transform.FindChild("Panel/Description").gameObject;
		Text t = text.GetComponent<Text>();
		int fontSize = t.fontSize;
		for (int i = 0; i < rewardStructs.Length; i++) {
			switch (rewardStructs[i].rewardType) {
				case Rewards.UnlockMap: FontCacheManager.Instance.AddText(fontSize, ScriptLocalization.Get("UNLOCK NEXT MAP")); break;
				case Rewards.UnlockCarPrice: FontCacheManager.Instance.AddText(fontSize, ScriptLocalization.Get("UNLOCK NEXT CAR"));break;
				case Rewards.FreeSave: FontCacheManager.Instance.AddText(fontSize, ScriptLocalization.Get("FREE LAST SAVE"));break;
				case Rewards.EnergyRefill: FontCacheManager.Instance.AddText(fontSize, ScriptLocalization.Get("REFILL BATTERIES"));break;
				case Rewards.EnergyIncrease: FontCacheManager.Instance.AddText(fontSize, ScriptLocalization.Get("+1 BATTERY SLOT"));break;
				case Rewards.FreeCar: FontCacheManager.Instance.AddText(fontSize, ScriptLocalization.Get("FREE CAR"));break;		
			}
		}
	}

	/// <summary>
	/// The list is cleared at once, so the next widget added gets index 0 even though Destroy
	/// itself is deferred by Unity.
	/// </summary>
	public void ClearRewards() {
		for (int i = 0; i < rewards.Count; i++) {
			Destroy(rewards[i]);
		}
		rewards.Clear();
	}
	
}
