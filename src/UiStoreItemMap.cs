/*
 * Fills one map entry in the store from the level settings at a given index. The entry shows a
 * size, a truncated completion percentage, and a name that is either the tutorial or a level
 * number. It also shows one of three panels (bought, unlocked or closed) depending on the level's
 * state. The buy button looks up a purchase by the level's inAppKey and starts it. The select
 * button stores the level index and switches to the lobby. InitAsStoreItem must run first, because
 * the two button handlers rely on the index it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiStoreItemMap : MonoBehaviour 
{
	public Text name, size;
	public Image levelImage;
	public GameObject lockObject;
	public GameObject contentBought;
	public GameObject contentUnlocked;
	public GameObject contentLocked;
	public GameObject unlockAtCompletedLevel;
	public Text unlockedPrice;
	public Text levelCompleted;
	public Text previousLevelCompleted;
	public Button mapButton;
	public GameObject fajfkaObject;
	public GameObject buyButton;
	public GameObject noInternetObject;
	public GameObject[] stars;

	private int currentLevelIndex = 0;
	private LevelState state = LevelState.bought;
	
	public UiStoreItemMap()
	{

	}

	public void InitAsStoreItem(int levelIndex)
	{
		LevelPreferences levelPrefs = Singleton<GameSettings>.Instance.LevelPreferences;
		LevelSettings currentLevelSettings = levelPrefs.levelSettings[levelIndex];
		currentLevelIndex = levelIndex;

		levelImage.sprite = currentLevelSettings.sprite;
		size.text = currentLevelSettings.GetSizeName();
		// Casting to int truncates the percentage, so 87.9 is shown as "87%".
		levelCompleted.text = (int)currentLevelSettings.percentCompleted + "%";

		// Index 0 is the tutorial; any other index gets a label such as "LEVEL 3".
		if(currentLevelIndex > 0)
		{
			name.text = I2.Loc.ScriptLocalization.Get("LEVEL") + " " + currentLevelIndex.ToString();
		}
		else
		{
			name.text = I2.Loc.ScriptLocalization.Get("TUTORIAL");
		}

		int level, percent;
		if(  Singleton<GameSettings>.Instance.LevelPreferences.ExistReward(Rewards.UnlockMap, false, out level, out percent)   )
		{
			//zadan uslov: procenti od nekoe predhodno nivo za otklucuvanje na nivoto
			unlockAtCompletedLevel.SetActive(true);
			// The localized format string receives the percent first and the level second, as
			// returned through the out parameters of ExistReward.
			previousLevelCompleted.text = string.Format(I2.Loc.ScriptLocalization.Get("COMPLETE PERCENT IN"), percent, level);
			
		}
		else
		{
			unlockAtCompletedLevel.SetActive(false);
			previousLevelCompleted.text = string.Empty;
		}


		// All state panels are hidden first, so only the one matching the state is shown; any
		// other state leaves all of them hidden.
		contentBought.SetActive(false);
		contentUnlocked.SetActive(false);
		contentLocked.SetActive(false);
		lockObject.SetActive(false);

		state = currentLevelSettings.state;
		if(currentLevelSettings.state == LevelState.bought)
		{
			contentBought.SetActive(true);

			// Stars are indexed in step with rewards, so stars needs at least as many entries as
			// rewards.
			for(int i = 0; i < currentLevelSettings.rewards.Length; i++)
			{
				stars[i].SetActive(currentLevelSettings.IsGoalCompleted(i));
			}
			
			mapButton.enabled = true;
		}
		else if(currentLevelSettings.state == LevelState.unlocked)
		{
			contentUnlocked.SetActive(true);

			mapButton.enabled = false;
		}
		else if(currentLevelSettings.state == LevelState.closed)
		{
			lockObject.SetActive(true);
			contentLocked.SetActive(true);

			mapButton.enabled = false;
		}

		//shown if the 3rd goal is rewarded
		fajfkaObject.SetActive(currentLevelSettings.rewards[2].isRewarded);
	}

	public void ExecuteButtonUnlockedBuy()
	{
		// The controller is found by object name on every press.
		Brarozo.InAppPurchase.PurchaseController Controller = GameObject.Find("BrarozoInAppPurchaseController").GetComponent<Brarozo.InAppPurchase.PurchaseController>();
		if(Controller != null )
		{
			Brarozo.InAppPurchase.Purchase purchase = Controller.GetPurchaseByID( Singleton<GameSettings>.Instance.LevelPreferences.levelSettings[currentLevelIndex].inAppKey );
			if(purchase != null)
			{
				// The loading screen is shown before BuyPurchase is called.
				Singleton<UiManagerMenu>.Instance.LoadingScreenVisibility = true;
				Controller.BuyPurchase(purchase);
			}
		}

		// The click sound plays whether or not a purchase was started.
		Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
	}

	public void ExecuteButtonSelectMap()
	{
		// The selection is stored before the switch to the lobby, which takes 0.3 seconds.
		Singleton<GameSettings>.Instance.LevelPreferences.selectedLevelIndex = currentLevelIndex;
		Singleton<UiManagerMenu>.Instance.SwitchToScreen(UiManagerMenu.Screens.Lobby, 0.3f);
	}

	public void SetStateNoInternet(bool noInternet)
	{
		noInternetObject.SetActive(noInternet);
		// The buy button and the no-internet notice are shown in opposite states.
		buyButton.gameObject.SetActive(!noInternet);
	}
}
