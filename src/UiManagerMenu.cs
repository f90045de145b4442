/*
 * Holds every menu screen, maps the Screens enum to them and runs the transitions. SwitchToScreen
 * updates the current screen and the stack at once; ShowCurrentScreen then deactivates the shown
 * screen and activates the new one, at once or after a delay. While a delayed switch or the
 * loading screen is pending, input is off on the screens' CanvasGroup and the game Controller.
 * Awake sorts the display's aspect ratio, and Start takes the first screen from UiLoader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows one menu screen at a time. The screen stack holds the screens passed through, the latest
/// on top and each once, never the current one; the screen on top is the previous screen. Reaching
/// the main menu empties it.
/// </summary>
public class UiManagerMenu : Singleton<UiManagerMenu>
{
    public enum Screens
    {
        MainMenu,
        Lobby,
        StoreCars,
        StoreCoins,
        StoreBattery,
        Options,
        Achievements,
        MpMain,
        MpAfter,
        MpLeaderboard
    }

    /// <summary>
    /// Set once in Awake from the long side over the short side.
    /// </summary>
    public enum ScreenAspectRatio
    {
        _4_3,
        _3_2,
        _16_10,
        _16_9
    }

    public UiMainBar uiMainBar;
    public UiStoreBar uiStoreBar;

    public UiScreenMainMenu uiScreenMainMenu;
    public UiScreenLobby uiScreenLobby;
    public UiScreenStoreCars uiScreenStoreCars;
    public UiScreenStoreCoins uiScreenStoreCoins;
    public UiScreenStoreBattery uiScreenStoreBattery;
    public UiScreenOptions uiScreenOptions;
    public UiScreenAchievements uiScreenAchievements;
    public UiScreenMpMain uiScreenMpMain;
    public UiScreenMpAfter uiScreenMpAfter;
    public UiScreenMpLeaderboard uiScreenMpLeaderboard;

    public UiQuickPopUp quickPopUpWifiWarning;
    public GameObject loadingScreen;
    // Holds the screens and the main bar; it takes no clicks while inputs are not allowed.
    public CanvasGroup screensCanvasGroup;

    public ScreenAspectRatio screenAspectRatio;

    private Screens currentScreen;
    private List<Screens> screenStack = new List<Screens>();
    private UiScreen shownScreen;
    private Coroutine switching;
    private bool inputsAllowed = true;

    public Screens CurrentScreen
    {
        get { return currentScreen; }
    }

    public Screens PreviousScreen
    {
        // An empty stack falls back to the main menu.
        get { return screenStack.Count > 0 ? screenStack[screenStack.Count - 1] : Screens.MainMenu; }
    }

    public UiScreen CurrentUiScreen
    {
        get { return GetUiScreen(currentScreen); }
    }

    public bool IsPreviousScreenLobby
    {
        get { return PreviousScreen == Screens.Lobby; }
    }

    public bool IsPreviousScreenMpMain
    {
        get { return PreviousScreen == Screens.MpMain; }
    }

    public bool isSwitching { get; private set; }

    public bool allowInputs
    {
        get { return inputsAllowed; }
        set
        {
            inputsAllowed = value;
            if (screensCanvasGroup != null)
            {
                screensCanvasGroup.interactable = value;
            }
            // IsNull is checked, so setting inputs never creates a Controller.
            if (!Singleton<Controller>.IsNull)
            {
                Singleton<Controller>.Instance.allowInputs = value;
            }
        }
    }

    /// <summary>
    /// The billing answers within BuyPurchase, so a loading screen put up for a purchase comes
    /// down on the next frame.
    /// </summary>
    public bool LoadingScreenVisibility
    {
        get { return loadingScreen != null && loadingScreen.activeSelf; }
        set
        {
            if (loadingScreen != null)
            {
                loadingScreen.SetActive(value);
            }
            // Setting false turns inputs back on whatever turned them off.
            allowInputs = !value;
            if (value)
            {
                // Each true starts a coroutine that sets this to false one frame later.
                StartCoroutine(IE_HideLoadingScreen());
            }
        }
    }

    void Awake()
    {
        // Long over short side, so portrait and landscape sort the same: 2048x1536 gives 1.33
        // (4:3), 1440x900 gives 1.6 (16:10), 1920x1080 gives 1.78 (16:9).
        float ratio = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
        if (ratio < 1.42f)
        {
            screenAspectRatio = ScreenAspectRatio._4_3;
        }
        else if (ratio < 1.55f)
        {
            screenAspectRatio = ScreenAspectRatio._3_2;
        }
        else if (ratio < 1.69f)
        {
            screenAspectRatio = ScreenAspectRatio._16_10;
        }
        else
        {
            screenAspectRatio = ScreenAspectRatio._16_9;
        }
    }

    void Start()
    {
        // A manager made on demand outside the menu scene opens nothing.
        if (SceneManager.GetActiveScene().name != "Menu")
        {
            return;
        }

        UiLoader uiLoader = Singleton<UiLoader>.Instance;
        uiLoader.MenuLoaded();

        uiMainBar.UpdateCoins(false, false);
        uiMainBar.UpdateBlueprints(false, false);
        uiMainBar.UpdateBattery();

        // Every screen starts off, so only the one ShowCurrentScreen activates is visible.
        foreach (Screens screen in Enum.GetValues(typeof(Screens)))
        {
            if (GetUiScreen(screen) != null)
            {
                GetUiScreen(screen).gameObject.SetActive(false);
            }
        }
        // A pending car request opens the car store; otherwise UiLoader names the screen.
        currentScreen = uiLoader.loadScreenWithCar >= 0 ? Screens.StoreCars : uiLoader.loadUiScreen;
        ShowCurrentScreen();

        Singleton<DailyBonusPreferences>.Instance.CheckDailyBonus();
    }

    /// <summary>
    /// The bookkeeping is done at once; the screens change after the delay, with inputs off
    /// meanwhile. Switching to the current screen shows it again.
    /// </summary>
    public void SwitchToScreen(Screens screen, float delay = 0f)
    {
        if (screen != currentScreen)
        {
            // Removing both first keeps each screen once. At Lobby with [MainMenu], going to
            // StoreCars gives [MainMenu, Lobby]; going back to Lobby removes Lobby and StoreCars,
            // then adds StoreCars, giving [MainMenu, StoreCars].
            screenStack.Remove(screen);
            screenStack.Remove(currentScreen);
            if (screen == Screens.MainMenu)
            {
                screenStack.Clear();
            }
            else
            {
                screenStack.Add(currentScreen);
            }
            currentScreen = screen;
        }

        if (switching != null)
        {
            // A pending delayed switch is cancelled so only the latest request is shown;
            // currentScreen already holds the new screen.
            StopCoroutine(switching);
            switching = null;
        }
        if (delay > 0f)
        {
            switching = StartCoroutine(IE_Switch(delay));
        }
        else
        {
            ShowCurrentScreen();
        }
    }

    public void ClearScreenStack(float delay)
    {
        if (delay > 0f)
        {
            // The delayed clear and add are not cancelled by later switches and act on the stack
            // as it is when they run.
            StartCoroutine(IE_AfterDelay(delay, screenStack.Clear));
        }
        else
        {
            screenStack.Clear();
        }
    }

    public void AddToScreenStack(Screens screen, float delay)
    {
        Action add = delegate
        {
            // Remove then Add moves an existing entry to the top instead of duplicating it.
            screenStack.Remove(screen);
            screenStack.Add(screen);
        };
        if (delay > 0f)
        {
            StartCoroutine(IE_AfterDelay(delay, add));
        }
        else
        {
            add();
        }
    }

    private IEnumerator IE_Switch(float delay)
    {
        isSwitching = true;
        allowInputs = false;
        // WaitForSeconds follows Time.timeScale, so the delay stretches with it and never ends
        // while it is zero.
        yield return new WaitForSeconds(delay);
        ShowCurrentScreen();
    }

    private void ShowCurrentScreen()
    {
        // Reset before the screens change, so the activated screen starts with inputs allowed and
        // no switch pending.
        switching = null;
        isSwitching = false;
        allowInputs = true;

        if (shownScreen != null)
        {
            // Switching to the current screen deactivates and activates that same screen, running
            // its setup again.
            shownScreen.Deactivate();
        }
        shownScreen = GetUiScreen(currentScreen);

        if (uiMainBar != null)
        {
            uiMainBar.Visibility = true;
            uiMainBar.SetVisual();
        }

        if (shownScreen != null)
        {
            shownScreen.Activate();
            shownScreen.SelectFocusOnScreen();
        }
    }

    private IEnumerator IE_AfterDelay(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    private IEnumerator IE_HideLoadingScreen()
    {
        // Waits exactly one frame.
        yield return null;
        LoadingScreenVisibility = false;
    }

    private UiScreen GetUiScreen(Screens screen)
    {
        switch (screen)
        {
            case Screens.MainMenu:
                return uiScreenMainMenu;
            case Screens.Lobby:
                return uiScreenLobby;
            case Screens.StoreCars:
                return uiScreenStoreCars;
            case Screens.StoreCoins:
                return uiScreenStoreCoins;
            case Screens.StoreBattery:
                return uiScreenStoreBattery;
            case Screens.Options:
                return uiScreenOptions;
            case Screens.Achievements:
                return uiScreenAchievements;
            case Screens.MpMain:
                return uiScreenMpMain;
            case Screens.MpAfter:
                return uiScreenMpAfter;
            case Screens.MpLeaderboard:
                return uiScreenMpLeaderboard;
        }
        return null;
    }
}
