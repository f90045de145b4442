/*
 * Tracks which scene is current and starts moves between the overscan, menu, multiplayer lobby and
 * game scenes. The load methods start the switch. MenuLoaded and GameLoaded record arrival in the
 * new scene. Because LoadMenu does not touch sceneLoaded, MenuLoaded can still see which scene was
 * left, and it uses that to decide whether to request an interstitial ad.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using TutorialState = GameSettings.TutorialState;

public class UiLoader : Singleton<UiLoader>
{
	public SceneType sceneLoaded;

	public GUIGame guiGame;

	/// <summary>
	/// Set by LoadMenu just before the Menu scene is requested.
	/// </summary>
	public UiManagerMenu.Screens loadUiScreen;

	public int loadScreenWithCar = -1;

	public void LoadNextScene()
	{
		// Overscan wins until the overscanShowed setting is set. After that the tutorial state
		// picks menu (Done, GoToMainMenu) or the first level (None, GoToGame); ShowWelcomeHelper
		// loads nothing.
		if (Singleton<OverscanManager>.Instance.isEnabled && !Singleton<GameSettings>.Instance.data.overscanShowed)
		{
			LoadOverscan();
		}
		else if (Singleton<Tutorial>.Instance.State == TutorialState.Done || Singleton<Tutorial>.Instance.State == TutorialState.GoToMainMenu)
		{
			LoadMenu();
		}
		else if (Singleton<Tutorial>.Instance.State == TutorialState.None || Singleton<Tutorial>.Instance.State == TutorialState.GoToGame)
		{
			LoadLevel();
		}
	}

	public void LoadMenu(UiManagerMenu.Screens loadScreen = UiManagerMenu.Screens.MainMenu)
	{
		loadUiScreen = loadScreen;
		// sceneLoaded is left as it was, so MenuLoaded can later tell that the player came from
		// Game.
		Application.LoadLevel("Menu");
	}

	public void LoadOverscan()
	{
		SceneManager.LoadScene("Overscan");
		// SceneManager.LoadScene finishes on the next frame, so the menu's screen stack still
		// exists to be cleared here.
		if (sceneLoaded == SceneType.Menu)
		{
			Singleton<UiManagerMenu>.Instance.ClearScreenStack(0f);
		}
		sceneLoaded = SceneType.Overscan;
	}

	public void LoadLevel()
	{
		if (sceneLoaded == SceneType.Menu)
		{
			Singleton<UiManagerMenu>.Instance.ClearScreenStack(0f);
		}
		// Set to None rather than Game; GameLoaded sets Game once the level is up.
		sceneLoaded = SceneType.None;
		Singleton<GameSettings>.Instance.LoadLevel(false);
	}

	public void LoadMpLobby()
	{
		if (sceneLoaded == SceneType.Menu)
		{
			Singleton<UiManagerMenu>.Instance.ClearScreenStack(0f);
		}
		sceneLoaded = SceneType.MpLobby;
		SceneManager.LoadScene("MPLobby");
	}

	public void MenuLoaded()
	{
		Singleton<AdsController>.Instance.RequestRewardedSponsorPayWithDelay(3f);
		// Must run before sceneLoaded is overwritten below. It shows an ad only when returning
		// from a game, with the tutorial done, no coins bought, and the build allowing
		// interstitials.
		if (Singleton<Tutorial>.instance.State == TutorialState.Done && sceneLoaded == SceneType.Game && Singleton<GameSettings>.Instance.data.coinsBought <= 0 && Singleton<BuildPreferences>.Instance.showInterstitial)
		{
			Singleton<AdsController>.Instance.requestInterstitialSponsorPay();
		}
		sceneLoaded = SceneType.Menu;
		// Arriving in the menu completes the GoToMainMenu step, so LoadNextScene will pick the
		// menu from now on.
		if (Singleton<Tutorial>.Instance.State == TutorialState.GoToMainMenu)
		{
			Singleton<Tutorial>.Instance.State = TutorialState.Done;
		}
	}

	public void GameLoaded()
	{
		sceneLoaded = SceneType.Game;
		// Null when the scene has no GUIGame.
		guiGame = UnityEngine.Object.FindObjectOfType(typeof(GUIGame)) as GUIGame;
	}
}
